/*
 * Keeps screen objects in ten levels, each with a draw list and an event list, and paints them
 * into an off-screen bitmap from level 0 up so that higher levels cover lower ones. Mouse input is
 * hit-tested from level 9 down and, within a level, from the last list entry to the first, so
 * whatever is painted on top gets the event first. A mouse down captures the hit object as
 * selectedObject, which then gets every move and the final mouse up, where a drop onto the object
 * it overlaps most may also be reported. An object holding exclusive focus takes all mouse and key
 * input instead. Requests from objects come back through processScreenObjectEvent,
 * processObjectEvent and gameControlEvents, which reorder lists, remove objects or raise
 * EngineEvent and EngineSystemEvent to the host.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;

namespace CybeNex
{

	/// <summary>
	/// Owns the level lists, the back buffer and the input-routing state, which are shared by the
	/// drawing, dispatch and z-order methods.
	/// </summary>
	public class EngineCore
	{
     
		/// <summary>
		/// Size given to the constructor; the back buffer is created at this size and mainSize
		/// returns it.
		/// </summary>
		private System.Drawing.Size				mainScreen;

		//client objects levels
		private ArrayList						level0Objects;
		private ArrayList						level1Objects;
		private ArrayList						level2Objects;
		private ArrayList						level3Objects;
		private ArrayList						level4Objects;
		private ArrayList						level5Objects;
		private ArrayList						level6Objects;
		private ArrayList						level7Objects;
		private ArrayList						level8Objects;
		private ArrayList						level9Objects;

		/// <summary>
		/// Event lists hold objects with HasEvents set; mouse, drop and message dispatch search
		/// only these, while drawing uses only the draw lists above.
		/// </summary>
		private ArrayList						level0EvObj;
		private ArrayList						level1EvObj;
		private ArrayList						level2EvObj;
		private ArrayList						level3EvObj;
		private ArrayList						level4EvObj;
		private ArrayList						level5EvObj;
		private ArrayList						level6EvObj;
		private ArrayList						level7EvObj;
		private ArrayList						level8EvObj;
		private ArrayList						level9EvObj;

		private ArrayList						removedObjects;

		/// <summary>
		/// Object captured by the last successful mouse down; it gets every mouse move and the
		/// mouse up without hit testing, and is painted last within its own level.
		/// </summary>
		private gameObjectInterface				selectedObject;
		/// <summary>
		/// Set by a move hit on a move-sensitive object or by an ObjectKeySelected request; it
		/// receives KeyDown messages while no object holds exclusive focus.
		/// </summary>
		private gameObjectInterface				keySelectedObject;	// for keypress event store who is handle

		/// <summary>
		/// While not null, this object receives all mouse moves, downs, ups and key messages, with
		/// no hit test and no Enabled check.
		/// </summary>
		private gameObjectInterface				exclusiveFocusedObject;
		/// <summary>
		/// Back buffer that every level is painted into before the visible target is touched.
		/// </summary>
		private Bitmap							backPicture;
 
		/// <summary>
		/// Covers the whole screen; drawScreen and levelDrawFullScreen use their own rect
		/// parameter, which hides this field inside them.
		/// </summary>
		private Rectangle						rect;

		/// <summary>
		/// Nesting depth of fast-render requests, shared by FastRenderOn, FastRenderOff and
		/// processObjectEvent.
		/// </summary>
		private int								FastDrawObjectsCount; // if count > 0 draw virtually

		/// <summary>
		/// Creates the twenty level lists empty and a back buffer of width by height pixels; Bitmap
		/// throws ArgumentException when either size is zero or negative.
		/// </summary>
		public				EngineCore(int width, int height)
		{
			level0Objects = new ArrayList();
			level1Objects = new ArrayList();
			level2Objects = new ArrayList();
			level3Objects = new ArrayList();
			level4Objects = new ArrayList();
			level5Objects = new ArrayList();
			level6Objects = new ArrayList();
			level7Objects = new ArrayList();
			level8Objects = new ArrayList();
			level9Objects = new ArrayList();

			level0EvObj = new ArrayList();
			level1EvObj = new ArrayList();
			level2EvObj = new ArrayList();
			level3EvObj = new ArrayList();
			level4EvObj = new ArrayList();
			level5EvObj = new ArrayList();
			level6EvObj = new ArrayList();
			level7EvObj = new ArrayList();
			level8EvObj = new ArrayList();
			level9EvObj = new ArrayList();

			removedObjects = new ArrayList();

			mainScreen = new Size(width, height);
			backPicture = new Bitmap(mainScreen.Width, mainScreen.Height);

			rect = new Rectangle(0, 0 , mainScreen.Width, mainScreen.Height);

			selectedObject = keySelectedObject = null;
			exclusiveFocusedObject = null;

			FastDrawObjectsCount = 0;
		}

		/// <summary>
		/// Empties every level list and drops the mouse capture; keySelectedObject,
		/// exclusiveFocusedObject and the fast-render counter keep their values.
		/// </summary>
		public				 void Clear()
		{
			level0Objects.Clear();
			level1Objects.Clear();
			level2Objects.Clear();
			level3Objects.Clear();
			level4Objects.Clear();
			level5Objects.Clear();
			level6Objects.Clear();
			level7Objects.Clear();
			level8Objects.Clear();
			level9Objects.Clear();

			level0EvObj.Clear();
			level1EvObj.Clear();
			level2EvObj.Clear();
			level3EvObj.Clear();
			level4EvObj.Clear();
			level5EvObj.Clear();
			level6EvObj.Clear();
			level7EvObj.Clear();
			level8EvObj.Clear();
			level9EvObj.Clear();

			selectedObject = null;
			removedObjects.Clear();
		}

		public		 Size	mainSize
		{
			get{return mainScreen;}
		}

		/// <summary>
		/// Paints one level in list order, except that the captured object is held back and painted
		/// after the rest so it lies above its level-mates while staying under higher levels.
		/// </summary>
		private		 void	levelDrawFullScreen(ref Graphics virtualGraph, ref ArrayList levelObjects, Rectangle rect)
		{
			bool				isSelected = false;
			foreach(gameObjectInterface so in levelObjects)
			{
				if(selectedObject != so)
				{
					if(so.Visible)
						so.drawScreenObject(ref virtualGraph, rect);
				}
				else isSelected = true;
			}

			// isSelected is set only when selectedObject is found in this list, so the captured
			// object is painted once and only within its own level.
			if(isSelected)
			{
				if(selectedObject.Visible)
					selectedObject.drawScreenObject(ref virtualGraph, rect);
				isSelected = false;
			}
		}
		/// <summary>
		/// Repaints the region rect into the back buffer and copies that same region onto graph;
		/// pixels outside rect keep what earlier calls left in the buffer.
		/// </summary>
		public      void	drawScreen(ref Graphics graph, Rectangle rect)
		{
			Graphics	virtualGraph = Graphics.FromImage(backPicture);
			// The clip keeps objects that draw outside rect from changing the rest of the back
			// buffer.
			virtualGraph.SetClip(rect);
			levelDrawFullScreen(ref virtualGraph, ref level0Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level1Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level2Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level3Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level4Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level5Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level6Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level7Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level8Objects, rect);
			levelDrawFullScreen(ref virtualGraph, ref level9Objects, rect);

			// The source rectangle equals the destination origin, so a region at (40, 30, 100, 50)
			// is copied from buffer (40, 30) to screen (40, 30) at 100 by 50 pixels.
			graph.DrawImage(backPicture, rect.X, rect.Y, rect, GraphicsUnit.Pixel);
			virtualGraph.Dispose();
		}
		/// <summary>
		/// Files the object under its Level into the draw list when Drawable and into the event
		/// list when HasEvents, so it can be in both, one or neither. Duplicates are not checked,
		/// and a Level outside Level0 to Level9 adds nothing.
		/// </summary>
		public virtual void AddObject(ref screenObject so)
		{
			switch(so.Level)
			{
				case screenObject.objectLevel.Level0:
					if(so.Drawable)
					{
						level0Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level0EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level1:
					if(so.Drawable)
					{
						level1Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level1EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level2:
					if(so.Drawable)
					{
						level2Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level2EvObj.Add(so);
					}				
					break;
				case screenObject.objectLevel.Level3:
					if(so.Drawable)
					{
						level3Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level3EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level4:
					if(so.Drawable)
					{
						level4Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level4EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level5:
					if(so.Drawable)
					{
						level5Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level5EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level6:
					if(so.Drawable)
					{
						level6Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level6EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level7:
					if(so.Drawable)
					{
						level7Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level7EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level8:
					if(so.Drawable)
					{
						level8Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level8EvObj.Add(so);
					}
					break;
				case screenObject.objectLevel.Level9:
					if(so.Drawable)
					{
						level9Objects.Add(so);
					}
					if(so.HasEvents)
					{
						level9EvObj.Add(so);
					}
					break;
			}
		}

		/// <summary>
		/// Moves the first entry with this ID to index 0, so it is painted first in its level and
		/// hit-tested last; lists without the ID are left as they are.
		/// </summary>
		private		void pushDown(string id , ref ArrayList levelObj)
		{
			gameObjectInterface					foundObj = null;
			foreach(gameObjectInterface so in levelObj)
			{
				if(so.ID == id)
				{
					foundObj = so;
					break;
				}
			}

			if(foundObj != null)
			{
				levelObj.Remove(foundObj);
				levelObj.Insert(0, foundObj);
			}

		}
		/// <summary>
		/// Applies the move to both lists of every level, so the object keeps the same relative
		/// place for drawing and for input.
		/// </summary>
		private		void pushDown(string id)
		{
			pushDown(id, ref level0EvObj);
			pushDown(id, ref level0Objects);
			pushDown(id, ref level1EvObj);
			pushDown(id, ref level1Objects);
			pushDown(id, ref level2EvObj);
			pushDown(id, ref level2Objects);
			pushDown(id, ref level3EvObj);
			pushDown(id, ref level3Objects);
			pushDown(id, ref level4EvObj);
			pushDown(id, ref level4Objects);
			pushDown(id, ref level5EvObj);
			pushDown(id, ref level5Objects);
			pushDown(id, ref level6EvObj);
			pushDown(id, ref level6Objects);
			pushDown(id, ref level7EvObj);
			pushDown(id, ref level7Objects);
			pushDown(id, ref level8EvObj);
			pushDown(id, ref level8Objects);
			pushDown(id, ref level9EvObj);
			pushDown(id, ref level9Objects);
		}

		/// <summary>
		/// Moves the first entry with this ID to the end, so it is painted over its level-mates and
		/// is the first of its level to be hit-tested.
		/// </summary>
		private		void pushUp(string id , ref ArrayList levelObj)
		{
			gameObjectInterface					foundObj = null;
			foreach(gameObjectInterface so in levelObj)
			{
				if(so.ID == id)
				{
					foundObj = so;
					break;
				}
			}

			if(foundObj != null)
			{
				levelObj.Remove(foundObj);
				levelObj.Insert(levelObj.Count, foundObj);
			}

		}
		/// <summary>
		/// Works on every list like the pushDown overload; only the first matching entry in each
		/// list moves.
		/// </summary>
		private		void pushUp(string id)
		{
			pushUp(id, ref level0EvObj);
			pushUp(id, ref level0Objects);
			pushUp(id, ref level1EvObj);
			pushUp(id, ref level1Objects);
			pushUp(id, ref level2EvObj);
			pushUp(id, ref level2Objects);
			pushUp(id, ref level3EvObj);
			pushUp(id, ref level3Objects);
			pushUp(id, ref level4EvObj);
			pushUp(id, ref level4Objects);
			pushUp(id, ref level5EvObj);
			pushUp(id, ref level5Objects);
			pushUp(id, ref level6EvObj);
			pushUp(id, ref level6Objects);
			pushUp(id, ref level7EvObj);
			pushUp(id, ref level7Objects);
			pushUp(id, ref level8EvObj);
			pushUp(id, ref level8Objects);
			pushUp(id, ref level9EvObj);
			pushUp(id, ref level9Objects);
		}

		/// <summary>
		/// Removes the object, matched by ID, from both lists of every level; the walk from level 9
		/// down does not change the outcome, since each level is searched whatever happened before.
		/// </summary>
		private	    void Destroy(ref gameObjectInterface soi)
		{
			LookAndDestroyInLevel(ref level9Objects, ref level9EvObj, ref soi);
			LookAndDestroyInLevel(ref level8Objects, ref level8EvObj, ref soi);
			LookAndDestroyInLevel(ref level7Objects, ref level7EvObj, ref soi);
			LookAndDestroyInLevel(ref level6Objects, ref level6EvObj, ref soi);
			LookAndDestroyInLevel(ref level5Objects, ref level5EvObj, ref soi);
			LookAndDestroyInLevel(ref level4Objects, ref level4EvObj, ref soi);
			LookAndDestroyInLevel(ref level3Objects, ref level3EvObj, ref soi);
			LookAndDestroyInLevel(ref level2Objects, ref level2EvObj, ref soi);
			LookAndDestroyInLevel(ref level1Objects, ref level1EvObj, ref soi);
			LookAndDestroyInLevel(ref level0Objects, ref level0EvObj, ref soi);
		}
		/// <summary>
		/// Finds the index of the first entry whose ID equals soi.ID and removes it, once in the
		/// draw list and once in the event list; later entries with the same ID stay.
		/// </summary>
		private		void LookAndDestroyInLevel(ref ArrayList levelObj,ref ArrayList levelEvObj, ref gameObjectInterface soi)
		{
			int			removeIndex = 0;
			gameObjectInterface					foundObj = null;
			foreach(gameObjectInterface so in levelObj)
			{
				if(so.ID == soi.ID)
				{
					foundObj = so;
					break;
				}
				// Counts the entries before the match, so removeIndex is the match's position when
				// the loop breaks.
				removeIndex++;
			}

			if(foundObj != null)
			{
				levelObj.RemoveAt(removeIndex);
				levelObj.TrimToSize();
			}

			removeIndex = 0;
			foundObj = null;
			foreach(gameObjectInterface so in levelEvObj)
			{
				if(so.ID == soi.ID)
				{
					foundObj = so;
					break;
				}
				removeIndex++;
			}

			if(foundObj != null)
			{
				levelEvObj.RemoveAt(removeIndex);
				levelObj.TrimToSize();
			}
		}

		//event from core
		public			void	processMouseMoveEvent(MouseEventArgs ev)
		{
			// first handle event to selected object
			if(exclusiveFocusedObject == null)
			{
				// With a captured object, the move goes straight to it even when the pointer has
				// left its bounds, which lets a dragged object follow the mouse.
				if(selectedObject != null)
				{
					ScreenObjArgs	args = new ScreenObjArgs();
					args.X = ev.X;
					args.Y = ev.Y;
					args.screenEvent = screenObject.objectEvent.MouseMove;

					if(selectedObject.Enabled)
						selectedObject.handleEvent(args);

				}
				else
				{

					// With nothing captured, levels are tried from 9 down and the first level that
					// reports a hit ends the search.
					if(levelProcessMouseMoveEvent(ref level9EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level8EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level7EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level6EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level5EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level4EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level3EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level2EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level1EvObj, ev))
						return;
					else if(levelProcessMouseMoveEvent(ref level0EvObj, ev))
						return;
				}
			}
			else
			{
				// Exclusive focus receives the move with no Enabled or bounds check.
				ScreenObjArgs	args = new ScreenObjArgs();
				args.X = ev.X;
				args.Y = ev.Y;
				args.screenEvent = screenObject.objectEvent.MouseMove;
				exclusiveFocusedObject.handleEvent(args);
			}

		}
		/// <summary>
		/// Ends a capture: an optional drop report, then MouseUp to the captured object, then
		/// release. With no captured object and no exclusive focus, the mouse up reaches no one.
		/// </summary>
		public			void	processMouseUpEvent(MouseEventArgs ev)
		{
			if(exclusiveFocusedObject == null)
			{
				if(selectedObject != null)
				{
					// check if sselected object will drop on one of
					// control's
					if(selectedObject.CanBeDropped)
					{
						// The target is the event-list object, other than the dragged one, that
						// accepts drops and overlaps it most.
						gameObjectInterface					droppedObj = checkDropping(ref selectedObject);
						if(droppedObj != null)
						{
							// Each side of a drop gets ObjectDropped with the other side's bounds
							// and ID in message, the dragged object first; each call is skipped
							// when the receiver is disabled.
							ScreenObjArgs	args1 = new ScreenObjArgs();
							args1.X = droppedObj.getBounds().X;
							args1.Y = droppedObj.getBounds().Y;
							args1.Width = droppedObj.getBounds().Width;
							args1.Height = droppedObj.getBounds().Height;
							args1.screenEvent = screenObject.objectEvent.ObjectDropped;
							args1.message = droppedObj.ID;
							if(selectedObject.Enabled)
								selectedObject.handleEvent(args1);

							ScreenObjArgs	args2 = new ScreenObjArgs();
							args2.X = selectedObject.getBounds().X;
							args2.Y = selectedObject.getBounds().Y;
							args2.Width = selectedObject.getBounds().Width;
							args2.Height = selectedObject.getBounds().Height;
							args2.screenEvent = screenObject.objectEvent.ObjectDropped;
							args2.message = selectedObject.ID;
							if(droppedObj.Enabled)
								droppedObj.handleEvent(args2);

						}

					}

					ScreenObjArgs	args = new ScreenObjArgs();
					args.X = ev.X;
					args.Y = ev.Y;
					args.screenEvent = screenObject.objectEvent.MouseUp;
					// Capture is cleared before the handler runs, so any mouse event the handler
					// causes is routed as if nothing were captured.
					if(selectedObject.Enabled)
					{
						gameObjectInterface		soi = selectedObject;
						selectedObject = null;
						soi.handleEvent(args);
					}
					// Clears the capture also when the object was disabled and got no MouseUp.
					selectedObject = null;

				}
			}
			else
			{
				ScreenObjArgs	args = new ScreenObjArgs();
				args.X = ev.X;
				args.Y = ev.Y;
				args.screenEvent = screenObject.objectEvent.MouseUp;
				exclusiveFocusedObject.handleEvent(args);
			}
		}
		/// <summary>
		/// Keeps the candidate, other than the dragged object itself, with the largest overlap area
		/// across all levels. Only a strictly larger area replaces it, so on a tie the one found
		/// first wins: the higher level, then the later entry. For example, overlaps of 400, 400
		/// and 900 pick the 900. With no overlap above 0 the result is null.
		/// </summary>
		private		void	levelCheckDropping(ref gameObjectInterface so, ref ArrayList levelEvObj,
												ref int maxSquare, ref gameObjectInterface foundObj)
		{
			int		i;
			int		currSquare = 0;

			for(i = levelEvObj.Count; i > 0; i--)
			{
				gameObjectInterface				currObj = (gameObjectInterface)levelEvObj[i - 1];
				if(currObj != so && currObj.CanTakeDroppedObj)
				{

					currSquare = currObj.getSquare(so.getBounds());
					if(currSquare > maxSquare)
					{
						maxSquare = currSquare;
						foundObj = currObj;

					}
				}
			}
		}

		/// <summary>
		/// Runs levelCheckDropping over every event list from level 9 down, sharing the best area
		/// and candidate through ref so the comparison spans all levels.
		/// </summary>
		private		gameObjectInterface checkDropping(ref gameObjectInterface so)
		{
			gameObjectInterface			foundObj;
						
			int			currentSquare = 0;
			foundObj = null;
			levelCheckDropping(ref so, ref level9EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level8EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level7EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level6EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level5EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level4EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level3EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level2EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level1EvObj, ref currentSquare, ref foundObj);
			levelCheckDropping(ref so, ref level0EvObj, ref currentSquare, ref foundObj);

			return foundObj;
		}

		/// <summary>
		/// Matches objects by "2all", by exact ID or by group. Enabled matches always receive the
		/// event; disabled ones only for an "enable" message or an "action" whose parameters
		/// include enable, visible or invisible.
		/// </summary>
		private		void	levelGameControlEvents(ScreenObjArgs e, ref messageProcessor mp, ref ArrayList levelObjects)
		{
			ArrayList				controlsToCall = new ArrayList();
			foreach(gameObjectInterface so in levelObjects)
			{
				if(mp.To == "2all" || so.ID == mp.To || so.GroupID == mp.Group)
				{
					if(so.Enabled)
					{
						controlsToCall.Add(so);
					}
					else
					{
						// These exceptions let a message reach a disabled object so that it can
						// switch itself back on or show or hide itself.
						if(mp.Type == "enable")
							controlsToCall.Add(so);

						if(mp.Type == "action")
						{
							for(int i = 0; i < mp.Count; i++)
							{
								if(mp.getParm(i) == "enable" || mp.getParm(i) == "visible" ||
									mp.getParm(i) == "invisible")
								{
									controlsToCall.Add(so);
									break;
								}
							}
						}
					}
				}
			}

			// Handlers run only after the scan; a handler that changes this ArrayList during a
			// foreach would make its enumerator throw InvalidOperationException.
			foreach(gameObjectInterface so in controlsToCall)
			{
				so.handleEvent(e);
			}
		}
		/// <summary>
		/// Dispatches host commands: messages go to matching objects, drawing and exit requests go
		/// to EngineSystemEvent, and ZOrder moves the object named in message.
		/// </summary>
		public				void	gameControlEvents(ScreenObjArgs e)
		{
			if(e.screenEvent == screenObject.objectEvent.Message)
			{
				if(e.message != null && e.message != "")
				{
					// The message is parsed once and shared by all levels; when parsing fails or
					// the message is null or empty, no object is called.
					messageProcessor			mp = new messageProcessor(e.message);
					if(mp.ok)
					{
						// Messages go from level 0 up, the opposite of the order used for mouse
						// input.
						levelGameControlEvents(e, ref mp, ref level0EvObj);
						levelGameControlEvents(e, ref mp, ref level1EvObj);
						levelGameControlEvents(e, ref mp, ref level2EvObj);
						levelGameControlEvents(e, ref mp, ref level3EvObj);
						levelGameControlEvents(e, ref mp, ref level4EvObj);
						levelGameControlEvents(e, ref mp, ref level5EvObj);
						levelGameControlEvents(e, ref mp, ref level6EvObj);
						levelGameControlEvents(e, ref mp, ref level7EvObj);
						levelGameControlEvents(e, ref mp, ref level8EvObj);
						levelGameControlEvents(e, ref mp, ref level9EvObj);
					}
				}
			}

			if(e.screenEvent == screenObject.objectEvent.ExitRequest)
			{
				OnEngineSystemEvent(e);
			}
			if(e.screenEvent == screenObject.objectEvent.StartDrawing)
			{
				OnEngineSystemEvent(e);
			}
			if(e.screenEvent == screenObject.objectEvent.StopDrawing || e.screenEvent == screenObject.objectEvent.StopDrawing)
			{
				OnEngineSystemEvent(e);
			}

			// zorder 0 sends the named object to the bottom of its lists and 1 to the top; any
			// other value leaves the order as it is.
			if(e.screenEvent == screenObject.objectEvent.ZOrder)
			{
				if(e.zorder == 0)
					pushDown(e.message);

				if(e.zorder == 1)
					pushUp(e.message);
			
			}


		}
		/// <summary>
		/// Walks one event list from the end and returns true when an enabled, visible object
		/// claims the move. A move-sensitive object claims it only when the pointer is inside it
		/// and then becomes the key-selected object.
		/// </summary>
		private		bool	levelProcessMouseMoveEvent(ref ArrayList levelEvObj, MouseEventArgs ev)
		{
			bool					found = false;
			for(int i = levelEvObj.Count; i > 0; i--)
			{
				gameObjectInterface				currObj = (gameObjectInterface)levelEvObj[i - 1];
				if(currObj.Enabled && currObj.Visible)
				{
					if(currObj.MouseMoveSensitive && currObj.Visible)
					{
						// When the pointer is outside this object, the search goes on with the
						// entry below.
						if(!processMDE(ref currObj, ev))
							continue;

						found = true;
						keySelectedObject = currObj;
						break;
					}
					found = true;
					break;
				}
			}
			if(found)
				return true;
			return false;
		}
		/// <summary>
		/// Walks one event list from the end; the first enabled, visible object containing the
		/// pointer has already received MouseDown inside processMDE and becomes the captured
		/// object.
		/// </summary>
		private		bool	levelProcessMouseDownEvent(ref ArrayList levelEvObj, MouseEventArgs ev)
		{
			bool					found = false;
			for(int i = levelEvObj.Count; i > 0; i--)
			{
				gameObjectInterface				currObj = (gameObjectInterface)levelEvObj[i - 1];
				if(currObj.Enabled && currObj.Visible)
				{
					if(processMDE(ref currObj, ev))
					{
						found = true;
						selectedObject = currObj;
						break;
					}
				}
			}
			if(found)
			{
				// An object with non-empty bounds triggers a Redraw of its rectangle through
				// processScreenObjectEvent, which the host receives on EngineSystemEvent.
				if(selectedObject.getBounds() != Rectangle.Empty)
				{
					ScreenObjArgs	args = new ScreenObjArgs();
					args.screenEvent = screenObject.objectEvent.Redraw;
					Rectangle		rect = selectedObject.getBounds();
					args.X = rect.X;
					args.Y = rect.Y;
					args.Width = rect.Width;
					args.Height = rect.Height;
					processScreenObjectEvent(ref selectedObject, args);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Tries levels 9 down to 0 and stops at the first one where an object takes the press.
		/// </summary>
		public			void	processMouseDownEvent(MouseEventArgs ev)
		{
			if(exclusiveFocusedObject == null)
			{
				if(levelProcessMouseDownEvent(ref level9EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level8EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level7EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level6EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level5EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level4EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level3EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level2EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level1EvObj, ev))
					return;
				else if(levelProcessMouseDownEvent(ref level0EvObj, ev))
					return;
			}
			else
			{
				// Exclusive focus takes the press with no hit test and nothing is captured, so
				// later moves are not redirected to it.
				ScreenObjArgs	args = new ScreenObjArgs();
				args.X = ev.X;
				args.Y = ev.Y;
				args.screenEvent = screenObject.objectEvent.MouseDown;
				exclusiveFocusedObject.handleEvent(args);
			}


		}

		/// <summary>
		/// Turns a key into a text message: arrow keys, top-row digits, and fire for Space or
		/// Enter. Other keys, numeric keypad digits among them, produce nothing and are ignored.
		/// </summary>
		public			void	processKeyDownEvent(KeyEventArgs e)
		{
			string			eventMsg = "";
			ScreenObjArgs	arg;
			switch(e.KeyCode)
			{
				case Keys.Down:
					eventMsg = "down";
					break;
				case Keys.Up:
					eventMsg = "up";
					break;
				case Keys.Left:
					eventMsg = "left";
					break;
				case Keys.Right:
					eventMsg = "right";
					break;
				case Keys.D0:
					eventMsg = "0";
					break;
				case Keys.D1:
					eventMsg = "1";
					break;
				case Keys.D2:
					eventMsg = "2";
					break;
				case Keys.D3:
					eventMsg = "3";
					break;
				case Keys.D4:
					eventMsg = "4";
					break;
				case Keys.D5:
					eventMsg = "5";
					break;
				case Keys.D6:
					eventMsg = "6";
					break;
				case Keys.D7:
					eventMsg = "7";
					break;
				case Keys.D8:
					eventMsg = "8";
					break;
				case Keys.D9:
					eventMsg = "9";
					break;
				case Keys.Space:
					eventMsg = "fire";
					break;
				case Keys.Enter:
					eventMsg = "fire";
					break;
				default:
					eventMsg = "";
					break;

					
			}

			// Routing order is exclusive focus, then the key-selected object, then the host
			// through EngineEvent.
			if(eventMsg != "")
			{
				if(exclusiveFocusedObject == null)
				{
					if(keySelectedObject != null)
					{
						arg = new ScreenObjArgs();
						arg.screenEvent = screenObject.objectEvent.KeyDown;
						arg.message = eventMsg;
						keySelectedObject.handleEvent(arg);
					}
					else
					{
						EngineArgs		args = new EngineArgs();
						args.engineEvent = screenObject.objectEvent.KeyDown;
						args.message = eventMsg;
						OnEngineEvent(args);
					}

				}
				else
				{
					arg = new ScreenObjArgs();
					arg.screenEvent = screenObject.objectEvent.KeyDown;
					arg.message = eventMsg;
					exclusiveFocusedObject.handleEvent(arg);
				}

			}
		}

		/// <summary>
		/// Returns true whenever the pointer is inside soi, even when soi is disabled or hidden and
		/// so gets no event. No button pressed (MouseButtons.None, value 0) is treated as a move
		/// and any button as a press.
		/// </summary>
		private		bool	processMDE(ref gameObjectInterface soi, MouseEventArgs ev)
		{
			if(soi.isPointInside(ev.X, ev.Y))
			{

				ScreenObjArgs		args = new ScreenObjArgs();
				args.X = ev.X;
				args.Y = ev.Y;
				if((int)(ev.Button) == 0)		// mouse move
				{
					args.screenEvent = screenObject.objectEvent.MouseMove;
				}
				else
				{
					args.screenEvent = screenObject.objectEvent.MouseDown;
				}
				if(soi.Enabled && soi.Visible)
				{
					if(args.screenEvent == screenObject.objectEvent.MouseDown)
					{
						soi.handleEvent(args);
					}
					else
					{
						soi.handleEvent(args);
						// On a move, the previous key-focus object, when it is another one, gets
						// the event too and then loses focus.
						if(keySelectedObject != null && keySelectedObject != soi)
						{
							keySelectedObject.handleEvent(args);
							keySelectedObject = null;
						}
					}
				}

				// True reports only the hit, so callers stop searching even if no event was
				// delivered.
				return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// Carries out requests that name their sender, with soi being that sender: redraw, exit,
		/// z-order, messages to the host, self-removal, exclusive focus and key selection.
		/// </summary>
		public 		void	processScreenObjectEvent(ref gameObjectInterface soi, ScreenObjArgs e)
		{
			switch(e.screenEvent)
			{
				case screenObject.objectEvent.Redraw:
					OnEngineSystemEvent(e);
					break;
				case screenObject.objectEvent.ExitRequest:
					OnEngineSystemEvent(e);
					break;
				case screenObject.objectEvent.ZOrder:
					if(e.zorder == 0)
						pushDown(e.message);

					if(e.zorder == 1)
						pushUp(e.message);
					break;
				case screenObject.objectEvent.Message:
					EngineArgs		args = new EngineArgs();
					args.engineEvent = screenObject.objectEvent.Message;
					args.message = e.message;
					OnEngineEvent(args);
					break;
				// Destroy drops the object from the lists by ID; selectedObject, keySelectedObject
				// and exclusiveFocusedObject are not changed here.
				case screenObject.objectEvent.DestroyMe:
					Destroy(ref soi);
					break;
				// "focus" takes exclusive focus only while nobody holds it, so a second request is
				// ignored; any other message releases focus only if soi holds it.
				case screenObject.objectEvent.ExclusiveFocus:
					if(e.message == "focus")
					{
						if(exclusiveFocusedObject == null)
							exclusiveFocusedObject = soi;
					}
					else
					{
						if(exclusiveFocusedObject == soi)
							exclusiveFocusedObject = null;
					}
					break;
				// The previous key-selected object is told through clearKeyFocus before soi
				// replaces it; a repeat request from the same object changes nothing.
				case screenObject.objectEvent.ObjectKeySelected:
					if(keySelectedObject != soi)
					{
						if(keySelectedObject != null)
							keySelectedObject.clearKeyFocus();

						keySelectedObject = soi;
					}
					break;
				default:
					
					break;

			}
		}

		/// <summary>
		/// Increments the nesting count and signals start only on the 0 to 1 step; for example On,
		/// On, Off, Off gives one start and one stop.
		/// </summary>
		public				void	FastRenderOn()
		{
			ScreenObjArgs				args = new ScreenObjArgs();
			args.screenEvent = screenObject.objectEvent.FastRender;
			args.message = "start";
			FastDrawObjectsCount++;
			if(FastDrawObjectsCount == 1)
				OnEngineSystemEvent(args);
		}

		/// <summary>
		/// Signals stop only when the count falls back to 0; a call with no matching On takes the
		/// count below zero and sends nothing.
		/// </summary>
		public				void	FastRenderOff()
		{
			ScreenObjArgs				args = new ScreenObjArgs();
			args.screenEvent = screenObject.objectEvent.FastRender;
			args.message = "stop";
			FastDrawObjectsCount--;
			if(FastDrawObjectsCount == 0)
				OnEngineSystemEvent(args);
		}


		/// <summary>
		/// EngineEvent carries key and message notices for the host; EngineSystemEvent carries
		/// drawing, redraw, fast-render and exit requests.
		/// </summary>
		public		event			EngineHandler		EngineEvent;
		public		event			EngineSystemHandler	EngineSystemEvent;

		//pass object's events to engine master 
		public 		void			processObjectEvent(ScreenObjArgs e)
		{
			// Handles requests from objects that pass no reference to themselves, so DestroyMe
			// does nothing here and focus and key-selection requests fall to the default case.
			switch(e.screenEvent)
			{

				// Shares the counter with FastRenderOn and FastRenderOff, so start and stop pairs
				// from all sources nest together; messages other than start and stop are ignored.
				case screenObject.objectEvent.FastRender:
					if(e.message == "start")
					{
						FastDrawObjectsCount++;
						if(FastDrawObjectsCount == 1)
							OnEngineSystemEvent(e);
					}
					else if(e.message == "stop")
					{
						FastDrawObjectsCount--;
						if(FastDrawObjectsCount == 0)
							OnEngineSystemEvent(e);
					}
					break;
				case screenObject.objectEvent.Redraw:
					OnEngineSystemEvent(e);
					break;
				case screenObject.objectEvent.ExitRequest:
					OnEngineSystemEvent(e);
					break;
				case screenObject.objectEvent.ZOrder:
					if(e.zorder == 0)
						pushDown(e.message);

					if(e.zorder == 1)
						pushUp(e.message);
					break;
				case screenObject.objectEvent.Message:
					EngineArgs		args = new EngineArgs();
					args.engineEvent = screenObject.objectEvent.Message;
					args.message = e.message;
					OnEngineEvent(args);
					break;
				case screenObject.objectEvent.DestroyMe:
					break;
				default:

					break;
					
			}
		}
		/// <summary>
		/// Calls the subscribers directly, so a handler must be attached to EngineSystemEvent
		/// before any system event is raised; with none, the null delegate throws
		/// NullReferenceException.
		/// </summary>
		protected 	 virtual  void OnEngineSystemEvent(ScreenObjArgs e)
		{ EngineSystemEvent(this, e); }

		/// <summary>
		/// Same rule as for EngineSystemEvent: with no subscriber attached to EngineEvent, the call
		/// throws NullReferenceException.
		/// </summary>
		protected 	virtual void OnEngineEvent(EngineArgs e)
			{   
			EngineEvent(this, e);
			}
	}
	// end of Engine


	//*****************************************************
	//Engine Arguments class
	//*****************************************************
	public partial class EngineArgs : System.EventArgs
	{
		/// <summary>
		/// Event kind and text message that reach the host through EngineEvent, such as KeyDown
		/// with an arrow or digit text, or Message with the object's message.
		/// </summary>
		public	int				engineEvent;
		public	string			message;

	}

}
