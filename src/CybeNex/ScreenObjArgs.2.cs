using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CybeNex
{
	public class ScreenObjArgs : EventArgs
	{
		/// <summary>
		/// Event code; in the dialogs 1 is mouse down, 5 up, 11 keypress, 2 redraw request, 8 game
		/// control message, 13 focus claim.
		/// </summary>
		public int screenEvent;
		public int X;
		public int Y;
		public int Width;
		public int Height;
		public string message;

		public Bitmap bmp;

		public ScreenObjArgs()
		{
		}
	}

	public class EngineArgs : EventArgs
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
