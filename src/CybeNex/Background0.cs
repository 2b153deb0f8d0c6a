/*
 * Tiles one image over a bitmap of the size resourceCollector reports for it, once in the
 * constructor. Each draw copies the requested rectangle from that cache to the same rectangle on
 * screen, so the pattern stays anchored at the origin.
 */
using System.Drawing;

namespace CybeNex
{
	/// <summary>
	/// Tiled background.
	/// </summary>
	internal class Background0 : screenObject
	{
		Bitmap	bgnd;
		public Background0(string id, string gid, ref EngineCore ec, string imageID) : base (id,gid,ref ec)
		{
			Bitmap im=resourceCollector.getImage(imageID);


			int part_width=im.Size.Width;
			int	part_height=im.Size.Height;
			int width=resourceCollector.getSize(imageID).Width;
			int height=resourceCollector.getSize(imageID).Height;

			int			parts_col=width/part_width;
			int			parts_row=height/part_height;

			bgnd=new Bitmap(width,height);
			Graphics	g=Graphics.FromImage(bgnd);

			// Inclusive bounds add a last partial tile: width 100 and tile 30 draw at 0, 30, 60
			// and 90, the last one clipped at the bitmap edge.
			for (int p_col=0;p_col<=parts_col;p_col++)
			{
				for (int p_row=0;p_row<=parts_row;p_row++)
				{
					g.DrawImage(im,new Rectangle(p_col*part_width,p_row*part_height,part_width,part_height),new Rectangle(0,0,part_width,part_height),GraphicsUnit.Pixel);
				}
			}
			g.Dispose();

			enabled=true;
			visible=true;
		}

		public override bool Drawable
		{
			get
			{
				return true;
			}
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			graph.DrawImage(bgnd,redrawRect,redrawRect,GraphicsUnit.Pixel);
		}
		public override int Level
		{
			get
			{
				return 1;
			}
		}



	}
}
