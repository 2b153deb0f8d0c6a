/*
 * Displays a fixed bitmap at a given position as a screen object whose size is the image's own
 * size. It draws only when a redraw rectangle overlaps it. Whenever the base event handling
 * changes its visibility, it sends the engine screen event 2 with its bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CybeNex
{
	public class GamePicture : screenObject
	{
		private Rectangle borderRect;

		private Bitmap aboutBmp;
		
		public GamePicture(string id,
			string gid,
			ref EngineCore ec,
			string Image,
			int x,
			int y,
			int lv
			) : base(id, gid, ref ec)
		{
			level = lv; //the component level..

			aboutBmp = resourceCollector.getImage(Image); // get the bg image
			borderRect = new Rectangle(x,y,aboutBmp.Width, aboutBmp.Height);
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (borderRect.IntersectsWith(redrawRect))
			{
				// The destination rectangle equals the image size, so the whole image is copied
				// 1:1 through the shared attributes ia.
				graph.DrawImage(aboutBmp, borderRect, 0,0,borderRect.Width,borderRect.Height,GraphicsUnit.Pixel, ia);
			}
		}

		public override void handleEvent(ScreenObjArgs ev)
		{
			// Visibility is sampled before the base handler runs, so a change made by that handler
			// can be detected.
			bool oldVisibility = visible;
			base.handleEvent(ev);

			if (visible != oldVisibility)
			{
				gameObjectInterface g = this;
				ScreenObjArgs args = new ScreenObjArgs();
				args.screenEvent = 2;
				args.X = borderRect.X;
				args.Y = borderRect.Y;
				args.Width = borderRect.Width;
				args.Height = borderRect.Height;
				engineCore.processScreenObjectEvent(ref g,args);
			}
			
		}

		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x,y);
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
