/*
 * Declares the delegate signatures that engine-level and screen-object event handlers must match.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CybeNex
{
	public delegate void EngineHandler(object sender, EngineArgs e);
	public delegate void EngineSystemHandler(object sender, ScreenObjArgs e);
}
