/*
 * Adds a bitmap field to the screen-event arguments, and defines engine event arguments carrying
 * average frame rate, coordinates and a flag, plus a four-level speed enum.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CybeNex
{
	public partial class ScreenObjArgs : EventArgs
	{
		public Bitmap bmp;
	}

	public partial class EngineArgs : EventArgs
	{
		public double avgFps;
		public int cX;
		public int cY;
		public bool immediate;

		public EngineArgs()
		{
		}
	}

	public enum thinkingSpeed {dolt = 1, normal = 2, clever = 3, superClever = 4 }
}
