/*
 * Draws a clickable button, optionally with a centered text label, from one source image that
 * construction splits into four equal frames: normal, selected, pushed and disabled. handleEvent
 * turns mouse, key and text messages into three flags (pushed, wasPushed, keyFocused) and a
 * position, then asks engineCore to redraw the button's rectangle. drawScreenObject paints
 * whichever frame those flags select. A finished push is reported to engineCore as
 * "GAMECONTROL:BUTTON_PUSHED:" plus the id, either on a mouse release inside the button or when
 * pushTimer ticks after the fire key. The button sits off-screen until an XY message positions it.
 */
using System;
using System.Drawing;

namespace CybeNex
{
    public class GameButton : screenObject
    {
        /// <summary>
        /// Four frames cut from one source strip by createButton, in the order normal, selected
        /// (drawn while keyFocused), pushed and disabled. All four share the size that borderRect
        /// takes.
        /// </summary>
        private Bitmap buttonBmp;
        private Bitmap buttonSelectedBmp;
        private Bitmap buttonPushedBmp;
        private Bitmap buttonDisabledBmp;
        /// <summary>
        /// pushed picks the pushed frame in drawScreenObject. wasPushed stays true while the mouse
        /// button is held after MouseDown, so moving back inside after leaving shows the button
        /// pushed again until MouseUp clears both.
        /// </summary>
        private bool pushed;
        private bool wasPushed;
        private Rectangle borderRect;       // Redraw and check MouseClick/Move against rectangle
        /// <summary>
        /// Source strip, kept so that createButton(text) can recut the frames when a NEW_TEXT
        /// message arrives.
        /// </summary>
        private Bitmap bmp;
        /// <summary>
        /// font and grayBrush are created only by createButton(text), so they exist only for text
        /// buttons; drawScreenObject touches them only when textButton is set.
        /// </summary>
        private Font font;
        private SolidBrush brush;
        private SolidBrush selectedBrush;
        private SolidBrush grayBrush;
        private Color color;
        private Color selectedColor;
        private int fntSize;
        private string ButtonText = "";
        private bool textButton;
        /// <summary>
        /// Delays a keyboard push: the pushed frame shows at once, but the push is reported only
        /// when the timer first ticks.
        /// </summary>
        private System.Windows.Forms.Timer pushTimer;
        /// <summary>
        /// Text origin offsets inside the button. strX/strY are used for the normal, selected and
        /// disabled frames, and strpX/strpY for the pushed frame, which lies two pixels further
        /// right and down.
        /// </summary>
        private float strX, strY, strpX, strpY;

        override public bool Drawable
        {
            get
            {
                return true;
            }
        }

        override public bool HasEvents
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Image-only button. The colors must be set before createButton, which builds its brushes
        /// from them. borderRect must follow createButton because it takes its size from buttonBmp.
        /// </summary>
        public GameButton(string id, string gid, ref EngineCore ec, string buttonImage, int lv)
            : base(id, gid, ref ec)
        {
            textButton = false;
            level = lv;
            pushed = false;
            color = resourceCollector.getColor(buttonImage);
            selectedColor = resourceCollector.getColorSelected(buttonImage);
            keyFocused = false;
            mouseMoveSensitive = true;
            wasPushed = false;
            
            bmp = resourceCollector.getImage(buttonImage);
            this.createButton();
            // The off-screen origin keeps the button out of redraws and hit tests until an XY
            // message places it.
            borderRect = new Rectangle(-1000, -1000, buttonBmp.Width, buttonBmp.Height);
            InitTimer();
        }

        /// <summary>
        /// Text button. fntSize must be read before createButton(text) builds the font from it.
        /// </summary>
        public GameButton(string id, string gid, ref EngineCore ec, string text, string buttonImage, int lv)
            : base(id, gid, ref ec)
        {
            textButton = true;
            level = lv;
            pushed = false;
            color = resourceCollector.getColor(buttonImage);
            selectedColor = resourceCollector.getColorSelected(buttonImage);
            keyFocused = false;
            mouseMoveSensitive = true;
            wasPushed = false;
            fntSize = resourceCollector.getFontSize(buttonImage);
            bmp = resourceCollector.getImage(buttonImage);
            ButtonText = text;
            this.createButton(text);
            borderRect = new Rectangle(-1000, -1000, buttonBmp.Width, buttonBmp.Height);
            InitTimer();
        }

