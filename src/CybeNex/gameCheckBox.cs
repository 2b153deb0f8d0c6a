/*
 * A two-state on/off control drawn as a box graphic followed by a caption. The constructor cuts
 * the resource image into an unchecked half and a checked half and pre-renders each onto its own
 * bitmap. drawScreenObject then copies whichever bitmap matches oChecked and writes the caption
 * over it. The "fire" key or a click inside the bounds flips oChecked, asks engineCore to repaint,
 * reports the new value as a CHECK_CHANGED message and then sends a "switch_item:PLAY" game
 * control event. The position arrives through an XY message and is stored by setXY, and hit tests
 * and drawing both read it.
 */
using System;
using System.Drawing;

namespace CybeNex
{
	public class GameCheckBox:screenObject
	{
		Color textColor;
		Color selectedTextColor;
		int fontSize;
		int fWidth;
		Bitmap checkedBmp;
		Bitmap uncheckedBmp;
		Rectangle borderRect;
		bool oChecked;

		int X;
		int Y;

		string text;

		Rectangle selectedRect;
		Pen buttonPen;

		int strX;
		int strY;
		Font font;
		SolidBrush brush;
		SolidBrush selectedBrush;

		/// <summary>
		/// The image named by checkImage holds both states side by side, with the unchecked box in
		/// the left half and the checked box in the right half. Each prebuilt bitmap is half the
		/// image width plus the caption width plus 10 pixels, so a 40-pixel-wide image with a
		/// 60-pixel caption gives 20 + 60 + 10 = 90.
		/// </summary>
		public GameCheckBox(string id, string gid, ref EngineCore ec, string txt, string checkImage, int lv):base(id, gid, ref ec)
		{
			Bitmap bbb = resourceCollector.getImage(checkImage);
			level = lv;
			textColor = resourceCollector.getColor(checkImage);
			selectedTextColor = resourceCollector.getColorSelected(checkImage);
			fontSize = resourceCollector.getFontSize(checkImage);
			fWidth = resourceCollector.getSize(checkImage).Width;
			oChecked = false;
			buttonPen = new Pen(textColor);
			buttonPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			text = txt;
			font = new Font("Arial", fontSize, FontStyle.Bold);
			// A temporary bitmap provides a Graphics object for measuring the caption, and its
			// size does not affect the measurement.
			Bitmap t = new Bitmap(30, 100);
			Graphics g = Graphics.FromImage(t);
			SizeF strLen = g.MeasureString(text, font);
			g.Dispose();
			t.Dispose();
			brush = new SolidBrush(textColor);
			selectedBrush = new SolidBrush(selectedTextColor);
			// The caption is centred in the box height and shifted one pixel down: a height of 20
			// and a text height of 15 give (20 - 15) / 2 + 1 = 3.5, which truncates to 3.
			int tY = (int)((bbb.Height - strLen.Height)/2.0f + 1);
			checkedBmp = new Bitmap(bbb.Width/2+(int)strLen.Width+10, bbb.Height);
			uncheckedBmp = new Bitmap(bbb.Width/2+(int)strLen.Width+10,bbb.Height);

			g = Graphics.FromImage(uncheckedBmp);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, uncheckedBmp.Width, uncheckedBmp.Height));
			g.DrawImage(bbb, new Rectangle(0, 0, bbb.Width/2, checkedBmp.Height), 0, 0, bbb.Width/2, checkedBmp.Height, GraphicsUnit.Pixel, ia);
			g.Dispose();

