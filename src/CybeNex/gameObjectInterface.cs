/*
 * Defines the contract the engine uses for each screen object: drawing into a redraw rectangle,
 * receiving events, hit testing, bounds and key focus. It also exposes read-only flags for level,
 * visibility, enabling, dragging, dropping and event participation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CybeNex
{
	public interface gameObjectInterface
	{
		/// <summary>
		/// Both shown implementers skip drawing unless their bounds intersect redrawRect.
		/// </summary>
		void drawScreenObject(ref Graphics graph, Rectangle redrawRect);
		void handleEvent(ScreenObjArgs ev);
		bool isPointInside(int x, int y);
		int getSquare(Rectangle square);
		Rectangle getBounds();

		void clearKeyFocus();

		//Properties
		bool HasEvents
		{
			get;
		}

		bool CanTakeDroppedObj
		{
			get;
		}

		bool CanBeDropped
		{
			get;
		}

		//ID managing..
		int Level
		{
			get;
		}

		bool Movable
		{
			get;
		}

		bool Collapsable
		{
			get;
		}

		bool Drawable
		{
			get;
		}


		string ID
		{
			get;
		}

		string GroupID
		{
			get;
		}

		bool Visible
		{
			get;
		}

		bool Enabled
		{
			get;
		}

		bool KeyFocused
		{
			get;
		}

		bool MouseMoveSensitive
		{
			get;
		}
	}
}
