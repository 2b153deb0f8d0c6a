/*
 * Shows one string from a list between a left and a right arrow button and steps through the list
 * with wrap-around. The constructor cuts the resource image into four button bitmaps, and setNewXY
 * then lays out the rectangles used for hit tests and drawing. Clicks, mouse drags, left and right
 * keys and Message commands all go through handleEvent. It changes current or the pressed state
 * bPushed, reports LIST_DATA_CHANGED with the new item and asks engineCore to repaint.
 * drawScreenObject reads bPushed and current to paint the buttons and the centred text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CybeNex
{
	public class GameListBox:screenObject
	{
		/// <summary>
		/// The items are read as strings. The list needs at least one item, because drawing reads
		/// list[current] and the step logic uses Count - 1.
		/// </summary>
		System.Collections.ArrayList list;
		int fullWidth;

		/// <summary>
		/// Index of the shown item, kept between 0 and list.Count - 1 by the wrap-around in the
		/// step code.
		/// </summary>
		int current;

		Bitmap leftButton;
		Bitmap leftButtonPushed;
		Bitmap rightButton;
		Bitmap rightButtonPushed;

		Color textColor;
		Color selectedTextColor;
		Font font;
		int fontSize;

		int X;
		int Y;

		int rX;
		int rY;

		Rectangle borderRect;
		Rectangle leftRect;
		Rectangle rightRect;
		Rectangle selectedRect;

		/// <summary>
		/// bPushed is 0 when no button looks pressed, 1 for the left button and 2 for the right.
		/// bPushedOnMove keeps the button the press started on, so a drag can leave that button and
		/// come back to it.
		/// </summary>
		int bPushed;
		int bPushedOnMove;
		
		SolidBrush brush;
		SolidBrush selectedBrush;
		Pen buttonPen;

		public override bool Drawable
		{
			get { return true;}
		}

		public override int Level
		{
			get { return level; }
		}

		public override bool HasEvents
		{
			get { return true; }
		}

		public GameListBox(string id, string gid, ref EngineCore ec, System.Collections.ArrayList texts, string buttonsImage, int lv):base(id, gid, ref ec)
		{
			Bitmap bbb = resourceCollector.getImage(buttonsImage);
			list = texts;
			fullWidth = resourceCollector.getSize(buttonsImage).Width;

			textColor = resourceCollector.getColor(buttonsImage);
			selectedTextColor = resourceCollector.getColorSelected(buttonsImage);
			fontSize = resourceCollector.getFontSize(buttonsImage);
			level = lv;
			current = 0;
			keyFocused = false;
			mouseMoveSensitive = true;

			buttonPen = new Pen(textColor);
			buttonPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			
			// createControl must run before setNewXY, because setNewXY reads the button bitmap
			// sizes. The starting position stays in effect until an XY message arrives.
			createControl(ref bbb);
			setNewXY(-100, -100);
		}

		private void createControl(ref Bitmap bmp)
		{
			int width;
			int height;
			// The image is split into four equal strips, read left to right: left, right, left
			// pushed and right pushed. A 128-pixel-wide image gives 32-pixel buttons, and when the
			// width is not divisible by 4 the leftover pixels are dropped.
			width = bmp.Size.Width / 4;
			height = bmp.Size.Height;

			leftButton = new Bitmap(width, height);
			rightButton = new Bitmap(width, height);
			leftButtonPushed = new Bitmap(width, height);
			rightButtonPushed = new Bitmap(width, height);

			font = new Font("Arial", fontSize, FontStyle.Bold);
			brush = new SolidBrush(textColor);
			selectedBrush = new SolidBrush(selectedTextColor);

			Graphics g = Graphics.FromImage(leftButton);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, width, height));
			g.DrawImage(bmp, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, ia);
			g.Dispose();

			g = Graphics.FromImage(rightButton);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, width, height));
			g.DrawImage(bmp, new Rectangle(0, 0, width, height), width, 0, width, height, GraphicsUnit.Pixel, ia);
			g.Dispose();

			g = Graphics.FromImage(leftButtonPushed);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, width, height));
			g.DrawImage(bmp, new Rectangle(0, 0, width, height), width * 2, 0, width, height, GraphicsUnit.Pixel, ia);
			g.Dispose();

			g = Graphics.FromImage(rightButtonPushed);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, width, height));
			g.DrawImage(bmp, new Rectangle(0, 0, width, height), width * 3, 0, width, height, GraphicsUnit.Pixel, ia);
			g.Dispose();
		}

		private void setNewXY(int newX, int newY)
		{
			X = newX;
			Y = newY;

			// The right button sits flush with the right end of fullWidth. With X = 10, fullWidth
			// = 200 and 32-pixel buttons, rX = 10 + 168 = 178. selectedRect is the strip between
			// the buttons inset by 2 pixels, so it starts at 44 with width 200 - 64 - 4 = 132.
			rX = X + (fullWidth - leftButton.Width);
			rY = Y;
			borderRect = new Rectangle(X, Y, fullWidth, leftButton.Height);
			leftRect = new Rectangle(X, Y, leftButton.Width, leftButton.Height);
			rightRect = new Rectangle(rX, rY, rightButton.Width, rightButton.Height);
			selectedRect = new Rectangle(X + leftButton.Width + 2, Y+2, fullWidth -2*leftButton.Width - 4, leftButton.Height-4);
		}

		protected override void Redraw()
		{
			gameObjectInterface go = this;
			ScreenObjArgs resArgs = new ScreenObjArgs();
			resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
			resArgs.X = X;
			resArgs.Y = Y;
			resArgs.Width = fullWidth;
			resArgs.Height = leftButton.Height;
			engineCore.processScreenObjectEvent(ref go, resArgs);
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			base.handleEvent (ev);
			
			gameObjectInterface go = this;
			// mustRedraw records that a repaint has already been requested during this event, so
			// the fallback at the end does not request a second one.
			bool mustRedraw = false;

			ScreenObjArgs resArgs;
			switch (ev.screenEvent)
			{
				case (int)screenObject.objectEvent.Message:
				{
					messageProcessor mp = new messageProcessor(ev.message);
					if(!mp.ok){ break; }
					switch (mp.Type)
					{
						case "CLEAR_KEYSELECTED":{ keyFocused = false; Redraw();  break; }
						case "SET_KEYSELECTED":
							{
								keyFocused = true;
								resArgs = new ScreenObjArgs();
								resArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
								engineCore.processScreenObjectEvent(ref go, resArgs);
								resArgs = new ScreenObjArgs();
								resArgs.screenEvent = (int)screenObject.objectEvent.Message;
								resArgs.message = "menu_select:PLAY";
								engineCore.gameControlEvents(resArgs);
								Redraw();
								break;
							}
						case "XY":
							{
								// The old position is saved so the area left behind can be
								// repainted explicitly, and Redraw then covers the new area.
								int oldX = X;
								int oldY = Y;
								setNewXY(ev.X, ev.Y);

								if (visible)
								{
									resArgs = new ScreenObjArgs();
									resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
									resArgs.X = oldX;
									resArgs.Y = oldY;
									resArgs.Width = fullWidth;
									resArgs.Height = leftButton.Height;					
									engineCore.processScreenObjectEvent(ref go, resArgs);
									mustRedraw = true;
									Redraw();
								}

								break;
							}
						case "SELECTED":
							{
								// Linear search for the first item equal to the parameter. An
								// unknown item leaves current unchanged, and this path sends no
								// LIST_DATA_CHANGED.
								string item = mp.getParm(0);
								int i = 0;
								bool found = false;
								foreach (string val in list)
								{
									if (val == item){ found = true; break; }
									i++;
								}
								if (!found){ break; }
								current = i;
								if (visible)
								{
									Redraw();
								}
								break;
							}
					}

					break;
				}
				case(int)screenObject.objectEvent.MouseDown:
				{
					// A press outside both buttons leaves bPushed as it was, which is 0 after any
					// earlier MouseUp. Focus is taken wherever the press lands.
					if (leftRect.Contains(ev.X, ev.Y))
					{
						bPushed = 1;
					}
					if (rightRect.Contains(ev.X, ev.Y))
					{
						bPushed = 2;
					}
					if (visible)
					{
						resArgs = new ScreenObjArgs();
						Redraw();
						mustRedraw = true;
					}
					bPushedOnMove = bPushed;
					keyFocused = true;
					resArgs = new ScreenObjArgs();
					resArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
					engineCore.processScreenObjectEvent(ref go, resArgs);
					
					break;
				}
				case(int)screenObject.objectEvent.MouseMove:{ 
														  bool reDraw = false;

														  // Dragging off the pressed button shows it released
														  // while bPushedOnMove still remembers it, and
														  // dragging back onto it shows it pressed again.
														  if (bPushed == 1 && !leftRect.Contains(ev.X, ev.Y))
														  {
															  bPushed = 0;
															  reDraw = true;
														  }
														  if (bPushedOnMove == 1 && bPushed == 0&& leftRect.Contains(ev.X, ev.Y))
														  {
															  bPushed = 1;
															  reDraw = true;
														  }
														  if (bPushed == 2 && !rightRect.Contains(ev.X, ev.Y))
														  {
															  bPushed = 0;
															  reDraw = true;
														  }
														  if (bPushedOnMove == 2 && bPushed == 0&& rightRect.Contains(ev.X, ev.Y))
														  {
															  bPushed = 2;
															  reDraw = true;
														  }
														  // A mouse move while the control is visible and
														  // unfocused takes keyboard focus and announces it
														  // the same way SET_KEYSELECTED does.
														  if (visible && !keyFocused)
													 	  {
														     keyFocused = true;
													 	     resArgs = new ScreenObjArgs();
													 	     resArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
													 	     engineCore.processScreenObjectEvent(ref go, resArgs);
													 	     resArgs = new ScreenObjArgs();
													 	     resArgs.screenEvent = (int)screenObject.objectEvent.Message;
													 	     resArgs.message = "menu_select:PLAY";
													 	     engineCore.gameControlEvents(resArgs);
															 reDraw = true;
														  }

														  if (!reDraw){ break; }
														  Redraw();
														  mustRedraw = true;
														  break;
													  }
													  
				case(int)screenObject.objectEvent.MouseUp:{
																   // A step happens only if the release is over the
																   // button that is still shown pressed, so pressing
																   // and then dragging away cancels the step. Left
																   // wraps from 0 to the last item: with 3 items,
																   // current 0 becomes 2.
																   if (leftRect.Contains(ev.X, ev.Y) && bPushed == 1)
																   {
																	    if (current == 0)
																		{
																			current = list.Count - 1;
																		}
																		else
																		{
																			current --;
																		}
																	    resArgs = new ScreenObjArgs();
																		resArgs.screenEvent = (int)screenObject.objectEvent.Message;
																		resArgs.message = "GAMECONTROL:LIST_DATA_CHANGED:"+id+":"+(string)list[current];
																		engineCore.processScreenObjectEvent(ref go, resArgs);
																		resArgs = new ScreenObjArgs();
																		resArgs.screenEvent = (int)screenObject.objectEvent.Message;
																		resArgs.message = "switch_item:PLAY";
																		engineCore.gameControlEvents(resArgs);

																   }
																   if (rightRect.Contains(ev.X, ev.Y) && bPushed == 2)
																   {
																	   // Right wraps from the last item to 0: with 3 items,
																	   // current 2 becomes 0.
																	   if (current == list.Count - 1)
																	   {
																		   current = 0;
																	   }
																	   else
																	   {
																		   current ++;
																	   }
																	   resArgs = new ScreenObjArgs();
																	   resArgs.screenEvent = (int)screenObject.objectEvent.Message;
																	   resArgs.message = "GAMECONTROL:LIST_DATA_CHANGED:"+id+":"+(string)list[current];
																	   engineCore.processScreenObjectEvent(ref go, resArgs);
																	   resArgs = new ScreenObjArgs();
																	   resArgs.screenEvent = (int)screenObject.objectEvent.Message;
																	   resArgs.message = "switch_item:PLAY";
																	   engineCore.gameControlEvents(resArgs);
																   }

																   // Both press states are cleared on every release,
																   // whether or not a step happened.
																   bPushed = 0;
																   bPushedOnMove = 0;
																   if (visible)
																   {
																	   Redraw();
																	   mustRedraw = true;
																   }
																	
																	break; 
																}
				case(int)screenObject.objectEvent.Redraw:{break;}
				case(int)screenObject.objectEvent.KeyDown:
				{
					// Keys act only while the control has focus. Left and right step with the same
					// wrap-around and messages as the buttons, and any other key is reported as
					// KEY_PUSHED.
					if (!keyFocused){ break; }
					if (ev.message == "right" || ev.message == "left")
					{ 
						if (ev.message == "right")
						{
							if (current == list.Count-1)
							{
								current = 0;
							}
							else
							{
								current ++;
							}
							resArgs = new ScreenObjArgs();
							resArgs.screenEvent = (int)screenObject.objectEvent.Message;
							resArgs.message = "GAMECONTROL:LIST_DATA_CHANGED:"+id+":"+(string)list[current];
							engineCore.processScreenObjectEvent(ref go, resArgs);
							resArgs = new ScreenObjArgs();
							resArgs.screenEvent = (int)screenObject.objectEvent.Message;
							resArgs.message = "switch_item:PLAY";
							engineCore.gameControlEvents(resArgs);
							if (visible)
							{
								Redraw();
								mustRedraw = true;
							}
						}

						if (ev.message == "left")
						{
							if (current == 0)
							{
								current = list.Count - 1;
							}
							else
							{
								current--;
							}
							resArgs = new ScreenObjArgs();
							resArgs.screenEvent = (int)screenObject.objectEvent.Message;
							resArgs.message = "GAMECONTROL:LIST_DATA_CHANGED:"+id+":"+(string)list[current];
							engineCore.processScreenObjectEvent(ref go, resArgs);
							resArgs = new ScreenObjArgs();
							resArgs.screenEvent = (int)screenObject.objectEvent.Message;
							resArgs.message = "switch_item:PLAY";
							engineCore.gameControlEvents(resArgs);
							if (visible)
							{
								Redraw();
								mustRedraw = true;
							}
						}
						break;
					}
					resArgs = new ScreenObjArgs();
					resArgs.screenEvent = (int)screenObject.objectEvent.Message;
					resArgs.message = "GAMECONTROL:KEY_PUSHED:"+id+":"+ev.message;
					engineCore.processScreenObjectEvent(ref go, resArgs);
					break;
				 }
			}
			// If no repaint was requested during this event but the processed flag is set, one is
			// requested now. The flag is then reset for the next event.
			if (!mustRedraw && processed){ Redraw(); }
			processed = false;
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (redrawRect.IntersectsWith(borderRect))
			{
				switch(bPushed)
				{
					case 0:
						{
							graph.DrawImage(leftButton, leftRect, 0, 0, leftRect.Width, leftRect.Height, GraphicsUnit.Pixel, ia);
							graph.DrawImage(rightButton, rightRect, 0, 0, rightRect.Width, rightRect.Height, GraphicsUnit.Pixel, ia);
							break;
						}
					case 1:
						{
							graph.DrawImage(leftButtonPushed, leftRect, 0, 0, leftRect.Width, leftRect.Height, GraphicsUnit.Pixel, ia);
							graph.DrawImage(rightButton, rightRect, 0, 0, rightRect.Width, rightRect.Height, GraphicsUnit.Pixel, ia);
							break;
						}
					case 2:
						{
							graph.DrawImage(leftButton, leftRect, 0, 0, leftRect.Width, leftRect.Height, GraphicsUnit.Pixel, ia);
							graph.DrawImage(rightButtonPushed, rightRect, 0, 0, rightRect.Width, rightRect.Height, GraphicsUnit.Pixel, ia);
							break;
						}
				}
				// The text is measured on every draw and centred over the full width: with
				// fullWidth = 200, a text width of 60 and X = 10, the text's left edge is 10 + 70
				// = 80.
				string toDraw = (string)list[current];
				SizeF strLen = graph.MeasureString(toDraw, font);
				if (keyFocused)
				{
					graph.DrawString(toDraw, font, selectedBrush, X+(fullWidth-strLen.Width)/2.0f, Y+(leftButton.Height-strLen.Height)/2.0f);
				}
				else
				{
					graph.DrawString(toDraw, font, brush, X+(fullWidth-strLen.Width)/2.0f, Y+(leftButton.Height-strLen.Height)/2.0f);
				}
			}
		}

		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x, y);
		}
	}
}