        private void InitTimer()
        {
            // The interval is 200 ms. The tick handler disables the timer, so each fire-key push
            // yields exactly one tick.
            pushTimer = new System.Windows.Forms.Timer();
            pushTimer.Interval = 200;
            pushTimer.Tick += new EventHandler(pushTimer_Tick);
        }

        /// <summary>
        /// Ends a keyboard push: it unpushes, requests a redraw of the button's area, and then
        /// reports the push with the same message a MouseUp inside sends. The redraw request goes
        /// out before the message.
        /// </summary>
        private void pushTimer_Tick(object sender, EventArgs e)
        {
            gameObjectInterface gameObject = this;
            pushTimer.Enabled = false;
            pushed = false;
            ScreenObjArgs reDrawArgs = new ScreenObjArgs();
            reDrawArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
            reDrawArgs.X = borderRect.X;
            reDrawArgs.Y = borderRect.Y;
            reDrawArgs.Width = borderRect.Width;
            reDrawArgs.Height = borderRect.Height;
            engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
            reDrawArgs = new ScreenObjArgs();
            reDrawArgs.screenEvent = (int)screenObject.objectEvent.Message;
            reDrawArgs.message = "GAMECONTROL:BUTTON_PUSHED:" + id;
            engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
        }

        private void createButton()
        {
            int w, h;


            // The strip holds four equal frames side by side. For example, a 400x50 image gives
            // 100x50 frames taken from x = 0, 100, 200 and 300. Integer division drops leftover
            // columns when the width is not a multiple of four.
            w = bmp.Size.Width / 4;
            h = bmp.Size.Height;
            buttonBmp = new Bitmap(w, h);
            buttonSelectedBmp = new Bitmap(w, h);
            buttonPushedBmp = new Bitmap(w, h);
            buttonDisabledBmp = new Bitmap(w, h);
            brush = new SolidBrush(color);
            selectedBrush = new SolidBrush(selectedColor);
            Graphics graph = Graphics.FromImage(buttonBmp);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
            graph = Graphics.FromImage(buttonSelectedBmp);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
            graph = Graphics.FromImage(buttonPushedBmp);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(2 * w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
            graph = Graphics.FromImage(buttonDisabledBmp);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(3 * w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
        }

        private void createButton(string text)
        {
            int w, h;
            SizeF strSize;
            Graphics graph;

            w = bmp.Size.Width / 4;
            h = bmp.Size.Height;
            buttonBmp = new Bitmap(w, h);
            buttonSelectedBmp = new Bitmap(w, h);
            buttonPushedBmp = new Bitmap(w, h);
            buttonDisabledBmp = new Bitmap(w, h);
            // A fresh font and fresh brushes are assigned on every call, so a NEW_TEXT rebuild
            // replaces the previous ones in these fields.
            font = new Font("Arial", fntSize, FontStyle.Bold);
            brush = new SolidBrush(color);
            selectedBrush = new SolidBrush(selectedColor);
            grayBrush = new SolidBrush(Color.Gray);
            graph = Graphics.FromImage(buttonBmp);
            // The offsets come from this measurement. The text is not painted into the frames but
            // drawn over them in drawScreenObject.
            strSize = graph.MeasureString(text, font);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();

            // Centers the text. For example, w = 100 and a 60-px-wide string give strX = (100 -
            // 60) / 2 - 1 = 19 and strpX = 21. A string wider than the frame gives negative
            // offsets and spills past both edges equally.
            strX = (w - strSize.Width) / 2 - 1;
            strY = (h - strSize.Height) / 2 - 1;
            strpX = (w - strSize.Width) / 2 +1;
            strpY = (h - strSize.Height) / 2 +1;

            graph = Graphics.FromImage(buttonSelectedBmp);
            strSize = graph.MeasureString(text, font);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
            graph = Graphics.FromImage(buttonPushedBmp);
            strSize = graph.MeasureString(text, font);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(2 * w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
            graph = Graphics.FromImage(buttonDisabledBmp);
            strSize = graph.MeasureString(text, font);
            graph.DrawImage(bmp, new Rectangle(0, 0, w, h),
                 new Rectangle(3 * w, 0, w, h), GraphicsUnit.Pixel);
            graph.Dispose();
        }

        /// <summary>
        /// Paints only when the requested area overlaps the button, choosing the frame by priority:
        /// disabled, then pushed, then keyFocused, then normal. Text buttons get the label over the
        /// frame in gray when disabled, in the selected color when pushed or focused, and in the
        /// plain color otherwise.
        /// </summary>
        public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
        {
            if (redrawRect.IntersectsWith(borderRect))
            {
                if (!enabled)
                {
                    graph.DrawImage(buttonDisabledBmp,
                         borderRect,
                         0, 0,
                         borderRect.Width, borderRect.Height,
                         GraphicsUnit.Pixel, ia);
                    if (textButton)
                    {
                        graph.DrawString(ButtonText, font, grayBrush,
                             borderRect.X + strX, borderRect.Y + strY);
                    }
                }
                else if (pushed)
                {
                    graph.DrawImage(buttonPushedBmp,
                         borderRect,
                         0, 0,
                         borderRect.Width, borderRect.Height,
                         GraphicsUnit.Pixel, ia);
                    if (textButton)
                    {
                        graph.DrawString(ButtonText, font, selectedBrush,
                             borderRect.X + strpX, borderRect.Y + strpY);
                    }
                }
                else if (keyFocused)
                {
                    graph.DrawImage(buttonSelectedBmp,
                         borderRect,
                         0, 0,
                         borderRect.Width, borderRect.Height,
                         GraphicsUnit.Pixel, ia);
                    if (textButton)
                    {
                        graph.DrawString(ButtonText, font, selectedBrush,
                             borderRect.X + strX, borderRect.Y + strY);
                    }
                }
                else
                {
                    graph.DrawImage(buttonBmp,
                         borderRect,
                         0, 0,
                         borderRect.Width, borderRect.Height,
                         GraphicsUnit.Pixel, ia);
                    if (textButton)
                    {
                        graph.DrawString(ButtonText, font, brush,
                             borderRect.X + strX, borderRect.Y + strY);
                    }
                }
            }
        }

        /// <summary>
        /// Does not paint; it only sends a Redraw event for the button's current position and frame
        /// size to engineCore.processScreenObjectEvent.
        /// </summary>
        override protected void Redraw()
        {
            gameObjectInterface gameObject = this;
            ScreenObjArgs reDrawArgs = new ScreenObjArgs();
            reDrawArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
            reDrawArgs.X = borderRect.X;
            reDrawArgs.Y = borderRect.Y;
            reDrawArgs.Width = buttonBmp.Width;
            reDrawArgs.Height = buttonBmp.Height;
            engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
        }

        public override void handleEvent(ScreenObjArgs ev)
        {
            // The base class handles the event first. At the end, if processed is set and no case
            // below redrew, one Redraw is issued; processed is cleared in every case.
            base.handleEvent(ev);
            gameObjectInterface gameObject = this;
            bool hasBeenReDrawn = false;
            ScreenObjArgs reDrawArgs;
            messageProcessor mp;
            int tempX, tempY;
            switch (ev.screenEvent)
            {
                case (int)screenObject.objectEvent.Message:
                    // Messages that messageProcessor cannot parse (mp.ok false) and unknown types
                    // fall through without a state change.
                    mp = new messageProcessor(ev.message);
                    if (mp.ok)
                    {
                        switch (mp.Type)
                        {
                            case "CLEAR_KEYSELECTED":
                                keyFocused = false;
                                this.Redraw();
                                break;
                            // Taking focus here notifies the engine with ObjectKeySelected and
                            // sends "menu_select:PLAY" to gameControlEvents, the same pair that a
                            // mouse hover sends below.
                            case "SET_KEYSELECTED":
                                keyFocused = true;
                                reDrawArgs = new ScreenObjArgs();
                                reDrawArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
                                engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
                                reDrawArgs = new ScreenObjArgs();
                                reDrawArgs.screenEvent = (int)screenObject.objectEvent.Message;
                                reDrawArgs.message = "menu_select:PLAY";
                                engineCore.gameControlEvents(reDrawArgs);
                                this.Redraw();
                                break;
                            // Moves to the event's X and Y. When visible, the old area is redrawn
                            // first so the stale image is covered, then the new area is redrawn. A
                            // hidden button just moves.
                            case "XY":
                                tempX = borderRect.X;
                                tempY = borderRect.Y;
                                borderRect.X = ev.X;
                                borderRect.Y = ev.Y;
                                if (visible)
                                {
                                    reDrawArgs = new ScreenObjArgs();
                                    reDrawArgs.screenEvent = (int)screenObject.objectEvent.Redraw;
                                    reDrawArgs.X = tempX;
                                    reDrawArgs.Y = tempY;
                                    reDrawArgs.Width = buttonBmp.Width;
                                    reDrawArgs.Height = buttonBmp.Height;
                                    engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
                                    hasBeenReDrawn = true;
                                    this.Redraw();
                                }
                                break;
                            // Replaces the label with the first parameter and recuts the frames
                            // and text offsets. Image-only buttons ignore this message.
                            case "NEW_TEXT":
                                if (textButton)
                                {
                                    ButtonText = mp.getParm(0);
                                    createButton(mp.getParm(0));
                                    if (visible)
                                    {
                                        this.Redraw();
                                        hasBeenReDrawn = true;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case (int)screenObject.objectEvent.MouseDown:
                    // Both push flags are set even when the button is hidden; focus and the redraw
                    // happen only when it is visible.
                    pushed = wasPushed = true;
                    if (visible)
                    {
                        this.Redraw();
                        hasBeenReDrawn = true;
                        keyFocused = true;
                    }
                    break;
                case (int)screenObject.objectEvent.MouseMove:
                    // Three cases: the pointer is inside and not pushed; the pointer is outside
                    // while pushed; anything else. The last case includes being inside while
                    // pushed, and it drops focus.
                    if (borderRect.Contains(ev.X, ev.Y) && !pushed)
                    {
                        // The mouse is still held from a MouseDown and the pointer came back
                        // inside, so the button shows pushed again.
                        if (wasPushed)
                        {
                            pushed = true;
                            this.Redraw();
                            hasBeenReDrawn = true;
                        }
                        else
                        {
                            if (visible)
                            {
                                // A hover takes focus once. While the button is already focused,
                                // further moves inside cause no redraw in this branch.
                                if (!keyFocused)
                                {
                                    keyFocused = true;
                                    this.Redraw();
                                    //Let's clear key selected:
                                    reDrawArgs = new ScreenObjArgs();
                                    reDrawArgs.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
                                    engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
                                    //Let's also clear our menu:
                                    reDrawArgs = new ScreenObjArgs();
                                    reDrawArgs.screenEvent = (int)screenObject.objectEvent.Message;
                                    reDrawArgs.message = "menu_select:PLAY";
                                    engineCore.gameControlEvents(reDrawArgs);
                                    hasBeenReDrawn = true;
                                }
                            }
                        }
                    }
                    else if (!borderRect.Contains(ev.X, ev.Y) && pushed)
                    {
                        // Leaving while the mouse is held restores the unpushed look but keeps
                        // wasPushed, so coming back re-pushes.
                        pushed = false;
                        this.Redraw();
                        hasBeenReDrawn = true;
                    }
                    else
                    {
                        keyFocused = false;
                        this.Redraw();
                        hasBeenReDrawn = true;
                    }
                    break;
                case (int)screenObject.objectEvent.MouseUp:
                    // Release clears both flags. The push is reported only if the release point is
                    // inside, so dragging off before releasing cancels it. The report does not
                    // depend on an earlier MouseDown on this button.
                    pushed = wasPushed = false;
                    this.Redraw();
                    hasBeenReDrawn = true;
                    if (borderRect.Contains(ev.X, ev.Y))
                    {
                        reDrawArgs = new ScreenObjArgs();
                        reDrawArgs.screenEvent = (int)screenObject.objectEvent.Message;
                        reDrawArgs.message = "GAMECONTROL:BUTTON_PUSHED:" + id;
                        engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
                    }
                    break;
                case (int)screenObject.objectEvent.KeyDown:
                    // Keys act only while the button holds focus.
                    if (keyFocused)
                    {
                        // "fire" shows the pushed frame now, and pushTimer_Tick reports the push
                        // 200 ms later. Any other key string is passed on as a KEY_PUSHED message
                        // with the id and key appended.
                        if (ev.message == "fire")
                        {
                            pushed = true;
                            this.Redraw();
                            pushTimer.Enabled = true;
                        }
                        else
                        {
                            reDrawArgs = new ScreenObjArgs();
                            reDrawArgs.screenEvent = (int)screenObject.objectEvent.Message;
                            reDrawArgs.message = "GAMECONTROL:KEY_PUSHED:" + id + ":" + ev.message;
                            engineCore.processScreenObjectEvent(ref gameObject, reDrawArgs);
                        }
                    }
                    break;
            }
            if (!hasBeenReDrawn && processed)
            {
                this.Redraw();
            }
            processed = false;
        }

        /// <summary>
        /// Hit test against the placed rectangle; Rectangle.Contains excludes the right and bottom
        /// edges. Before an XY message, the rectangle lies at -1000,-1000.
        /// </summary>
        public override bool isPointInside(int x, int y)
        {
            return borderRect.Contains(x, y);
        }
    }
}
