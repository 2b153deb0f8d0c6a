/*
 * Shows a copy of the bitmap passed with a SET_AS_TRUMP message, with its light pixels recoloured,
 * at the resource position named trump. Until that message arrives, nothing is drawn and Redraw
 * requests nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CybeNex
{
	public class TrumpCard : screenObject
	{
		private Rectangle borderRect;

		private Bitmap trumpBmp;

		public TrumpCard(string id, string gid, ref EngineCore ec, int lv) : base(id, gid, ref ec)
		{
			level = lv;
			trumpBmp = null;
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (borderRect.IntersectsWith(redrawRect) && trumpBmp != null)
			{
				graph.DrawImage(trumpBmp, borderRect, 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);
			}
		}

		protected override void Redraw()
		{
			if (trumpBmp != null)
			{
				gameObjectInterface scr = this;
				ScreenObjArgs newArgs = new ScreenObjArgs();
				newArgs.screenEvent = screenObject.objectEvent.Redraw;
				newArgs.X = borderRect.X;
				newArgs.Y = borderRect.Y;
				newArgs.Width = borderRect.Width;
				newArgs.Height = borderRect.Height;
				engineCore.processScreenObjectEvent(ref scr, newArgs);
			}
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			// Remembers visibility before the base handler runs, so that a change can trigger a
			// redraw.
			bool oldvis = this.visible;
			base.handleEvent(ev);
			if (this.visible != oldvis)
			{
				Redraw();
			}

			switch (ev.screenEvent)
			{
				case screenObject.objectEvent.Message:
					{
						messageProcessor ms = new messageProcessor(ev.message);
						if (ms.ok == true)
						{
							switch (ms.Type)
							{
								case "SET_AS_TRUMP":
									// ev.ptr must hold a Bitmap. The object keeps its own clone
									// and disposes the previous one first.
									System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)ev.ptr;
									if (trumpBmp != null) trumpBmp.Dispose();
									trumpBmp = (System.Drawing.Bitmap)bmp.Clone();
									for (int i = 0; i < trumpBmp.Width; i++)
									{
										for (int j = 0; j < trumpBmp.Height; j++)
										{
											Color c = trumpBmp.GetPixel(i, j);
											// Pixels whose red, green and blue are all at least
											// 0xB0 are replaced by one fixed colour; darker pixels
											// stay as they are.
											if (c.R >= 0xB0 && c.G >= 0xB0 && c.B >= 0xB0)
											{
												trumpBmp.SetPixel(i, j, Color.FromArgb(0x22, 0xF7, 0x11));
											}
										}
									}
									// Bounds are set only here, sized to the bitmap, so hit tests
									// fail until the first SET_AS_TRUMP.
									borderRect = new Rectangle(resourceCollector.getX("trump"), resourceCollector.getY("trump"), trumpBmp.Width, trumpBmp.Height);
									Redraw();
									break;
							}
						}
					}
					break;
			}
		}

		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x, y);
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
	}
}