			g = Graphics.FromImage(checkedBmp);
			g.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0, 0, checkedBmp.Width, checkedBmp.Height));
			g.DrawImage(bbb, new Rectangle(0, 0, bbb.Width/2, checkedBmp.Height), bbb.Width/2, 0, bbb.Width/2, checkedBmp.Height, GraphicsUnit.Pixel, ia);
			g.Dispose();

			// The caption starts 5 pixels to the right of the box graphic. borderRect takes its
			// width from the resource size rather than from the bitmaps, so it sets both the hit
			// area and how much of the bitmap is copied when drawing.
			strX = bbb.Width/2+5;
			strY = tY;
			borderRect = new Rectangle(0, 0, fWidth , bbb.Height);
			selectedRect = new Rectangle(0, 0, fWidth-1, bbb.Height-1);
		}

		/// <summary>
		/// Moves both rectangles to the new origin and keeps their sizes, while X and Y are kept
		/// separately for Redraw.
		/// </summary>
		private void setXY(int newX, int newY)
		{
			X = newX;
			Y = newY;
			selectedRect.X = borderRect.X = X;
			selectedRect.Y = borderRect.Y = Y;
		}

		protected override void Redraw()
		{
			gameObjectInterface go = this;
			ScreenObjArgs resArgs = new ScreenObjArgs();
			resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
			resArgs.X = X;
			resArgs.Y = Y;
			resArgs.Width = borderRect.Width;
			resArgs.Height = borderRect.Height;
			engineCore.processScreenObjectEvent(ref go, resArgs);
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			ScreenObjArgs resArgs;
			gameObjectInterface go = this;
			// Visibility is recorded before the base class handles the event, so a show or hide
			// caused by that event triggers exactly one repaint.
			bool beforeHandling = visible;
			base.handleEvent (ev);
			if (visible != beforeHandling)
			{
				Redraw();
			}
	
			switch(ev.screenEvent)
			{
				case(int)screenObject.objectEvent.KeyDown:
				{ 
					// Keys are ignored unless this control holds keyboard focus. "fire" toggles
					// the state, and any other key is passed on as KEY_PUSHED with the key name
					// appended.
					if (!keyFocused){ break; }
					if (ev.message == "fire")
					{ 
						if (oChecked)
						{
							oChecked = false;
						}
						else
						{
							oChecked = true;
						}
						Redraw();
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.Message;
						// bool.ToString gives "True" or "False", so the lowered value is "true" or
						// "false", the same word the SET message tests for.
						resArgs.message = "GAMECONTROL:CHECK_CHANGED:"+id+":"+oChecked.ToString().ToLower();
						engineCore.processScreenObjectEvent(ref go, resArgs);
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.Message;
						resArgs.message = "switch_item:PLAY";
						engineCore.gameControlEvents(resArgs);
					}
					else
					{
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.Message;
						resArgs.message = "GAMECONTROL:KEY_PUSHED:"+id+":"+ev.message;
						engineCore.processScreenObjectEvent(ref go, resArgs);
					}
					break; 
				}
				case(int)screenObject.objectEvent.Message:
				{
					messageProcessor mp = new messageProcessor(ev.message);
					if(!mp.ok){ break; }
					switch (mp.Type)
					{
						case "CLEAR_KEYSELECTED":
							{
								keyFocused = false;
								Redraw();
								break;
							}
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
							// Both the old and the new area are repainted.
							if (visible) Redraw();
							setXY(ev.X, ev.Y);
							if (visible) Redraw();
							break;
						}
						case "SET":
						{
							// Any parameter other than exactly "true" unchecks the box. Unlike a
							// user toggle, SET sends no CHECK_CHANGED message.
							if (mp.getParm(0) == "true")
							{
								oChecked = true;
							}
							else
							{
								oChecked = false;
							}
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
				
					// Only a press inside the bounds has an effect. It takes focus first, then
					// toggles and reports exactly as the "fire" key does.
					if (borderRect.Contains(ev.X, ev.Y))
					{
						keyFocused = true;
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
						engineCore.processScreenObjectEvent(ref go, resArgs);
						if (oChecked)
						{
							oChecked = false;
						}
						else
						{
							oChecked = true;
						}
						Redraw();
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.Message;
						resArgs.message = "GAMECONTROL:CHECK_CHANGED:"+id+":"+oChecked.ToString().ToLower();
						engineCore.processScreenObjectEvent(ref go, resArgs);
						resArgs = new ScreenObjArgs();
						resArgs.screenEvent = (int)screenObject.objectEvent.Message;
						resArgs.message = "switch_item:PLAY";
						engineCore.gameControlEvents(resArgs);
					}
					break;
				}
			}
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			// Nothing is drawn when the repaint area misses the control. Otherwise the checked
			// state picks the bitmap and focus picks the caption brush.
			if (redrawRect.IntersectsWith(borderRect))
			{
				if (!oChecked)
				{
					graph.DrawImage(uncheckedBmp, borderRect, 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);
					if (keyFocused)
					{
						graph.DrawString(text, font, selectedBrush, borderRect.X+strX,borderRect.Y+strY);
					}
					else
					{
						graph.DrawString(text, font, brush, borderRect.X+strX,borderRect.Y+strY);
					}
				}
				else
				{
					graph.DrawImage(checkedBmp, borderRect, 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);
					if (keyFocused)
					{
						graph.DrawString(text, font, selectedBrush, borderRect.X+strX,borderRect.Y+strY);
					}
					else
					{
						graph.DrawString(text, font, brush, borderRect.X+strX,borderRect.Y+strY);
					}
				}
			}
		}

		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x, y);
		}

		public override bool Drawable
		{
			get {return true;}
		}

		public override bool HasEvents
		{
			get {return true;}
		}
	}
}
