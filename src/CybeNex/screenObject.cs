/*
 * Base for objects that the engine draws and sends events to. It holds their shared state (ID,
 * group, level, visibility, enabled and movable flags, keyboard focus) and provides virtual
 * defaults that describe an object with nothing to draw and no events. handleEvent applies the
 * generic state messages, and subclasses such as CardPool call it before their own handling. The
 * nested classes hold the integer codes for draw levels, event types and bound shapes that events
 * and switch statements compare against.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CybeNex
{
    public class screenObject : gameObjectInterface
    {
        #region Fields

        protected bool enabled;
        protected string id;
        protected string groupId;
        protected bool visible;
        protected EngineCore engineCore;
        protected int level;
        /// <summary>
        /// Set by handleEvent to show whether the generic handler recognised the last message.
        /// </summary>
        protected bool processed;
        protected bool movable;
        /// <summary>
        /// Shared drawing attributes whose colour key makes one exact colour transparent in images
        /// drawn with them.
        /// </summary>
        protected ImageAttributes ia;
        /// <summary>
        /// Cleared by disable, invisible and clearKeyFocus, so a hidden or disabled object loses
        /// keyboard focus.
        /// </summary>
        protected bool keyFocused;
        protected bool mouseMoveSensitive;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        protected screenObject(string ID, string groupID, ref EngineCore ec)
        {
            // New objects start enabled, hidden, fixed in place and without focus, at level 0.
            enabled = true;
            visible = false;
            movable = false;
            mouseMoveSensitive = false;
            engineCore = ec;
            id = ID;
            groupId = groupID;
            level = 0;
            keyFocused = false;

            ia = new ImageAttributes();
            // Low and high are the same value, so only pixels of exactly this colour are keyed
            // out.
            ia.SetColorKey(Color.FromArgb(34, 247, 17), Color.FromArgb(34, 247, 17));
 
        }

        #endregion

        #region Implementation

        #region Properties
        /// <summary>
        /// Level of screen object.
        /// </summary>
        public virtual int Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// Returns true if object processes any events.
        /// </summary>
        public virtual bool HasEvents
        {
            // Base objects report no events; CardPool overrides this to return true.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if object can be drag by player.
        /// </summary>
        public virtual bool Movable
        {
            get
            {
                return movable;
            }
        }

        /// <summary>
        /// Unique object identifier.
        /// </summary>
        public virtual string ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Group identifier. Used for collapsing objects
        /// </summary>
        public virtual string GroupID
        {
            get
            {
                return groupId;
            }
        }

        /// <summary>
        /// Returns true if object can be collapsed.
        /// </summary>
        public virtual bool Collapsable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if object has prite(s) to draw.
        /// </summary>
        public virtual bool Drawable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if object can accept dropped objects.
        /// </summary>
        public virtual bool CanTakeDroppedObj
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true if object can be dropped by player.
        /// </summary>
        public virtual bool CanBeDropped
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true is object visible.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return visible;
            }
        }

        /// <summary>
        /// Returns true is object enable.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
        }

        /// <summary>
        /// Returns true is object keyboard focused.
        /// </summary>
        public virtual bool KeyFocused
        {
            get
            {
                return keyFocused;
            }
        }
        #endregion

        #region Interface Implementation

        public virtual bool MouseMoveSensitive
        {
            get
            {
               return mouseMoveSensitive;
            }
        }

        /// <summary>
        /// Event handler
        /// </summary>
        public virtual void handleEvent(ScreenObjArgs ev)
        {
            // Reset on every call, so processed describes only the current event.
            processed = false;
            switch (ev.screenEvent)
            {
                case screenObject.objectEvent.Message:
                    messageProcessor mp = new messageProcessor(ev.message);
                    if (mp.ok)
                    {
                        // The checks are independent ifs, so each type is tested even after an
                        // earlier one matches.
                        if (mp.Type == "enable")
                        {
                            enabled = true;
                            processed = true;
                        }
                        if (mp.Type == "disable")
                        {
                            enabled = false;
                            keyFocused = false;
                            processed = true;
                        }
                        if (mp.Type == "action")
                        {
                            // Parameters are applied in order, so later ones win: visible followed
                            // by invisible leaves the object hidden and without focus.
                            for (int i = 0; i < mp.Count; i++)
                            {
                                if (mp.getParm(i) == "enable")
                                {
                                    enabled = true;
                                    processed = true;
                                }

                                if (mp.getParm(i) == "disable")
                                {
                                    enabled = false;
                                    keyFocused = false;
                                    processed = true;
                                }

                                // Only the flag changes here; no redraw is requested.
                                if (mp.getParm(i) == "visible")
                                {
                                    visible = true;
                                    processed = true;
                                }

                                if (mp.getParm(i) == "invisible")
                                {
                                    visible = false;
                                    keyFocused = false;
                                    processed = true;
                                }

                                if (mp.getParm(i) == "movable")
                                {
                                    movable = true;
                                    processed = true;
                                }

                                if (mp.getParm(i) == "unmovable")
                                {
                                    movable = false;
                                    processed = true;
                                }

                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws screen object
        /// </summary>
        public virtual void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
        {
            // Draw visual presentation of screen object
        }

        /// <summary>
        /// Check if pont is in object.
        /// </summary>
        public virtual bool isPointInside(int x, int y)
        {
            return false;
        }

        public virtual int getSquare(Rectangle square)
        {
            return 0;
        }

        public virtual Rectangle getBounds()
        {
            return Rectangle.Empty;
        }

        /// <summary>
        /// Clears keyboard focus.
        /// </summary>
        public virtual void clearKeyFocus()
        {
            // Redraw runs so a subclass can repaint without its focus state; the base version does
            // nothing.
            keyFocused = false;
            this.Redraw();
        }
        #endregion
        #endregion

        #region Protected
        protected virtual void Redraw()
        {}
        #endregion

        #region BaseClasses
        public class objectLevel
        {
            /// <summary>
            /// Draw levels start at 1, not 0; CardPool sends Level0 in its ZOrder events.
            /// </summary>
            public const int Level0 = 1;
            public const int Level1 = 2;
            public const int Level2 = 3;
            public const int Level3 = 4;
            public const int Level4 = 5;
            public const int Level5 = 6;
            public const int Level6 = 7;
            public const int Level7 = 8;
            public const int Level8 = 9;
            public const int Level9 = 10;
        }

        public class objectEvent
        {
            /// <summary>
            /// Event codes are plain int constants compared against ScreenObjArgs.screenEvent in
            /// switch statements, so each value must stay distinct.
            /// </summary>
            public const int NoEvent = 0;
            public const int MouseDown = 1;
            public const int Redraw = 2;
            public const int ExitRequest = 3;
            public const int MouseMove = 4;
            public const int MouseUp = 5;
            public const int ObjectDropped = 6;
            public const int Collapse = 7;
            public const int Message = 8;
            public const int DestroyMe = 9;
            public const int ZOrder = 10;
            public const int KeyDown = 11;
            public const int MoveTo = 12;
            public const int ObjectKeySelected = 13;
            public const int StopDrawing = 14;
            public const int StartDrawing = 15;
            public const int FastRender = 16;
            public const int ExclusiveFocus = 17;
        }

        public class objectBounds
        {
            public const int Rectangle = 1;
            public const int Circle = 2;
        }
        #endregion
    }
}
