/*
 * Shows a betting dialog with a background, the player's money limit, a stake shown between up and
 * down arrow buttons, and start and cancel buttons, all placed from resourceCollector entries
 * relative to the background. handleEvent turns mouse presses, releases and keys into pushed flags
 * and an OK/cancel focus flag. A release inside the pressed button, or an up, down or fire key,
 * starts a one-shot 100 ms timer. Its tick runs the pushed actions, clears every flag and redraws,
 * so the pushed image shows briefly first. Up and down change the stake within the limit; OK and
 * cancel send button messages to the engine core.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CybeNex;

namespace DaldeLix
{
    public class GambleOn : screenObject
    {
                  
        #region Screen fields and parameters
        /// <summary>
        /// Screen rectangle. 
        /// </summary>
        private Rectangle borderRect;
        /// <summary>
        /// OK button rectangle. 
        /// </summary>
        private Rectangle okRect;
        /// <summary>
        /// Cancel button rectangle. 
        /// </summary>
        private Rectangle cancelRect;
        /// <summary>
        /// Up button rectangle. 
        /// </summary>
        private Rectangle upRect;
        /// <summary>
        /// Down button rectangle. 
        /// </summary>
        private Rectangle downRect;
        /// <summary>
        /// OK button rectangle. 
        /// </summary>
        private Rectangle selOkRect;
        /// <summary>
        /// Cancel button rectangle. 
        /// </summary>
        private Rectangle selCancelRect;
        /// <summary>
        /// OK button state (pushed/unpushed). 
        /// </summary>
        private bool okPushed;        
        /// <summary>
        /// Cancel button state (pushed/unpushed). 
        /// </summary>
        private bool cancelPushed;
        /// <summary>
        /// Up button state (pushed/unpushed). 
        /// </summary>
        private bool upPushed;        
        /// <summary>
        /// Down button state (pushed/unpushed). 
        /// </summary>
        private bool downPushed;
        /// <summary>
        /// Background image. 
        /// </summary>
        private Bitmap back;
        /// <summary>
        /// OK button image. 
        /// </summary>
        private Bitmap okButton;
        /// <summary>
        /// OK button pushed image. 
        /// </summary>
        private Bitmap okPushedButton;
        /// <summary>
        /// OK button selected image. 
        /// </summary>
        private Bitmap okSelectedButton;
        /// <summary>
        /// Cancel button image. 
        /// </summary>
        private Bitmap cancelButton;
        /// <summary>
        /// Cancel pushed button image. 
        /// </summary>
        private Bitmap cancelPushedButton;
        /// <summary>
        /// Cancel selected button image. 
        /// </summary>
        private Bitmap cancelSelectedButton;
        /// <summary>
        /// Up button image. 
        /// </summary>
        private Bitmap upButton;
        /// <summary>
        /// Up button pushed image. 
        /// </summary>
        private Bitmap upPushedButton;
        /// <summary>
        /// Down button image. 
        /// </summary>
        private Bitmap downButton;
        /// <summary>
        /// Down button pushed image. 
        /// </summary>
        private Bitmap downPushedButton;
        /// <summary>
        /// Button pushed timer. 
        /// </summary>
        private Timer buttonPushedTimer;
        /// <summary>
        /// Font for stake. 
        /// </summary>
        private Font stakeFont;
        /// <summary>
        /// Font size for stake. 
        /// </summary>
        private int stakeFontSize;
        /// <summary>
        /// Font color for stake. 
        /// </summary>
        private SolidBrush stakeFontColor;

        /// <summary>
        /// Current stake. 
        /// </summary>
        private int currentStake;
        
        /// <summary>
        /// Current stake draw string. 
        /// </summary>
        private string strStake;
        /// <summary>
        /// Money limit. 
        /// </summary>
        private int MoneyLimit;
        /// <summary>
        /// Amount to increment stake. 
        /// </summary>
        private int stakeStep;
        /// <summary>
        /// Which button is at focus now 
        /// </summary>
        bool OkSelected;
        /// <summary>
        /// Pen for focus rectangle 
        /// </summary>
        Pen rectPen;

        /// <summary>
        /// Start/cancel strings. 
        /// </summary>
        string startStr;
        /// <summary>
        /// Start/cancel strings. 
        /// </summary>
        string cancelStr;

        /// <summary>
        /// Font for button. 
        /// </summary>
        Font buttonFont;
        /// <summary>
        /// Brush for button. 
        /// </summary>
        SolidBrush buttonBrush;
        /// <summary>
        /// Brush for selected button. 
        /// </summary>
        SolidBrush buttonSelectedBrush;



        /// <summary>
        /// Comment text.
        /// </summary> 
        private string capitalText;
        /// <summary>
        /// Font comment.
        /// </summary> 
        private Font capitalFont;
        /// <summary>
        /// Font brush comment.
        /// </summary> 
        private SolidBrush capitalBrush;
        /// <summary>
        /// Comment font size.
        /// </summary> 
        private int capitalSize;
        /// <summary>
        /// Comment text rectangle.
        /// </summary> 
        private Rectangle capitalRect;
        /// <summary>
        /// Money text.
        /// </summary> 
        private string moneyText;
        /// <summary>
        /// Font money.
        /// </summary> 
        private Font moneyFont;
        /// <summary>
        /// Font brush money.
        /// </summary> 
        private SolidBrush moneyBrush;
        /// <summary>
        /// Money font size.
        /// </summary> 
        private int moneySize;
        /// <summary>
        /// Money text rectangle.
        /// </summary> 
        private Rectangle moneyRect;


        #endregion

        /// <summary>
        /// Floating string size.
        /// </summary> 
        private SizeF sf;
        /// <summary>
        /// Floating upper corner x-coordinate.
        /// </summary> 
        private float x;
        /// <summary>
        /// Floating upper corner y-coordinate.
        /// </summary> 
        private float y;
        

        /// <summary>
        /// Returns true unconditionally, as does HasEvents below, so this dialog both paints itself
        /// and receives events.
        /// </summary>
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

        /// <summary>
        /// Default constructor. Initialize all screen fields.
        /// </summary>
        /// <param name="id">Game object id.</param>
        /// <param name="gid">Group id.</param>
        /// <param name="ec">Reference on engine core.</param>
        public GambleOn(string id, string gid, ref EngineCore ec) :
            base(id, gid, ref ec)
        {
            //Screen level 
            level = 8;
            //Init background image
            back = resourceCollector.getImage("gamble_on");
            //Init screen rectangle
            borderRect = new Rectangle(resourceCollector.getX("gamble_on"),
                resourceCollector.getY("gamble_on"), back.Width, back.Height);

            //OK button
            //Get OK button image
            Bitmap buttonWhole = resourceCollector.getImage("gamble_on_ok_button");
            //Init default OK button image
            okButton = new Bitmap(buttonWhole.Width / 3, buttonWhole.Height);
            // The OK sheet holds three equal frames side by side; each frame bitmap is one third
            // of the sheet wide, and drawing the whole sheet at a negative x offset crops it to
            // one frame, so the default image takes the first third.
            Graphics g = Graphics.FromImage(okButton);
            g.DrawImage(buttonWhole, 0, 0);
            //Init pushed OK button image
            okPushedButton = new Bitmap(buttonWhole.Width / 3, buttonWhole.Height);
            g = Graphics.FromImage(okPushedButton);
            // Shifting by two thirds of the sheet width puts the third frame (pushed) at the
            // origin; e.g. a 300 px sheet is drawn at x = -200.
            g.DrawImage(buttonWhole, -2 * buttonWhole.Width / 3, 0);
            //Init selected OK button image
            okSelectedButton = new Bitmap(buttonWhole.Width / 3, buttonWhole.Height);
            g = Graphics.FromImage(okSelectedButton);
            // The middle frame, at offset minus one third, is the focused (selected) look.
            g.DrawImage(buttonWhole, -1 * buttonWhole.Width / 3, 0);

            //Init start button rectangle 
            okRect = new Rectangle(
                resourceCollector.getX("gamble_on_ok_button") + borderRect.X,
                resourceCollector.getY("gamble_on_ok_button") + borderRect.Y,
                buttonWhole.Width / 3, buttonWhole.Height);

            selOkRect = new Rectangle(okRect.X + 2, okRect.Y + 2,
                okRect.Width - 6, okRect.Height - 6);


            //Cancel button
            //Get Cancel button image
            buttonWhole = resourceCollector.getImage("gamble_on_cancel_button");
            //Init default Cancel button image
            cancelButton = new Bitmap(buttonWhole.Width / 3, buttonWhole.Height);
            // The cancel sheet uses the same three-frame order: default, then selected, then
            // pushed.
            g = Graphics.FromImage(cancelButton);
            g.DrawImage(buttonWhole, 0, 0);
            //Init selected Cancel button image
            cancelSelectedButton = new Bitmap(buttonWhole.Width / 3, buttonWhole.Height);
            g = Graphics.FromImage(cancelSelectedButton);
            g.DrawImage(buttonWhole, -1 * buttonWhole.Width / 3, 0);
            //Init pushed Cancel button image
            cancelPushedButton = new Bitmap(buttonWhole.Width / 2, buttonWhole.Height);
            g = Graphics.FromImage(cancelPushedButton);
            g.DrawImage(buttonWhole, -2 * buttonWhole.Width / 3, 0);

            //Init cancel button rectangle 
            cancelRect = new Rectangle(
                resourceCollector.getX("gamble_on_cancel_button") + borderRect.X,
                resourceCollector.getY("gamble_on_cancel_button") + borderRect.Y,
                buttonWhole.Width / 3, buttonWhole.Height);
            selCancelRect = new Rectangle(cancelRect.X + 2, cancelRect.Y + 2,
                cancelRect.Width - 6, cancelRect.Height - 6);
            //Up/down buttons
            //Get up/down button image
            buttonWhole = resourceCollector.getImage("gamble_on_updown_button");
            //Init default up button image
            upButton = new Bitmap(buttonWhole.Width / 4, buttonWhole.Height);
            // The up/down sheet has four equal frames: up, up pushed, down, down pushed, so each
            // bitmap is a quarter of the sheet wide and frame n is drawn at x = -n * width / 4.
            g = Graphics.FromImage(upButton);
            g.DrawImage(buttonWhole, 0, 0);
            //Init pushed up button image
            upPushedButton = new Bitmap(buttonWhole.Width / 4, buttonWhole.Height);
            g = Graphics.FromImage(upPushedButton);
            g.DrawImage(buttonWhole, -1 * buttonWhole.Width / 4, 0);
            //Init up button rectangle 
            upRect = new Rectangle(
                resourceCollector.getX("gamble_on_updown_button") + borderRect.X,
                resourceCollector.getY("gamble_on_updown_button") + borderRect.Y,
                buttonWhole.Width / 4, buttonWhole.Height);

            //Init default down button image
            downButton = new Bitmap(buttonWhole.Width / 4, buttonWhole.Height);
            // Down frames are the third and fourth quarters. The down rectangle shares the up
            // button's X but sits at the bottom of the resource area: Y = area Y + area height -
            // frame height, e.g. 40 + 100 - 20 = 120, leaving a gap under the up button where the
            // stake text is centred.
            g = Graphics.FromImage(downButton);
            g.DrawImage(buttonWhole, -2 * buttonWhole.Width / 4, 0);
            //Init pushed down button image
            downPushedButton = new Bitmap(buttonWhole.Width / 4, buttonWhole.Height);
            g = Graphics.FromImage(downPushedButton);
            g.DrawImage(buttonWhole, -3 * buttonWhole.Width / 4, 0);
            //Init down button rectangle 
            downRect = new Rectangle(
                resourceCollector.getX("gamble_on_updown_button") + borderRect.X,
                resourceCollector.getY("gamble_on_updown_button") + borderRect.Y +
                resourceCollector.getSize("gamble_on_updown_button").Height - buttonWhole.Height,
                buttonWhole.Width / 4, buttonWhole.Height);

            //Stake font
            stakeFont = new Font(resourceCollector.getFont("gamble_on_updown_button"),
                resourceCollector.getFontSize("gamble_on_updown_button"), FontStyle.Bold);
            stakeFontSize = resourceCollector.getFontSize("gamble_on_updown_button");
            stakeFontColor = new SolidBrush(resourceCollector.getColor("gamble_on_updown_button"));

            //Init fields for "Капитал" words 
            capitalBrush = new SolidBrush(resourceCollector.getColor("gamble_on_comment"));
            capitalSize = resourceCollector.getFontSize("gamble_on_comment");
            capitalFont = new Font(resourceCollector.getFont("gamble_on_comment"), capitalSize, FontStyle.Bold);
            // Heading text is looked up through MultiLang, so it follows the current language; it
            // is drawn centred in capitalRect.
            capitalText = MultiLang.Item("gambling_money_comment");
            capitalRect = new Rectangle(
                resourceCollector.getX("gamble_on_comment") + borderRect.X,
                resourceCollector.getY("gamble_on_comment") + borderRect.Y,
                resourceCollector.getSize("gamble_on_comment").Width,
                resourceCollector.getSize("gamble_on_comment").Height);


            //Init fields for money text 
            moneyBrush = new SolidBrush(resourceCollector.getColor("gamble_on_money"));
            moneySize = resourceCollector.getFontSize("gamble_on_money");
            moneyFont = new Font(resourceCollector.getFont("gamble_on_money"), moneySize, FontStyle.Bold);
            moneyRect = new Rectangle(
                resourceCollector.getX("gamble_on_money") + borderRect.X,
                resourceCollector.getY("gamble_on_money") + borderRect.Y,
                resourceCollector.getSize("gamble_on_money").Width,
                resourceCollector.getSize("gamble_on_money").Height);

            // Localised labels painted over the OK and cancel button images on every draw.
            startStr = MultiLang.Item("gamble_start");
            cancelStr = MultiLang.Item("cancel");


            buttonFont = new Font(resourceCollector.getFont("gamble_on_ok_button"),
                resourceCollector.getFontSize("gamble_on_ok_button"), FontStyle.Bold);
            buttonBrush = new SolidBrush(resourceCollector.getColor("gamble_on_ok_button"));
            // The selected brush colours the label of whichever of OK or cancel currently has
            // focus.
            buttonSelectedBrush = new SolidBrush(resourceCollector.getColorSelected("gamble_on_ok_button"));

            //Init all states for buttons
            okPushed = cancelPushed = upPushed = downPushed = false;

            // The stake starts at 10 with a step of 10, while MoneyLimit stays 0 until Limit is
            // set.
            stakeStep = 10;
            currentStake = 10;
            strStake = currentStake.ToString() + " $";

            //Init button pushed timer
            buttonPushedTimer = new Timer();
            // One-shot delay between a release or key and the action; the tick handler disables
            // the timer again, so each enable yields one tick.
            buttonPushedTimer.Interval = 100;
            buttonPushedTimer.Tick += new EventHandler(buttonPushedTimer_Tick);

            // Focus starts on the OK (start) button; left/right keys and mouse presses on OK or
            // cancel move it.
            OkSelected = true;
            rectPen =new Pen(resourceCollector.getColor("gamble_on_ok_button"));
            rectPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        } //end of constructor


        /// <summary>
        /// Money limit.
        /// </summary>
        public int Limit
        {
            // Setting the limit leaves the current stake as it is; the limit applies at the next
            // Stake assignment or up press, and the money text shows it at the next repaint.
            get { return MoneyLimit; }
            set { MoneyLimit = value; }
        }

        /// <summary>
        /// Current stake (not above the money limit).
        /// </summary>
        public int Stake
        {
            get { return currentStake; }
            set 
            {
                // Values above the limit are clamped to it, e.g. limit 500 and value 800 give 500;
                // values at or below the limit are stored unchanged. Both branches refresh
                // strStake so the drawn text matches.
                if (value > MoneyLimit)
                {
                    currentStake = MoneyLimit;
                    strStake = currentStake.ToString() + " $";
                }
                else
                {
                    currentStake = value;
                    strStake = currentStake.ToString() + " $";
                }
            }
        }

        
        /// <summary>
        /// Button pushed timer.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event args.</param>
        private void buttonPushedTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the timer fires only once per press; the next press or key enables
            // it again.
            buttonPushedTimer.Enabled = false;
            if (okPushed)
            {
                // OK and cancel only send their button message here; what follows is decided by
                // the engine core.
                OkPushedProcess();
            }
            if (cancelPushed)
            {
                CancelPushedProcess();
            }
            if (upPushed)
            {
                // Up and down first send a "switch_item:PLAY" message to the game control events,
                // then change the stake.
                ScreenObjArgs arg = new ScreenObjArgs();
                arg.screenEvent = (int)screenObject.objectEvent.Message;
                arg.message = "switch_item:PLAY";
                engineCore.gameControlEvents(arg);
               
                UpPushedProcess();
            }
            if (downPushed)
            {
                ScreenObjArgs arg = new ScreenObjArgs();
                arg.screenEvent = (int)screenObject.objectEvent.Message;
                arg.message = "switch_item:PLAY";
                engineCore.gameControlEvents(arg);

                DownPushedProcess();
            }
            // Clearing all four flags after acting makes the redraw show every button unpushed
            // again, ending the pressed look started by handleEvent.
            okPushed = cancelPushed = upPushed = downPushed = false;
            
            this.Redraw();

        } //end of buttonPushedTimer_Tick()

        /// <summary>
        /// Down button pushed.
        /// </summary>
        private void DownPushedProcess()
        {
            // Uses whatever step the last up press chose (10 at start) and refuses any step that
            // would bring the stake to zero or below, e.g. stake 10, step 10 gives 0, so the stake
            // stays 10.
            if (currentStake - stakeStep <= 0)
            {
                return;
            }
            currentStake -= stakeStep;
            strStake = currentStake.ToString() + " $";

            this.Redraw();
            return;
        }

        /// <summary>
        /// Up button pushed.
        /// </summary>
        private void UpPushedProcess()
        {            
            // The step grows with the stake: up to 1000 it is 10, up to 10000 it is 100, up to
            // 100000 it is 1000, above that 10000. E.g. 1000 steps to 1010, and the next press
            // from 1010 uses 100 and gives 1110.
            if (currentStake <= 1000)
            {
                stakeStep = 10;
            }
            else
            {
                if (currentStake > 1000 && currentStake <= 10000)
                {
                    stakeStep = 100;
                }
                else
                {
                    if (currentStake > 10000 && currentStake <= 100000)
                    {
                        stakeStep = 1000;
                    }
                    else
                    {
                        stakeStep = 10000;
                    }
                }
            }

            // A step that would pass the limit is refused whole, with no partial raise: limit
            // 1005, stake 1000, step 10 gives 1010 > 1005, so the stake stays 1000. stakeStep has
            // already been updated, though, and the next down press uses it.
            if (currentStake + stakeStep > MoneyLimit)
            {
                return;
            }
            currentStake += stakeStep;

            strStake = currentStake.ToString() + " $";

            this.Redraw();
            return;

        } //end of UpPushedProcess() 

        /// <summary>
        /// Cancel button pushed.
        /// </summary>
        private void CancelPushedProcess()
        {
            gameObjectInterface goi = this;
            ScreenObjArgs ev = new ScreenObjArgs();
            ev.screenEvent = (int)screenObject.objectEvent.Message;
            // The event message joins the object id with a suffix, e.g. id "bet" gives
            // "GAMECONTROL:BUTTON_PUSHED:bet_cancel", and is passed to the engine core with this
            // object as sender.
            ev.message = "GAMECONTROL:BUTTON_PUSHED:" + id + "_cancel";
            engineCore.processScreenObjectEvent(ref goi, ev);
        } //end of CancelPushedProcess()

        /// <summary>
        /// OK button pushed.
        /// </summary>
        private void OkPushedProcess()
        {
            gameObjectInterface goi = this;
            ScreenObjArgs ev = new ScreenObjArgs();
            ev.screenEvent = (int)screenObject.objectEvent.Message;
            // Same message pattern as cancel, but with the "_ok" suffix.
            ev.message = "GAMECONTROL:BUTTON_PUSHED:" + id + "_ok";
            engineCore.processScreenObjectEvent(ref goi, ev);
        } //end of okPushedProcess()                                 

        /// <summary>
        /// Screen drawing procedure.
        /// </summary>
        /// <param name="graph">Graphic device.</param>
        /// <param name="redrawRect">Drawable rectangle.</param>
        public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
        {
            if (redrawRect.IntersectsWith(redrawRect))
            {
                //border                               
                graph.DrawImage(back,
                    borderRect,
                    0, 0, borderRect.Width, borderRect.Height,
                    GraphicsUnit.Pixel, ia);

                //capital comment
                sf = graph.MeasureString(capitalText, capitalFont);
                // Text is centred in its rectangle and moved 1 px up-left: rect X 100, width 200,
                // text 80 wide gives x = 100 + 60 - 1 = 159.
                x = capitalRect.X + (capitalRect.Width - sf.Width) / 2 - 1;
                y = capitalRect.Y + (capitalRect.Height - sf.Height) / 2 - 1;
                graph.DrawString(capitalText, capitalFont, capitalBrush, x, y);

                //money limit
                moneyText = MoneyLimit.ToString() + " $";
                // The money text is rebuilt from MoneyLimit on every draw, so a new Limit shows at
                // the next repaint without any other update.
                sf = graph.MeasureString(moneyText , moneyFont);
                x = moneyRect.X + (moneyRect.Width - sf.Width) / 2 - 1;
                y = moneyRect.Y + (moneyRect.Height - sf.Height) / 2 - 1;
                graph.DrawString(moneyText , moneyFont, moneyBrush, x, y);

                //buttons
                if (!okPushed)
                {
                    // A pushed OK button always shows the pushed frame. Otherwise it shows the
                    // selected frame and brush when it has focus, and the default frame and brush
                    // when it does not.
                    if (OkSelected == true)
                    {
                        graph.DrawImage(okSelectedButton, okRect, 0, 0, okRect.Width, okRect.Height, GraphicsUnit.Pixel, ia);
                        sf = graph.MeasureString(startStr, buttonFont);
                        x = okRect.X + (okRect.Width - sf.Width) / 2;
                        y = okRect.Y + (okRect.Height - sf.Height) / 2;
                        graph.DrawString(startStr, buttonFont, buttonSelectedBrush, x, y);
                    }
                    else
                    {
                        graph.DrawImage(okButton, okRect, 0, 0, okRect.Width, okRect.Height, GraphicsUnit.Pixel, ia);
                        sf = graph.MeasureString(startStr, buttonFont);
                        x = okRect.X + (okRect.Width - sf.Width) / 2;
                        y = okRect.Y + (okRect.Height - sf.Height) / 2;
                        graph.DrawString(startStr, buttonFont, buttonBrush, x, y);

                    }
                }
                else
                {
                    graph.DrawImage(okPushedButton, okRect, 0, 0, okRect.Width, okRect.Height, GraphicsUnit.Pixel, ia);
                    sf = graph.MeasureString(startStr, buttonFont);
                    // On the pushed frame the label moves 2 px right and down from centre, so the
                    // text sinks with the button image.
                    x = okRect.X + (okRect.Width - sf.Width) / 2 + 2;
                    y = okRect.Y + (okRect.Height - sf.Height) / 2 + 2;
                    graph.DrawString(startStr, buttonFont, buttonBrush, x, y);
                }
                //cancel button
                if (!cancelPushed)
                {
                    // Cancel is drawn selected exactly when OK is not, so one of the two buttons
                    // always looks focused.
                    if (OkSelected == true)
                    {
                        graph.DrawImage(cancelButton, cancelRect, 0, 0, cancelRect.Width, cancelRect.Height, GraphicsUnit.Pixel, ia);
                        sf = graph.MeasureString(cancelStr, buttonFont);
                        x = cancelRect.X + (cancelRect.Width - sf.Width) / 2 - 1;
                        y = cancelRect.Y + (cancelRect.Height - sf.Height) / 2 - 1;
                        graph.DrawString(cancelStr, buttonFont, buttonBrush, x, y);
                    }
                    else
                    {
                        graph.DrawImage(cancelSelectedButton, cancelRect, 0, 0, cancelRect.Width, cancelRect.Height, GraphicsUnit.Pixel, ia);
                        sf = graph.MeasureString(cancelStr, buttonFont);
                        x = cancelRect.X + (cancelRect.Width - sf.Width) / 2 - 1;
                        y = cancelRect.Y + (cancelRect.Height - sf.Height) / 2 - 1;
                        graph.DrawString(cancelStr, buttonFont, buttonSelectedBrush, x, y);
                    }
                }
                else
                {
                    graph.DrawImage(cancelPushedButton, cancelRect, 0, 0, cancelRect.Width, cancelRect.Height, GraphicsUnit.Pixel, ia);
                    sf = graph.MeasureString(cancelStr , buttonFont);
                    // The pushed cancel label sits 1 px right and down of centre, against 1 px
                    // up-left when not pushed, a 2 px shift in total.
                    x = cancelRect.X + (cancelRect.Width - sf.Width) / 2 + 1;
                    y = cancelRect.Y + (cancelRect.Height - sf.Height) / 2 + 1;
                    graph.DrawString(cancelStr, buttonFont, buttonBrush, x, y);
                }

                //up/down buttons             
                if (!upPushed)
                {
                    // The arrow buttons have no focus look, only normal and pushed frames.
                    graph.DrawImage(upButton, upRect, 0, 0, upRect.Width, upRect.Height, GraphicsUnit.Pixel, ia);
                }
                else
                {
                    graph.DrawImage(upPushedButton, upRect, 0, 0, upRect.Width, upRect.Height, GraphicsUnit.Pixel, ia);
                }

                //down
                if (!downPushed)
                {
                    graph.DrawImage(downButton, downRect, 0, 0, downRect.Width, downRect.Height, GraphicsUnit.Pixel, ia);
                }
                else
                {
                    graph.DrawImage(downPushedButton, downRect, 0, 0, downRect.Width, downRect.Height, GraphicsUnit.Pixel, ia);
                }

                //stake
                sf = graph.MeasureString(strStake, stakeFont);
                // The stake is centred horizontally on the up button and vertically in the gap
                // between the up button's bottom and the down button's top: up Y 50, height 20,
                // down Y 110, text 16 high gives 70 + (40 - 16) / 2 = 82.
                graph.DrawString(strStake, stakeFont, stakeFontColor, 
                    upRect.X +(upRect.Width - sf.Width) / 2,
                    upRect.Y + upRect.Height + (downRect.Y - (upRect.Y + upRect.Height)  - sf.Height) / 2);
                
            }
        }//end of drawScreenObject()

        
        
        /// <summary>
        /// Event handler for screen object.
        /// </summary>
        /// <param name="ev">Event args.</param>
        public override void handleEvent(ScreenObjArgs ev)
        {
            gameObjectInterface goi = this;

            // Visibility is read before and after the base handler, so a show or hide done by this
            // very event is detected.
            bool visibleChange = visible;
            base.handleEvent(ev);
            visibleChange = visible != visibleChange;
            if (visibleChange)
            {
                if (visible)
                {
                    // On becoming visible the dialog takes key focus and reports ObjectKeySelected
                    // to the engine core; the flag check avoids sending the report again while
                    // focus is already held.
                    if (!keyFocused)
                    {
                        keyFocused = true;
                        ScreenObjArgs arg = new ScreenObjArgs();
                        arg.screenEvent = (int)screenObject.objectEvent.ObjectKeySelected;
                        engineCore.processScreenObjectEvent(ref goi, arg);
                    }
                }
                else
                {
                    // Hiding drops key focus, so the KeyDown branch below ignores keys until the
                    // dialog is shown again.
                    if (keyFocused)
                    {
                        keyFocused = false;
                    } 
                }
            }

            switch (ev.screenEvent)
            {
                case (int)(screenObject.objectEvent.MouseDown):
                    {
                        // A press marks every button whose rectangle holds the point. Pressing OK
                        // or cancel also moves focus to it, so the selected look follows the
                        // mouse.
                        if (upRect.Contains(ev.X, ev.Y))
                        {
                            upPushed = true;
                        }
                        if (downRect.Contains(ev.X, ev.Y))
                        {
                            downPushed = true;
                        }
                        if (okRect.Contains(ev.X, ev.Y))
                        {
                            okPushed = true;
                            OkSelected = true;
                        }
                        if (cancelRect.Contains(ev.X, ev.Y))
                        {
                            cancelPushed = true;
                            OkSelected = false;
                        }
                        // A press outside all four buttons changes nothing and skips the redraw.
                        if (!(okPushed || cancelPushed || downPushed || upPushed))
                        {
                            return;
                        }
                        Redraw();
                        return;
                    }

                case (int)(screenObject.objectEvent.MouseUp):
                    {
                        // A release only matters after a press on a button; otherwise it is
                        // ignored.
                        if (!(okPushed|| cancelPushed || upPushed || downPushed))
                        {
                            return;
                        }
                        if (upPushed)
                        {
                            if (upRect.Contains(ev.X, ev.Y))
                            {
                                // Releasing inside the pressed button starts the timer, and the
                                // action runs on its tick. Releasing outside clears that flag,
                                // which cancels the press with no action.
                                buttonPushedTimer.Enabled = true;
                            }
                            else
                            {
                                upPushed = false;
                            }
                        }
                        if (downPushed)
                        {
                            if (downRect.Contains(ev.X, ev.Y))
                            {
                                buttonPushedTimer.Enabled = true;
                            }
                            else
                            {
                                downPushed = false;
                            }
                        }
                        if (okPushed)
                        {
                            if (okRect.Contains(ev.X, ev.Y))
                            {
                                buttonPushedTimer.Enabled = true;
                            }
                            else
                            {
                                okPushed = false;
                            }
                        }
                        if (cancelPushed)
                        {
                            if (cancelRect.Contains(ev.X, ev.Y))
                            {
                                buttonPushedTimer.Enabled = true;
                            }
                            else
                            {
                                cancelPushed = false;
                            }
                        }
                        Redraw();
                        return;
                    }
                
                case (int)(screenObject.objectEvent.KeyDown):
                    {
                        if (keyFocused)
                        {
                            // Keys act only while the dialog holds key focus. Left and right both
                            // toggle focus between OK and cancel and send a "menu_select:PLAY"
                            // message.
                            if (ev.message == "left" || ev.message == "right")
                            {
                                if (OkSelected == true)
                                {
                                    OkSelected = false;
                                }
                                else
                                {
                                    OkSelected = true;
                                }
                                ScreenObjArgs arg = new ScreenObjArgs();
                                arg.screenEvent = (int)screenObject.objectEvent.Message;
                                arg.message = "menu_select:PLAY";
                                engineCore.gameControlEvents(arg);

                                Redraw();
                            }

                            // Up and down keys act like a mouse click on the arrow: the button is
                            // shown pushed at once, and the timer applies the stake change.
                            if (ev.message == "up")
                            {
                                upPushed = true;
                                Redraw();
                                buttonPushedTimer.Enabled = true;
                            }

                            if (ev.message == "down")
                            {
                                downPushed = true;
                                Redraw();
                                buttonPushedTimer.Enabled = true;
                            }

                            // Fire presses whichever of OK or cancel has focus, through the same
                            // pushed flag and timer path as the mouse.
                            if (ev.message == "fire")
                            {
                                if (OkSelected == true)
                                {
                                    okPushed = true;
                                }
                                else
                                {
                                    cancelPushed = true;
                                }
                                Redraw();
                                buttonPushedTimer.Enabled = true;
                            }
                            
                        } //end if (keyFocused)
                        // Other keys, and all keys without focus, do nothing; event types not
                        // handled here get only the base handling and the visibility check above.
                        return;
                    }
                   
            } //end of switch by screenEvent
        }//end of handleEvent()


        /// <summary>
        /// Redraw screen object.
        /// </summary>
        protected override void Redraw()
        {
            // Asks the engine core to repaint the dialog's whole background rectangle, with this
            // object as sender, rather than only the changed button.
            gameObjectInterface goi = this;
            ScreenObjArgs arg = new ScreenObjArgs();
            arg.screenEvent = (int)screenObject.objectEvent.Redraw;
            arg.X = borderRect.X;
            arg.Y = borderRect.Y;
            arg.Width = borderRect.Width;
            arg.Height = borderRect.Height;
            engineCore.processScreenObjectEvent(ref goi, arg);
        } //end of Redraw()


        public override bool isPointInside(int x, int y)
        {
            // Hit testing uses only the background rectangle, so any point on the dialog counts as
            // inside, buttons included.
            return this.borderRect.Contains(x, y);
        }


    }//end of class

}
