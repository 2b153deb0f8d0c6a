/*
 * Hosts the game in a Windows Forms window: mouse and key input goes straight to the engine core,
 * and the screen is drawn by asking the engine to paint queued rectangles. Engine system events
 * add rectangles, turn drawing off and on, request exit, or start a fast render mode in which a 50
 * ms timer repaints the whole client area. InitGame creates the rectangle queue and attaches every
 * handler, so nothing is drawn or forwarded before it runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace CybeNex
{
    public class GameForm : Form 
    {
        EngineCore engineCore;
        GameControl gameControl;

        /// <summary>
        /// The whole client area as it was when InitGame ran; fast render mode redraws this
        /// rectangle.
        /// </summary>
        Rectangle customSize;
        /// <summary>
        /// False between StopDrawing and StartDrawing; rectangles are still queued meanwhile and
        /// are drawn together on StartDrawing.
        /// </summary>
        bool allowDrawing;
        /// <summary>
        /// Pending Rectangle values, drawn one by one and then emptied by DrawScreen.
        /// </summary>
        ArrayList redrawRects;

        Timer renderTimer;
        bool fastRenderMode;
        /// <summary>
        /// Set by the first exit request. Under Mono, Application.Exit raises the closing events
        /// again, and a closing handler that asks to exit must not start it over.
        /// </summary>
        protected bool exiting;

        /// <summary>
        /// Handlers are attached before gameControl.InitBase runs, so any EngineSystemEvent raised
        /// during it is already handled.
        /// </summary>
        public void InitGame(ref EngineCore ec, ref GameControl gc, ref LoadingForm pb)
        {
            redrawRects = new ArrayList();
            allowDrawing = true;
            engineCore = ec;
            gameControl = gc;

            // Captured once; a later change of ClientSize does not update it.
            customSize = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);

            fastRenderMode = false;
            renderTimer = new Timer();
            renderTimer.Interval = 50;
            renderTimer.Tick += new EventHandler(this.renderTimer_Tick);

            ec.EngineSystemEvent += new EngineSystemHandler(this.ec_EngineSystemEvent);
            this.Paint += new PaintEventHandler(this.GameForm_Paint);
            this.MouseDown += new MouseEventHandler(this.GameForm_MouseDown);
            this.MouseMove += new MouseEventHandler(this.GameForm_MouseMove);
            this.MouseUp += new MouseEventHandler(this.GameForm_MouseUp);
            this.KeyDown += new KeyEventHandler(this.GameForm_KeyDown);

            gameControl.InitBase(ref pb);
        }
        /// <summary>
        /// Runs only in fast render mode, where addRect4Draw keeps the queue at the single
        /// full-area rectangle.
        /// </summary>
        private void renderTimer_Tick(object sender, EventArgs e)
        {
            Graphics g = this.CreateGraphics();
            this.DrawScreen(ref g);
            g.Dispose();
        }
        private void ec_EngineSystemEvent(object sender, ScreenObjArgs e)
        {
            switch (e.screenEvent)
            {
                case screenObject.objectEvent.Redraw: // Rectangle added for redraw
                    // A "postpone" message only queues its rectangle, so several rectangles can be
                    // drawn in one later pass.
                    if (allowDrawing && (!fastRenderMode))
                    {
                        if (e.message != "postpone")
                        {
                            this.addRect4Draw(e.X, e.Y, e.Width, e.Height);
                            Graphics g = this.CreateGraphics();
                            this.DrawScreen(ref g);
                            g.Dispose();
                        }
                        else
                        {
                            this.addRect4Draw(e.X, e.Y, e.Width, e.Height);
                        }
                    }
                    else
                    {
                        this.addRect4Draw(e.X, e.Y, e.Width, e.Height);
                    }
                    break;
                case screenObject.objectEvent.ExitRequest:
                    if (!exiting)
                    {
                        exiting = true;
                        Application.Exit();
                    }
                    break;
                case screenObject.objectEvent.StopDrawing:
                    allowDrawing = false;
                    break;
                case screenObject.objectEvent.StartDrawing:
                    allowDrawing = true;
                    // Draws everything queued while drawing was off.
                    Graphics h = this.CreateGraphics();
                    this.DrawScreen(ref h);
                    h.Dispose();
                    break;
                case screenObject.objectEvent.FastRender:

                    switch (e.message)
                    {
                        case "start":
                            fastRenderMode = true;
                            // redrawing timer init
                            renderTimer.Enabled = true;
                            
                            // clear rest redraw rect
                            redrawRects.Clear();
                            redrawRects.Add(customSize);
                            break;
                        case "stop":
                            renderTimer.Enabled = false;
                            fastRenderMode = false;
                            break;
                    }
                    break;
            }
        }
        private void DrawScreen(ref Graphics g)
        {
            // Each rectangle is drawn once, because the queue is emptied right after the loop.
            foreach (Rectangle r in redrawRects)
            {
                engineCore.drawScreen(ref g, r);
            }
            redrawRects.Clear();
        }

        private void addRect4Draw(int x, int y, int width, int height)
        {
            // In fast render mode the queue shrinks to the one full-area rectangle, so many small
            // requests cost a single draw.
            if (fastRenderMode)
            {
                // Large redraw rect
                redrawRects.Clear();
                redrawRects.Add(customSize);
                return;
            }

            Rectangle newRect = new Rectangle(x, y, width, height);

            int contains = 0;
             
            if (contains == 0)
            {
                redrawRects.Add(newRect);
            }
        }

        private void GameForm_KeyDown(object sender, KeyEventArgs e)
        {
            engineCore.processKeyDownEvent(e);
        }

        private void GameForm_MouseUp(object sender, MouseEventArgs e)
        {
            engineCore.processMouseUpEvent(e);
        }

        private void GameForm_MouseMove(object sender, MouseEventArgs e)
        {
            engineCore.processMouseMoveEvent(e);
        }

        private void GameForm_MouseDown(object sender, MouseEventArgs e)
        {
            engineCore.processMouseDownEvent(e);
        }
        private void GameForm_Paint(object sender, PaintEventArgs e)
        {
            if (allowDrawing)
            {
                this.addRect4Draw(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
                // The paint event's Graphics belongs to the event and is not disposed here, unlike
                // the CreateGraphics objects used elsewhere.
                Graphics g = e.Graphics;
                this.DrawScreen(ref g);
            }
            else
            {
                this.addRect4Draw(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
            }
        }

        /// <summary>
        /// Left empty, so the default background fill is skipped and only the engine's drawing
        /// paints the client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
