/*
 * Lays out a row of card slot pairs inside a resource-defined area, one upper and one lower slot
 * per column, and records which card id sits in each slot. Columns that no longer fit are pushed
 * onto side stacks, leftCards and rightCards, and the arrow buttons or MOVE_LEFT and MOVE_RIGHT
 * messages scroll them back one column at a time. The cards are separate objects; the table only
 * moves, shows, hides and locks them by sending id-prefixed messages through engineCore. A
 * TAKE_PLAYER1_CARD or TAKE_PLAYER2_CARD message fills the first free slot and sets found, which a
 * later TAKE_DROPPED_CARD reads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace CybeNex
{
	public class CardTable : screenObject
	{
		/// <summary>
		/// Outline of the table area, one pixel larger than the resource rectangle on every side;
		/// used for hit tests, drop overlap and full redraws.
		/// </summary>
		private Rectangle borderRect;
		/// <summary>
		/// Visible columns, left to right; the constructor fixes their count and nothing here adds
		/// or removes any.
		/// </summary>
		private ArrayList cards;
		/// <summary>
		/// Columns scrolled off the left side, used as a stack: the last entry is the one nearest
		/// the visible row and the first to come back.
		/// </summary>
		private ArrayList leftCards;
		/// <summary>
		/// Columns scrolled off the right side, used as a stack in the same way as leftCards.
		/// </summary>
		private ArrayList rightCards;
		private int actualCount;
		private Pen pen;
		/// <summary>
		/// Horizontal gap between columns and at both ends of the row.
		/// </summary>
		private Int32 dist;
		/// <summary>
		/// Id of the last card dropped on the table, held until a TAKE_DROPPED_CARD message places
		/// it.
		/// </summary>
		private string cardPlacedNotProcessed;
		/// <summary>
		/// Index into cards of the column filled by the last TAKE_PLAYER message, or -1 when none
		/// was found.
		/// </summary>
		private int found;

		/// <summary>
		/// Holds two same-width images side by side; UpDownState picks the left half (true) or the
		/// right half (false).
		/// </summary>
		private Bitmap UpDownBmp;
		private Rectangle UpDownRect;
		private bool UpDownState;

		private Bitmap leftButton;
		private Bitmap leftButtonPushed;
		private Bitmap rightButton;
		private Bitmap rightButtonPushed;

		private Rectangle leftRect;
		private Rectangle rightRect;

		/// <summary>
		/// Parking slot positions just outside the left and right ends of the row; every parked
		/// column gets these rects, so all parked cards on one side gather at one spot.
		/// </summary>
		private cardColumn leftOut;
		private cardColumn rightOut;

		public CardTable(string id, string gid, ref EngineCore ec, string cardTableResource, string cardimage, string UpDown, string LeftRight, int lv) :
													base(id, gid, ref ec)
		{
			// Only the size of this card image is used, to size the columns.
			Bitmap bmp = resourceCollector.getImage(cardimage);
			
			cardPlacedNotProcessed = "";

			level = lv;
			visible = true;

			int x = resourceCollector.getX(cardTableResource);
			int y = resourceCollector.getY(cardTableResource);

			int width = resourceCollector.getSize(cardTableResource).Width;
			int height = resourceCollector.getSize(cardTableResource).Height;

			borderRect = new Rectangle(x - 1, y - 1, width + 2, height + 2);

			cards = new ArrayList();
			leftCards = new ArrayList();
			rightCards = new ArrayList();

			pen = new Pen(Color.Black, 1.0f);

			found = -1;

			// Example: a width of 500 and a 71-pixel card give (500 - 5) / 76 = 6 columns, then
			// dist = (500 - 6 * 71) / 7 = 10 pixels, with integer division throughout. A width
			// that fits no card gives 0 columns and leaves cards empty.
			actualCount = ( width - 5 ) / ( bmp.Width + 5 );

			dist = ( width - actualCount * bmp.Width ) / ( actualCount + 1 );

			leftOut = new cardColumn();
			rightOut = new cardColumn();

			for (int i = 0; i < actualCount; i++)
			{
				cardColumn col = new cardColumn();
				// Column i starts at x + dist + i * (card width + dist), one pixel to the left so
				// the outline surrounds the card; the down slot sits at the bottom of the area.
				// With the example numbers, column 2 starts at x + 10 + 162 - 1.
				col.upRect = new Rectangle(x + dist + i * (bmp.Width + dist) - 1, y, bmp.Width + 1, bmp.Height + 1);
				col.downRect = new Rectangle(x + dist + i * (bmp.Width + dist) - 1, y + (height - bmp.Height - 1) - 1, bmp.Width + 1, bmp.Height + 1);
				
				// Redraw rects add one more pixel on each side for the intersection test in
				// drawScreenObject.
				col.upRedrawRect = new Rectangle(col.upRect.X - 1, col.upRect.Y - 1, col.upRect.Width + 2, col.upRect.Height + 2);
				col.downRedrawRect = new Rectangle(col.downRect.X - 1, col.downRect.Y - 1, col.downRect.Width + 2, col.downRect.Height + 2);

				cards.Add(col);

				// The parking slots sit one column step beyond the first and last columns, outside
				// the table area.
				if (i == 0)
				{
					leftOut.upRect = new Rectangle(col.upRect.X - bmp.Width - dist, col.upRect.Y, col.upRect.Width, col.upRect.Height);
					leftOut.downRect = new Rectangle(col.downRect.X - bmp.Width - dist, col.downRect.Y, col.downRect.Width, col.downRect.Height);
				}
				if (i == actualCount - 1)
				{
					rightOut.upRect = new Rectangle(col.upRect.X + bmp.Width + dist, col.upRect.Y, col.upRect.Width, col.upRect.Height);
					rightOut.downRect = new Rectangle(col.downRect.X + bmp.Width + dist, col.downRect.Y, col.downRect.Width, col.downRect.Height);
				}
			}

			UpDownBmp = resourceCollector.getImage(UpDown);
			UpDownRect = new Rectangle();
			UpDownRect.Width = UpDownBmp.Width / 2;
			UpDownRect.Height = UpDownBmp.Height;
			// Centres one half of the turn indicator image in the table area.
			UpDownRect.X = (width - UpDownRect.Width) / 2 + x;
			UpDownRect.Y = (height - UpDownRect.Height) / 2 + y;
			
			Bitmap bmp2 = resourceCollector.getImage(LeftRight);
			// The image is split into four equal-width frames; the first becomes the left button
			// and the second the right button.
			Int32 buttonWidth = bmp2.Width / 4;
			leftButton = new Bitmap(buttonWidth, bmp2.Height);
			System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(leftButton);
			graph.DrawImage(bmp2, 0, 0, new Rectangle(0, 0, buttonWidth, bmp2.Height), GraphicsUnit.Pixel);
			graph.Dispose();
			rightButton = new Bitmap(buttonWidth, bmp2.Height);
			graph = System.Drawing.Graphics.FromImage(rightButton);
			graph.DrawImage(bmp2, 0, 0, new Rectangle(buttonWidth, 0, buttonWidth, bmp2.Height), GraphicsUnit.Pixel);
			graph.Dispose();
			
			leftRect = new Rectangle();
			leftRect.X = x;
			// Both buttons are vertically centred, the left one at the left edge and the right one
			// flush with the right edge less one pixel.
			leftRect.Y = y + (height / 2) - (bmp2.Height / 2);
			leftRect.Width = buttonWidth;
			leftRect.Height = bmp2.Height;
			
			rightRect = new Rectangle(x + width - leftRect.Width - 1, leftRect.Y, leftRect.Width, leftRect.Height);


			UpDownState = true;

			// The table starts hidden.
			visible = false;
		}

  		/// <summary>
  		/// Draws only what touches redrawRect: slot outlines, the selected half of the turn
  		/// indicator, and the arrow buttons.
  		/// </summary>
  		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (redrawRect.IntersectsWith(borderRect))
			{
				foreach (cardColumn col in cards)
				{
					if (col.upRedrawRect.IntersectsWith(redrawRect))
					{
						graph.DrawRectangle(pen, col.upRect);
					}
					if (col.downRedrawRect.IntersectsWith(redrawRect))
					{
						graph.DrawRectangle(pen, col.downRect);
					}
				}
				if (UpDownState == true)
				{
					graph.DrawImage(UpDownBmp, UpDownRect, 0, 0, UpDownRect.Width, UpDownRect.Height, GraphicsUnit.Pixel, ia);
				}
				else
				{
					graph.DrawImage(UpDownBmp, UpDownRect, UpDownRect.Width, 0, UpDownRect.Width, UpDownRect.Height, GraphicsUnit.Pixel, ia);
				}
				// The left arrow appears only while cards wait on the right, because MoveLeft
				// pulls from rightCards; the right arrow works the same way with leftCards.
				if (rightCards.Count > 0)
				{
					graph.DrawImage(leftButton, leftRect, 0, 0, leftRect.Width, leftRect.Height, GraphicsUnit.Pixel, ia);
				}
				if (leftCards.Count > 0)
				{
					graph.DrawImage(rightButton, rightRect, 0, 0, rightRect.Width, rightRect.Height, GraphicsUnit.Pixel, ia);
				}
			}
		}

		/// <summary>
		/// Scrolls the row one column left: the leftmost column's cards go onto leftCards, the rest
		/// shift down one index, and the top of rightCards fills the last column. Does nothing when
		/// rightCards is empty. Example: with columns A B C and rightCards [D], leftCards gains A,
		/// the row becomes B C D and rightCards ends empty.
		/// </summary>
		private void MoveLeft()
		{
			if (rightCards.Count > 0)
			{
				cardColumn tempCol = new cardColumn();
				tempCol.upCard = ((cardColumn)cards[0]).upCard;
				tempCol.downCard = ((cardColumn)cards[0]).downCard;
				tempCol.upRect = leftOut.upRect;
				tempCol.downRect = leftOut.downRect;
				leftCards.Add(tempCol);
				// Walks forward so each column reads its right neighbour before that neighbour is
				// overwritten.
				for (int i = 0; i < cards.Count - 1; i++)
				{
					((cardColumn)cards[i]).downCard = ((cardColumn)cards[i + 1]).downCard;
					((cardColumn)cards[i]).upCard = ((cardColumn)cards[i + 1]).upCard;
				}
				((cardColumn)cards[cards.Count - 1]).downCard = ((cardColumn)rightCards[rightCards.Count - 1]).downCard;
				((cardColumn)cards[cards.Count - 1]).upCard = ((cardColumn)rightCards[rightCards.Count - 1]).upCard;
				// The popped entry has just been copied into the last column, so removing it does
				// not lose its cards.
				rightCards.RemoveAt(rightCards.Count - 1);
				if (rightCards.Count == 0)
				{
					ScreenObjArgs newArgs2 = new ScreenObjArgs();
					newArgs2.screenEvent = screenObject.objectEvent.Message;
					newArgs2.message = "small_left:action:invisible";
					engineCore.gameControlEvents(newArgs2);
				}
				if (leftCards.Count > 0)
				{
					ScreenObjArgs newArgs2 = new ScreenObjArgs();
					newArgs2.screenEvent = screenObject.objectEvent.Message;
					newArgs2.message = "small_right:action:visible";
					engineCore.gameControlEvents(newArgs2);
				}
				// The whole layout is re-sent, not just the moved cards: every parked card is
				// hidden and sent to the shared left spot at speed 1000, and every row card is
				// shown and moved to its slot at speed 400.
				ScreenObjArgs newArgs = new ScreenObjArgs();
				foreach (cardColumn col in leftCards)
				{
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":action:invisible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":action:invisible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();

					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":MOVE_TO";
					newArgs.X = col.upRect.X + 1;
					newArgs.Y = col.upRect.Y + 1;
					newArgs.Speed = 1000;
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":MOVE_TO";
					newArgs.X = col.downRect.X + 1;
					newArgs.Y = col.downRect.Y + 1;
					newArgs.Speed = 1000;
					engineCore.gameControlEvents(newArgs);
				}
				foreach (cardColumn col in cards)
				{
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":action:visible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":action:visible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":MOVE_TO";
					newArgs.X = col.upRect.X + 1;
					newArgs.Y = col.upRect.Y + 1;
					newArgs.Speed = 400;
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":MOVE_TO";
					newArgs.X = col.downRect.X + 1;
					newArgs.Y = col.downRect.Y + 1;
					newArgs.Speed = 400;
					engineCore.gameControlEvents(newArgs);
				}
			}
		}

		/// <summary>
		/// Mirror of MoveLeft: the rightmost column goes onto rightCards with the rightOut rects,
		/// the row shifts up one index, and the top of leftCards fills column 0. Does nothing when
		/// leftCards is empty.
		/// </summary>
		private void MoveRight()
		{
			if (leftCards.Count > 0)
			{
				cardColumn tempCol = new cardColumn();
				tempCol.upCard = ((cardColumn)cards[cards.Count - 1]).upCard;
				tempCol.downCard = ((cardColumn)cards[cards.Count - 1]).downCard;
				tempCol.upRect = rightOut.upRect;
				tempCol.downRect = rightOut.downRect;
				rightCards.Add(tempCol);
				// Walks backward so each column is copied before it is overwritten.
				for (int i = cards.Count - 2; i >= 0; i--)
				{
					((cardColumn)cards[i + 1]).downCard = ((cardColumn)cards[i]).downCard;
					((cardColumn)cards[i + 1]).upCard = ((cardColumn)cards[i]).upCard;
				}
				((cardColumn)cards[0]).downCard = ((cardColumn)leftCards[leftCards.Count - 1]).downCard;
				((cardColumn)cards[0]).upCard = ((cardColumn)leftCards[leftCards.Count - 1]).upCard;
				leftCards.RemoveAt(leftCards.Count - 1);
				if (leftCards.Count == 0)
				{
					ScreenObjArgs newArgs2 = new ScreenObjArgs();
					newArgs2.screenEvent = screenObject.objectEvent.Message;
					newArgs2.message = "small_right:action:invisible";
					engineCore.gameControlEvents(newArgs2);
				}
				if (rightCards.Count > 0)
				{
					ScreenObjArgs newArgs2 = new ScreenObjArgs();
					newArgs2.screenEvent = screenObject.objectEvent.Message;
					newArgs2.message = "small_left:action:visible";
					engineCore.gameControlEvents(newArgs2);
				}
				ScreenObjArgs newArgs = new ScreenObjArgs();
				foreach (cardColumn col in rightCards)
				{
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":action:invisible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":action:invisible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":MOVE_TO";
					newArgs.X = col.upRect.X + 1;
					newArgs.Y = col.upRect.Y + 1;
					newArgs.Speed = 1000;
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":MOVE_TO";
					newArgs.X = col.downRect.X + 1;
					newArgs.Y = col.downRect.Y + 1;
					newArgs.Speed = 1000;
					engineCore.gameControlEvents(newArgs);
				}
				foreach (cardColumn col in cards)
				{
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":action:visible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":action:visible";
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.upCard + ":MOVE_TO";
					newArgs.X = col.upRect.X + 1;
					newArgs.Y = col.upRect.Y + 1;
					newArgs.Speed = 400;
					engineCore.gameControlEvents(newArgs);
					newArgs = new ScreenObjArgs();
					newArgs.screenEvent = screenObject.objectEvent.Message;
					newArgs.message = col.downCard + ":MOVE_TO";
					newArgs.X = col.downRect.X + 1;
					newArgs.Y = col.downRect.Y + 1;
					newArgs.Speed = 400;
					engineCore.gameControlEvents(newArgs);
				}
			}
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			base.handleEvent(ev);

			gameObjectInterface scr = this;
			
			switch (ev.screenEvent)
			{
				case screenObject.objectEvent.MouseUp:
					// Arrow clicks scroll one column; MoveLeft and MoveRight already do nothing
					// when their source side is empty.
					if(leftRect.Contains(ev.X, ev.Y))
					{
						MoveLeft();
					}
					if (rightRect.Contains(ev.X, ev.Y))
					{
						MoveRight();					
					}
					break;

				case screenObject.objectEvent.ObjectDropped:
					// A drop is only reported to game control here; the card is placed later, by
					// TAKE_DROPPED_CARD.
					processDroppedObject(ev.message, ev.X, ev.Y, ev.Width, ev.Height);
					break;

				case screenObject.objectEvent.Message:
					{
						messageProcessor ms = new messageProcessor(ev.message);
						if (ms.ok == true)
						{
							ScreenObjArgs newArgs;
							switch (ms.Type)
							{
								case "MOVE_LEFT":
									MoveLeft();
									break;
								case "MOVE_RIGHT":
									MoveRight();
									break;
								// Empties every slot and both stacks and hides both small_
								// objects; no messages go to the card objects themselves.
								case "CLEAR":
									foreach( cardColumn col in cards )
									{
										col.upCard = "XX";
										col.downCard = "XX";
									}
									leftCards.Clear();
									rightCards.Clear();
									newArgs = new ScreenObjArgs();
									newArgs.screenEvent = screenObject.objectEvent.Message;
									newArgs.message = "small_right:action:invisible";
									engineCore.gameControlEvents(newArgs);
									newArgs = new ScreenObjArgs();
									newArgs.screenEvent = screenObject.objectEvent.Message;
									newArgs.message = "small_left:action:invisible";
									engineCore.gameControlEvents(newArgs);
									break;
								// A parameter other than down or up leaves the state unchanged,
								// but the indicator area is still redrawn.
								case "SET_TURN":
									if( ms.getParm(0) == "down" )
									{
										UpDownState = false;
									}
									else if( ms.getParm(0) == "up" )
									{
										UpDownState = true;
									}
									newArgs = new ScreenObjArgs();
									newArgs.screenEvent = screenObject.objectEvent.Redraw;
									newArgs.X = UpDownRect.X;
									newArgs.Y = UpDownRect.Y;
									newArgs.Width = UpDownRect.Width;
									newArgs.Height = UpDownRect.Height;
									engineCore.processScreenObjectEvent(ref scr, newArgs);
									break;
								// Needs an earlier TAKE_PLAYER message that found a column, plus a
								// drop recorded by processDroppedObject; the dropped card is
								// locked and moved into that column's down slot.
								case "TAKE_DROPPED_CARD":
									if (found != -1 && cardPlacedNotProcessed != "")
									{
										newArgs = new ScreenObjArgs();
										newArgs.screenEvent = screenObject.objectEvent.Message;
										newArgs.message = cardPlacedNotProcessed + ":action:unmovable";
										engineCore.gameControlEvents(newArgs);
										newArgs = new ScreenObjArgs();
										newArgs.screenEvent = screenObject.objectEvent.Message;
										newArgs.message = cardPlacedNotProcessed + ":MOVE_TO";
										newArgs.X = ((cardColumn)cards[found]).downRect.X + 1;
										newArgs.Y = ((cardColumn)cards[found]).downRect.Y + 1;
										newArgs.Speed = 400;
										engineCore.gameControlEvents(newArgs);
									}
									break;

								case "TAKE_PLAYER1_CARD":
								case "TAKE_PLAYER2_CARD":
									// Scrolls every right-parked column back in first, so the
									// search for a free slot runs over the latest columns.
									if (rightCards.Count > 0)
									{
										while( rightCards.Count > 0 )
											MoveLeft();
									}

									found = -1;
									int index = 0;
									// Player 1 takes the first column with an empty down slot and
									// player 2 the first with an empty up slot. Example: down
									// slots A, XX, XX give found = 1 for player 1.
									foreach (cardColumn col in cards)
									{
										if (ms.Type == "TAKE_PLAYER1_CARD")
										{
											if (col.downCard == "XX")
											{
												found = index;
												break;
											}
										}
										else
										{
											if (col.upCard == "XX")
											{
												found = index;
												break;
											}
										}
										index++;
									}

									// With no free slot, found stays -1, the card is not placed
									// and no card messages are sent, but checkCardsCount still
									// runs.
									if (found != -1)
									{
										if (ms.Type == "TAKE_PLAYER1_CARD")
										{
											((cardColumn)cards[found]).downCard = ms.getParm(0);
											newArgs = new ScreenObjArgs();
											newArgs.screenEvent = screenObject.objectEvent.Message;
											newArgs.message = ms.getParm(0) + ":action:unmovable";
											engineCore.gameControlEvents(newArgs);
											newArgs = new ScreenObjArgs();
											newArgs.screenEvent = screenObject.objectEvent.Message;
											newArgs.message = ms.getParm(0) + ":MOVE_TO";
											newArgs.X = ((cardColumn)cards[found]).downRect.X + 1;
											newArgs.Y = ((cardColumn)cards[found]).downRect.Y + 1;
											newArgs.Speed = 400;
											engineCore.gameControlEvents(newArgs);
										}
										else
										{
											((cardColumn)cards[found]).upCard = ms.getParm(0);
											newArgs = new ScreenObjArgs();
											newArgs.screenEvent = screenObject.objectEvent.Message;
											newArgs.message = ms.getParm(0) + ":action:unmovable";
											engineCore.gameControlEvents(newArgs);
											newArgs = new ScreenObjArgs();
											newArgs.screenEvent = screenObject.objectEvent.Message;
											newArgs.message = ms.getParm(0) + ":MOVE_TO";
											newArgs.X = ((cardColumn)cards[found]).upRect.X + 1;
											newArgs.Y = ((cardColumn)cards[found]).upRect.Y + 1;
											newArgs.Speed = 400;
											engineCore.gameControlEvents(newArgs);
										}
									}
									checkCardsCount();
									break;
							}
						}
					}
					break;
			}

			// When processed is set, the whole table area is redrawn.
			if( processed == true )
			{
				ScreenObjArgs newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Redraw;
				newArgs.X = borderRect.X;
				newArgs.Y = borderRect.Y;
				newArgs.Width = borderRect.Width;
				newArgs.Height = borderRect.Height;
				engineCore.processScreenObjectEvent(ref scr, newArgs);
			}
		}

		/// <summary>
		/// Keeps a free down slot available. If every column's down slot is filled, the leftmost
		/// column goes onto leftCards, the row shifts left and the last column is reset to XX. Only
		/// the down row is checked, whichever player moved. It then re-sends positions: parked
		/// cards are hidden at the left spot and row cards are moved to their slots. Unlike
		/// MoveLeft, it sends no visible messages to row cards.
		/// </summary>
		private void checkCardsCount()
		{
			ScreenObjArgs newArgs;
			
			bool cardsLeft = false;
			foreach (cardColumn tempCol in cards)
			{
				if (tempCol.downCard == "XX")
				{
					cardsLeft = true;
					break;
				}
			}
			if (!cardsLeft)
			{
				cardColumn tempCol = new cardColumn();
				tempCol.upCard = ((cardColumn)cards[0]).upCard;
				tempCol.downCard = ((cardColumn)cards[0]).downCard;
				tempCol.upRect = leftOut.upRect;
				tempCol.downRect = leftOut.downRect;
				leftCards.Add(tempCol);
				for (int i = 0; i < cards.Count - 1; i++)
				{
					((cardColumn)cards[i]).downCard = ((cardColumn)cards[i + 1]).downCard;
					((cardColumn)cards[i]).upCard = ((cardColumn)cards[i + 1]).upCard;
				}
				((cardColumn)cards[cards.Count - 1]).downCard = "XX";
				((cardColumn)cards[cards.Count - 1]).upCard = "XX";
			}
			// small_right is shown whenever anything is parked on the left, even if nothing
			// shifted during this call.
			if (leftCards.Count > 0)
			{
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = "small_right:action:visible";
				engineCore.gameControlEvents(newArgs);
			}
			foreach (cardColumn col in leftCards)
			{
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.upCard + ":action:invisible";
				engineCore.gameControlEvents(newArgs);
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.downCard + ":action:invisible";
				engineCore.gameControlEvents(newArgs);
				newArgs = new ScreenObjArgs();

				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.upCard + ":MOVE_TO";
				newArgs.X = col.upRect.X + 1;
				newArgs.Y = col.upRect.Y + 1;
				newArgs.Speed = 1000;
				engineCore.gameControlEvents(newArgs);
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.downCard + ":MOVE_TO";
				newArgs.X = col.downRect.X + 1;
				newArgs.Y = col.downRect.Y + 1;
				newArgs.Speed = 1000;
				engineCore.gameControlEvents(newArgs);
			}
			foreach (cardColumn col in cards)
			{
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.upCard + ":MOVE_TO";
				newArgs.X = col.upRect.X + 1;
				newArgs.Y = col.upRect.Y + 1;
				newArgs.Speed = 400;
				engineCore.gameControlEvents(newArgs);
				newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Message;
				newArgs.message = col.downCard + ":MOVE_TO";
				newArgs.X = col.downRect.X + 1;
				newArgs.Y = col.downRect.Y + 1;
				newArgs.Speed = 400;
				engineCore.gameControlEvents(newArgs);
			}
		}

		/// <summary>
		/// Records the dropped card id and sends GAMECONTROL:OBJECTDROPPED:&lt;card
		/// id&gt;:&lt;table id&gt; to the engine.
		/// </summary>
		private void processDroppedObject(string objectID, int x, int y, int width, int height)
		{
			gameObjectInterface scr = this;
			cardPlacedNotProcessed = objectID;
			ScreenObjArgs newArgs = new ScreenObjArgs();
			newArgs.screenEvent = screenObject.objectEvent.Message;
			newArgs.message = @"GAMECONTROL:OBJECTDROPPED:" + objectID + ":" + id;
			engineCore.processScreenObjectEvent(ref scr, newArgs);
		}

		public override Rectangle getBounds()
		{
			return borderRect;
		}

		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x, y);
		}

		/// <summary>
		/// Returns the overlap area in pixels between square and the table outline, worked out by
		/// getLocalSquare.
		/// </summary>
		public override int getSquare(Rectangle square)
		{
			return getLocalSquare(borderRect, square);
		}

		/// <summary>
		/// Returns the overlap area of square inside localBorderRect: fully inside, or crossing a
		/// corner or a single edge. A square that reaches over two opposite edges returns 0.
		/// </summary>
		private int getLocalSquare(Rectangle localBorderRect, Rectangle square)
		{
			if (localBorderRect.X <= square.X && localBorderRect.X + localBorderRect.Width >= square.X + square.Width &&
				localBorderRect.Y <= square.Y && localBorderRect.Y + localBorderRect.Height >= square.Y + square.Height)
			{
				return square.Width * square.Height;
			}
			else if(square.X <= localBorderRect.X && square.X + square.Width > localBorderRect.X &&
					square.X + square.Width <= localBorderRect.X + localBorderRect.Width &&
					square.Y <= localBorderRect.Y && square.Y + square.Height > localBorderRect.Y &&
					square.Y + square.Height <= localBorderRect.Y + localBorderRect.Height)
			{
				// The square covers the border's top-left corner. Example: a border at (0,0) of
				// size 100x100 and a square (-10,-10,30,30) give 20 * 20 = 400.
				return (square.X + square.Width - localBorderRect.X) * (square.Y + square.Height - localBorderRect.Y);
			}
			else if (square.X >= localBorderRect.X && localBorderRect.X + localBorderRect.Width > square.X &&
					square.Y >= localBorderRect.Y && localBorderRect.Y + localBorderRect.Height > square.Y)
			{
				// The square's top-left corner lies inside and its far edges are clipped. Example:
				// a square (90,90,20,20) in the same border gives 10 * 10 = 100.
				return (Math.Min(localBorderRect.X + localBorderRect.Width, square.X + square.Width) - square.X) *
					(Math.Min(localBorderRect.Y + localBorderRect.Height, square.Y + square.Height) - square.Y);
			}
			else if (square.X >= localBorderRect.X && square.X < localBorderRect.X + localBorderRect.Width &&
					square.Y <= localBorderRect.Y && square.Y + square.Height > localBorderRect.Y &&
					square.Y + square.Height <= localBorderRect.Y + localBorderRect.Height)
			{
				// Left edge inside, crossing the top edge. Example: a square (50,-10,20,30) gives
				// (70 - 50) * (20 - 0) = 400.
				return (Math.Min(localBorderRect.X + localBorderRect.Width, square.X + square.Width) - square.X) * (square.Y + square.Height - localBorderRect.Y);
			}
			else if (square.X <= localBorderRect.X && square.X + square.Width > localBorderRect.X &&
					square.X + square.Width <= localBorderRect.X + localBorderRect.Width &&
					square.Y >= localBorderRect.Y && square.Y < localBorderRect.Y + localBorderRect.Height)
			{
				// Top edge inside, crossing the left edge; the bottom is clipped as in the branch
				// above.
				return (square.X + square.Width - localBorderRect.X) * (Math.Min(localBorderRect.Y + localBorderRect.Height, square.Y + square.Height) - square.Y);
			}
			else
			{
				// A square that does not overlap the border also lands here.
				return 0;
			}
		}

		public override bool CanTakeDroppedObj
		{
			get
			{
				return true;
			}
		}

		public override bool Drawable
		{
			get
			{
				return true;
			}
		}

		public override bool HasEvents
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// One column's two slot outlines, their redraw areas, and the ids of the cards in them; XX
		/// marks an empty slot, and the constructor starts both slots with it.
		/// </summary>
		public class cardColumn
		{
			public Rectangle upRect;
			public Rectangle downRect;

			public Rectangle upRedrawRect;
			public Rectangle downRedrawRect;

			public String upCard;
			public String downCard;

			public cardColumn()
			{
				upRect = new Rectangle();
				downRect = new Rectangle();

				upCard = "XX";
				downCard = "XX";
			}
		}
	}
}
