using System;

using System.Windows.Forms;
using System.Drawing;

namespace CybeNex
{
	/// <summary>
	/// Description of Card.
	/// </summary>
	public class Card : screenObject
	{
		private bool open;
		private bool vertical;
		
		private Bitmap verticalOpen;
		private Bitmap verticalClosed;
		private Bitmap horizontalOpen;
		private Bitmap horizontalClosed;
		
		private int X;
		private int Y;
		private int r;
		private int b;
		
		Rectangle borderRect;
		
		// variables for moving around
		int clickX;
		int clickY;
		int pX;
		int pY;
		
		int lastX;
		int lastY;
		int moveToX;
		int moveToY;
		int speed;
		bool isMoving;
		Timer moveTimer;
		
		double length;
		double curLength;
		
		Timer cardTimer;
		int doubleClick;
		
		bool activeMoving;
		
		bool selected;
		Bitmap tempBitmap;
		bool horizontalDrawn;
		
		Pen cardPen;
		
		bool special_state;
		
		public Card(string id, string gid, ref EngineCore ec, string cardImage, string backImage, int lv):base(id, gid, ref ec)
		{
			open = false;
			vertical = true;
			isMoving = false;
			
			moveTimer = new Timer();
			moveTimer.Interval = 40;
			moveTimer.Tick += new EventHandler(moveTimer_Tick);
			
			doubleClick = 0;
			
			movable = true;
			
			activeMoving = false;
			selected = false;
			
			level = lv;
			
			// Until the first setNewXY, borderRect is empty, so the card is neither drawn nor hit
			// by isPointInside.
			X = Y = -100;
			
			verticalOpen = resourceCollector.getImage(cardImage);
			verticalClosed = resourceCollector.getImage(backImage);
			
			cardTimer = new Timer();
			cardTimer.Interval = 700;
			cardTimer.Tick += new EventHandler(cardTimer_Tick);
			
			cardPen = new Pen(Color.Red);
			cardPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			
			// tempBitmap ends up holding the face image; the SET_HORIZONTAL rotation depends on
			// this order of assignments.
			tempBitmap = resourceCollector.getImage(backImage);
			// The sideways bitmaps have width and height swapped compared with the upright images.
			horizontalClosed = new Bitmap(tempBitmap.Height, tempBitmap.Width);
						
			horizontalDrawn = false;
			
			tempBitmap = resourceCollector.getImage(cardImage);
			horizontalOpen = new Bitmap(tempBitmap.Height, tempBitmap.Width);
			
			special_state = false;
		}
		
		#region BaseVariables
		public override bool CanBeDropped
		{
			get
			{
				if(movable == true)
					return true;
				else
					return false;
			}
		}
		
		public override bool Drawable
		{
			get{	return true;	}
		}
		
		public override int Level
		{
			get	{	return level;	}
		}
		
		public override bool HasEvents
		{
			get{	return true;	}
		}
		#endregion
		
		/// <summary>
		/// change the doubleclick flag
		/// a doubleclick has to take less than the interval of cardTimer (700 ms)
		/// </summary>
		private void cardTimer_Tick(Object sender, EventArgs e)
		{
			// The timer stops here, so the next first click starts a whole interval of its own.
			doubleClick = 0;
			cardTimer.Enabled = false;
		}
				
		public override void	drawScreenObject(ref Graphics	graph, Rectangle	redrawRect)
		{
			// Nothing is drawn unless the requested area touches the card's current bounds.
			if(redrawRect.IntersectsWith(borderRect))
			{
				if(open == true)
				{
					if(vertical == true)
					{
						graph.DrawImage(verticalOpen, X, Y);
						if(selected == true)
						{
							// draw border around the card
							graph.DrawRectangle(cardPen, X, Y, verticalOpen.Width-1, verticalOpen.Height-1);
						}
					}
					else
						graph.DrawImage(horizontalOpen, X, Y);
				}
				else
				{
					if(vertical == true)
						graph.DrawImage(verticalClosed, X, Y);
					else
						graph.DrawImage(horizontalClosed, X, Y);
				}
			}
		}
		
