/*
 * Draws a fixed caption inside a rectangle whose size, colour, font and alignment come from a
 * named resource. The constructor measures the text once and stores the offsets dX and dY, so
 * drawing only adds them to the rectangle's corner. An XY message moves the rectangle and, while
 * the label is visible, repaints both the old and the new area.
 */
using System;
using System.Drawing;

namespace CybeNex
{
	public class GameLabel:screenObject
	{
		Color textColor;
		int fontSize;
		Rectangle borderRect;
		Font font;
		string Text;
		SolidBrush brush;
		int X;
		int Y;

		int dX;
		int dY;

		public GameLabel(string id, string gid,ref EngineCore ec, string text, string labelResource, int lv):base(id, gid, ref ec)
		{
			level = lv;
			Text = text;
			textColor = resourceCollector.getColor(labelResource);
			fontSize = resourceCollector.getFontSize(labelResource);
			borderRect = new Rectangle(0, 0, resourceCollector.getSize(labelResource).Width,resourceCollector.getSize(labelResource).Height);
			font = new Font(resourceCollector.getFont(labelResource), fontSize, FontStyle.Bold);
			Bitmap bbb = new Bitmap(100, 100);
			Graphics g = Graphics.FromImage(bbb);
			SizeF strLen = g.MeasureString(text, font);
			g.Dispose();
			bbb.Dispose();
			brush = new SolidBrush(textColor);
			// Vertical centring: a box height of 30 and a text height of 14 give dY = 8.
			dY = (int)((borderRect.Height - strLen.Height)/2.0f);
			// Alignment -1 puts the text 3 pixels from the left, 0 centres it and 1 pushes it
			// against the right edge. With a box width of 200 and a text width of 80, centred
			// gives dX = 60 and right gives dX = 120. Any other value leaves dX at 0.
			switch (resourceCollector.getAlign(labelResource))
			{
				case(-1):{ dX = 3; break;}
				case(0):{ dX = (int)((borderRect.Width - strLen.Width)/2.0f); break;}
				case(1):{dX = (int)(borderRect.Width - strLen.Width); break;}
			}
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (borderRect.IntersectsWith(redrawRect))
			{
				graph.DrawString(Text, font, brush, borderRect.X+dX, borderRect.Y+dY);
			}
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			ScreenObjArgs resArgs;
			gameObjectInterface go = this;
			bool beforeHandling = visible;
			base.handleEvent (ev);
			// A show or hide caused by the base class repaints the current area once.
			if (visible != beforeHandling)
			{
				resArgs = new ScreenObjArgs();
				resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
				resArgs.X = borderRect.X;
				resArgs.Y = borderRect.Y;
				resArgs.Width = borderRect.Width;
				resArgs.Height = borderRect.Height;
				engineCore.processScreenObjectEvent(ref go, resArgs);
			}

			 switch (ev.screenEvent)
			{
				case(int)screenObject.objectEvent.Message:
				{
					messageProcessor mp = new messageProcessor(ev.message);
					if(!mp.ok){ break; }
					switch (mp.Type)
					{
						case "XY":
						{
							int oldX = X;
							int oldY = Y;
							X = ev.X;
							Y = ev.Y;
							// The old position is saved before the rectangle is rebuilt, so the
							// area the label leaves is repainted as well as the one it moves to.
							borderRect = new Rectangle(X, Y, borderRect.Width, borderRect.Height);
							if (visible)
							{
								resArgs = new ScreenObjArgs();
								resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
								resArgs.X = oldX;
								resArgs.Y = oldY;
								resArgs.Width = borderRect.Width;
								resArgs.Height = borderRect.Height;					
								engineCore.processScreenObjectEvent(ref go, resArgs);
								resArgs = new ScreenObjArgs();
								resArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
								resArgs.X = X;
								resArgs.Y = Y;
								resArgs.Width = borderRect.Width;
								resArgs.Height = borderRect.Height;					
								engineCore.processScreenObjectEvent(ref go, resArgs);
							}
							break;
						}
					}
					break;
				}
			}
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