		private void	setNewXY(int	newX, int	newY)
		{
			X = newX;
			Y = newY;
			if(vertical == true)
				borderRect = new Rectangle(X, Y, verticalOpen.Width, verticalOpen.Height);
			else
				borderRect = new Rectangle(X, Y, horizontalOpen.Width, horizontalOpen.Height);
		}
		
		
		/// <summary>
		/// RedrawMe()
		///   redraws the card on the screen, if the card is visible
		/// </summary>
		private void RedrawMe()
		{
			gameObjectInterface thisLink = this;
			
			// An invisible card requests no redraw.
			if(visible == true)
			{
				if(vertical == true)
				{
					ScreenObjArgs soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					soArgs.X = X;
					soArgs.Y = Y;
					soArgs.Width = verticalOpen.Width;
					soArgs.Height = verticalOpen.Height;
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
				}
				else
				{
					ScreenObjArgs soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					
					
					soArgs.X = X;
					soArgs.Y = Y;
					soArgs.Width = horizontalOpen.Width;
					soArgs.Height = horizontalOpen.Height;
					
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
				}
			}
		}
		
		
		/// <summary>
		/// handleEvent()
		///   is called from this object to process an event
		/// </summary>
		public override void	handleEvent(ScreenObjArgs	ev)
		{
			base.handleEvent(ev);
			gameObjectInterface thisLink = this;
			
			switch(ev.screenEvent)
			{
					// mouse stuff
				case 1:	// mouseDown
					
					// The press point and the card position are kept so that moves are applied as
					// offsets. pX/pY are also the target of MOVE_BACK.
					clickX = ev.X;
					clickY = ev.Y;
					pX = lastX = X;
					pY = lastY = Y;
					
					if(movable == true)
						isMoving = true;
					
					ScreenObjArgs soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					soArgs.X = X;
					soArgs.Y = Y;
					soArgs.Width = borderRect.Width;
					soArgs.Height = borderRect.Height;
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
					
					// The first mouseDown starts the window and the second one inside it raises
					// the count to 2. Further downs leave it at 2 until mouseUp or the timer
					// resets it.
					if(doubleClick == 0)
					{
						doubleClick++;
						cardTimer.Enabled = true;
					}
					else if(doubleClick == 1)
						doubleClick++;
					break;
				case 4:	// mouseMove
					
					if(isMoving == true)
					{
						// left mouse button down
						setNewXY(pX + (ev.X - clickX), pY + (ev.Y - clickY));
						
						soArgs = new ScreenObjArgs();
						soArgs.screenEvent = 2; 	// force redraw
						// The old area is redrawn first to clear the card, then the new one;
						// lastX/lastY are only updated afterwards.
						soArgs.X = lastX;
						soArgs.Y = lastY;
						soArgs.Width = borderRect.Width;
						soArgs.Height = borderRect.Height;
						// eventProcessor
						engineCore.processScreenObjectEvent(ref thisLink, soArgs);
						
						soArgs = new ScreenObjArgs();
						soArgs.screenEvent = 2; 	// force redraw
						soArgs.X = X;
						soArgs.Y = Y;
						soArgs.Width = borderRect.Width;
						soArgs.Height = borderRect.Height;
						// eventProcessor
						engineCore.processScreenObjectEvent(ref thisLink, soArgs);
						lastX = X;
						lastY = Y;
						

					}
					break;
				case 5:	// mouseUp
					
					// A double-click sends only the game event. It skips the drag-end handling, so
					// the card stays where mouseMove last put it, and only ends the drag.
					if(doubleClick == 2 && cardTimer.Enabled == true)
					{
						// doubleclick happend
						cardTimer.Enabled = false;
						doubleClick = 0;
						isMoving = false;
						
						ScreenObjArgs soObj = new ScreenObjArgs();
						soObj.screenEvent = 8;
						soObj.message = "GAMECONTROL:DOUBLECLICK:" + id;
						engineCore.processScreenObjectEvent(ref thisLink, soObj);
						break;
					}
					else
					{
						if(isMoving == true)
						{
							isMoving = false;
							// The final position is set from the release point, and the area from
							// the last mouseMove is cleared.
							setNewXY(pX + (ev.X - clickX), pY + (ev.Y - clickY));
							
							soArgs = new ScreenObjArgs();
							soArgs.screenEvent = 2; 	// force redraw
							soArgs.X = lastX;
							soArgs.Y = lastY;
							soArgs.Width = borderRect.Width;
							soArgs.Height = borderRect.Height;
							// eventProcessor
							engineCore.processScreenObjectEvent(ref thisLink, soArgs);
							
							soArgs = new ScreenObjArgs();
							soArgs.screenEvent = 2; 	// force redraw
							soArgs.X = X;
							soArgs.Y = Y;
							soArgs.Width = borderRect.Width;
							soArgs.Height = borderRect.Height;
							// eventProcessor
							engineCore.processScreenObjectEvent(ref thisLink, soArgs);
						}
					}
					break;
				
				case 2:	// mouseDoubleClick
					// handled by cardTimer / movetimer
					break;
				case 3: // mouseEnter
					// nothing to do
					break;
					
				case 8:	// gameMessage
					// check for specials
					
					messageProcessor mp = new messageProcessor(ev.message);
					if(mp.ok == true)
					{
						int oldX, oldY;
						
						switch(mp.Type)
						{
								// messages we can accept/handle
							case "UNSELECT":
								selected = false;
								RedrawMe();
								break;
							case "SELECT":
								selected = true;
								RedrawMe();
								break;
								
							case "XY":
								
								oldX = X;
								oldY = Y;
								
								// Both the old and the new area are redrawn, using the size of the
								// current orientation.
								setNewXY(ev.X ,ev.Y);
								if(visible == true)
								{
									if(vertical == true)
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = oldX;
										soArgs.Y = oldY;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
										
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
									else
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = oldX;
										soArgs.Y = oldY;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
										
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
								}
								break;
								
								
							case "OPEN_CARD":
								open = true;
								if(visible == true)
								{
									if(vertical == true)
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
									else
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
								}
								break;
								
							case "CLOSE_CARD":
								open = false;
								if(visible == true)
								{
									if(vertical == true)
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
									else
									{
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
								}
								break;
								
							case "SET_VERTICAL":
								if(vertical == false)
								{
									vertical = true;
									// borderRect is recomputed with the upright size before the
									// redraws.
									setNewXY(X, Y);
									if(visible == true)
									{
										// The sideways footprint is redrawn to clear it, then the
										// upright one is drawn.
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
										
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
								}
								break;
								
							case "SET_HORIZONTAL":
								// to make sure we have the horizontal pictures drawn
								// we have to check and if needed convert the vertical to horizontal picture
								if(vertical == true)
								{
									if(horizontalDrawn == false)
									{
										// convert the vertical pictures to horizontal ones
										for(int x=0;x < tempBitmap.Width;x++)
										{
											for(int y=0;y < tempBitmap.Height;y++)
											{
												Color c = tempBitmap.GetPixel(x, y);
												horizontalOpen.SetPixel(y, tempBitmap.Width - x - 1, c);
											}
										}
										for(int x=0;x < verticalClosed.Width;x++)
										{
											for(int y=0;y < verticalClosed.Height;y++)
												horizontalClosed.SetPixel(y, verticalClosed.Width - x - 1, verticalClosed.GetPixel(x, y));
										}
										
										// The rotation runs once per card and is reused for every
										// later turn to horizontal.
										horizontalDrawn = true;
									}
									
									// new flag for vertical
									vertical = false;
									
									// setNewXY must follow the change of the vertical flag,
									// because borderRect takes its size from the current
									// orientation.
									setNewXY(X, Y);
									if(visible == true)
									{
										// Both the upright and the sideways footprint are redrawn,
										// so the area left by the old shape is cleared as well.
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = verticalOpen.Width;
										soArgs.Height = verticalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
										
										soArgs = new ScreenObjArgs();
										soArgs.screenEvent = 2; 	// force redraw
										soArgs.X = X;
										soArgs.Y = Y;
										soArgs.Width = horizontalOpen.Width;
										soArgs.Height = horizontalOpen.Height;
										// eventProcessor
										engineCore.processScreenObjectEvent(ref thisLink, soArgs);
									}
								}
								break;
								
							case "MOVE_TO":
								
								// A request for the current position is ignored, so no start event
								// is sent for a move of zero length.
								if(ev.X != X || ev.Y != Y)
								{
									speed = ev.Speed;
									moveToX = ev.X;
									moveToY = ev.Y;
									
									lastX = X;
									lastY = Y;
									if(moveToX > lastX)
										r = moveToX - lastX;
									else
										r = lastX - moveToX;
									if(moveToY > lastY)
										b = moveToY - lastY;
									else
										b = lastY - moveToY;
									
									
									length = Math.Sqrt(r*r + b*b);
									curLength = 0;
									
									
									
									// enable the timer
									moveTimer.Enabled = true;
									
									// Only one start event is sent per move, even if a new MOVE_TO
									// arrives while moving; the tick sends the matching stop.
									if(activeMoving == false)
									{
										// inform the rest of the world that
										// the game has to wait during this move
										activeMoving = true;
										ScreenObjArgs soObj = new ScreenObjArgs();
										soObj.screenEvent = 16;
										soObj.message = "start";
										engineCore.processObjectEvent(soObj);
									}
								}
								break;
								
							case "MOVE_BACK":
								
								if(ev.X != X || ev.Y != Y)
								{
									speed = ev.Speed;
									// MOVE_BACK returns to the position recorded at the last
									// mouseDown. ev.X/ev.Y only decide whether to move at all.
									moveToX = pX;
									moveToY = pY;
									
									lastX = X;
									lastY = Y;
									if(moveToX > lastX)
										r = moveToX - lastX;
									else
										r = lastX - moveToX;
									if(moveToY > lastY)
										b = moveToY - lastY;
									else
										b = lastY - moveToY;
									
									
									length = Math.Sqrt(r*r + b*b);
									curLength = 0;
									
									
									
									// enable the timer
									moveTimer.Enabled = true;
									
									if(activeMoving == false)
									{
										// inform the rest of the world that
										// the game has to wait during this move
										activeMoving = true;
										ScreenObjArgs soObj = new ScreenObjArgs();
										soObj.screenEvent = 16;
										soObj.message = "start";
										engineCore.processObjectEvent(soObj);
									}
								}
								break;
								
							case "SET_AS_TRUMP":
							
								ScreenObjArgs trumpArgs = new ScreenObjArgs();
								trumpArgs.screenEvent = 8;
								trumpArgs.message = "trump:SET_AS_TRUMP";
								// The sideways face bitmap is handed on with the trump event.
								trumpArgs.ptr = horizontalOpen;
								engineCore.gameControlEvents(trumpArgs);
								break;
								
							case "SPECIAL_STATE":
								
								special_state = true;
								break;
								
								// all other messages are ignored
							default:
								break;
						}
					}
					break;
				default:
					break;
			}
		}
		
		
		/// <summary>
		/// moveTimer_Tick()
		///   changes the x/y position to the next value
		/// </summary>
		private void	moveTimer_Tick(Object	sender, EventArgs	e)
		{
			int oldX = X;
			int oldY = Y;
			
			// Integer division: the step per 40 ms tick is speed/40 pixels, so a speed of 400
			// moves 10 pixels along the path each tick.
			curLength += speed/40;
			// 1 second / 40 ms für einen durchlauf
			// Strecke / Sekunde = Geschwindigkeit 
			// * 1 Sekunde / 40 ms = Strecke für diesen Durchlauf
			
			int tempX;
			// r and b hold absolute distances, so the sign of each step comes from comparing the
			// target with the start. For example, from (0,0) to (30,40) the length is 50, and
			// after a 10 pixel step the card sits at (6,8).
			if(moveToX > lastX)
				tempX = (int)(lastX + (curLength * r)/length);
			else
				tempX = (int)(lastX - (curLength * r)/length);
			
			int tempY;
			if(moveToY > lastY)
				tempY = (int)(lastY + (curLength * b)/length);
			else
				tempY = (int)(lastY - (curLength * b)/length);
			
			// check for 8 possible situation where 'moveend/moveready' could be reached
			if(
			   (((moveToY >= lastY) && (tempY >= moveToY)) && ((moveToX >= lastX) && (tempX >= moveToX)))
			   ||
			   (((moveToY >= lastY) && (tempY >= moveToY)) && ((moveToX <= lastX) && (tempX <= moveToX)))
			   ||
			   (((moveToY <= lastY) && (tempY <= moveToY)) && ((moveToX >= lastX) && (tempX >= moveToX)))
			   ||
			   (((moveToY <= lastY) && (tempY <= moveToY)) && ((moveToX <= lastX) && (tempX <= moveToX)))
			   )
			{
				// stop timer
				moveTimer.Enabled = false;
				
				// reset variables to include (moveToX, moveToY)
				tempX = moveToX;
				tempY = moveToY;
				
				// move done inform the engine
				if(activeMoving == true)
				{
					// inform the rest of the world that
					// the game does not have to wait during this move anymore
					ScreenObjArgs soObj = new ScreenObjArgs();
					soObj.screenEvent = 16;
					soObj.message = "stop";
					engineCore.processObjectEvent(soObj);
					activeMoving = false;
					
					// The place_card message is sent only once per SPECIAL_STATE. The flag is
					// cleared here, so a later move does not play the card again.
					if(tempX >= 0 && tempY >= 0 && selected == false && open == true && vertical == true && special_state == true)
					{
						special_state = false;
						// place_card?
						ScreenObjArgs soEvent = new ScreenObjArgs();
						soEvent.screenEvent = 8;
						soEvent.message = "place_card:PLAY";
						engineCore.gameControlEvents(soEvent);
					}
				}
			}
			
			// check if the position has changed
			if(tempX != oldX || tempY != oldY)
			{
				gameObjectInterface thisLink = this;
				
				// move the card
				setNewXY(tempX, tempY);
				
				// update the screen
				
				// check if the rectangle at the old position overlaps
				// the rectangle at the new position
				bool Possible = false;
				/*
				 * 4 Eckpunkte
				 * (X, Y), (X+b, Y), (X, Y+h), (X+b, Y+h)
				 * 
				 */
				if(borderRect.Contains(oldX, oldY) || borderRect.Contains(oldX + borderRect.Width, oldY) 
				   || borderRect.Contains(oldX + borderRect.Width, oldY + borderRect.Height) || borderRect.Contains(oldX, oldY + borderRect.Height))
				{
					Possible = true;
				}
								
				if(Possible == false)
				{
					// weit voneinander entfernt: beide Rechtecke einzeln neu zeichnen
					ScreenObjArgs soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					soArgs.X = oldX;
					soArgs.Y = oldY;
					soArgs.Width = borderRect.Width;
					soArgs.Height = borderRect.Height;
					soArgs.message = "";
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
					
					soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					soArgs.X = X;
					soArgs.Y = Y;
					soArgs.Width = borderRect.Width;
					soArgs.Height = borderRect.Height;
					soArgs.message = "";
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
				}
				else
				{
					// nahe beieinander
					// nimm das gesamte Rechteck bis in die zwei Ecken
					
					int x, y, width, height;
					
					// This is the union of the old and new rectangles. For example, with a 71x96
					// card moving from (10,10) to (14,7), the result is x=10, y=7, width 75,
					// height 99.
					if(X < oldX)
					{
						x = X;
						width = borderRect.Width + (oldX-X);
					}
					else
					{
						x = oldX;
						width = borderRect.Width + (X - oldX);
					}
					
					if(Y < oldY)
					{
						y = Y;
						height = borderRect.Height + (oldY-Y);
					}
					else
					{
						y = oldY;
						height = borderRect.Height + (Y - oldY);
					}
					
					ScreenObjArgs soArgs = new ScreenObjArgs();
					soArgs.screenEvent = 2; 	// force redraw
					soArgs.X = x;
					soArgs.Y = y;
					soArgs.Width = width;
					soArgs.Height = height;
					soArgs.message = "";
					// eventProcessor
					engineCore.processScreenObjectEvent(ref thisLink, soArgs);
				}
			}
		}
		
		public override bool	isPointInside(int	x,	int	y)
		{
			return borderRect.Contains(x, y);
		}
		
		public override Rectangle	getBounds()
		{
			return borderRect;
		}
	}
}
