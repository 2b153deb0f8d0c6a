/*
 * Shows a centered about box with a typed-out help text and up to three buttons (web, OK,
 * register), drawn from prebuilt bitmaps and driven by events passed to handleEvent. The
 * constructor renders every bitmap once; drawScreenObject then only copies them, choosing normal
 * or pressed images from the pushed flags and drawing dashed focus frames from the mouseInside
 * flags. Mouse moves and arrow keys move that focus, a mouse press and release or the fire key
 * triggers a button, and each action ends in a GAMECONTROL message sent to the engine as event 8.
 * A self-rearming timer rebuilds the help bitmap one character at a time, and event 2 with the
 * changed area is sent after each visual change.
 */
using System;
 
using System.Drawing;
using System.Windows.Forms;

namespace CybeNex
{
		public class AboutBox : screenObject
		{
			#region variables
	
		 	/// <summary>
		 	/// borderRect is the box's on-screen area and the button rectangles are in screen
		 	/// coordinates, while helpRect holds an offset inside the box (see the constructor).
		 	/// </summary>
		 	private Rectangle borderRect, okRect, regRect, webRect, webRectSelected;
			private Rectangle okRectSelected, regRectSelected, helpRect;
			private Bitmap aboutBmp, okBmp, okBmpP, regBmp, regBmpP;
			private Bitmap webBmp, webBmpP;
			/// <summary>
			/// The pushed flags select the pressed bitmap; they are set on mouse press or fire and
			/// cleared on mouse release or when the matching key timer ticks.
			/// </summary>
			private bool okPushed, regPushed, registered, webPushed;
			/// <summary>
			/// These flags serve as both hover state and keyboard focus; each arrow-key step moves
			/// focus from one flag to another, while mouse moves set or clear each flag on its own.
			/// </summary>
			private bool mouseInsideWeb, mouseInsideOk, mouseInsideReg;
			private Pen webPen, helpPen;
			/// <summary>
			/// Each timer delays a keyboard-triggered button action by 200 ms so the pressed image
			/// is shown first; each tick disables its own timer.
			/// </summary>
			private Timer aboutOkTimer, aboutRegTimer, aboutWebTimer;
			private SolidBrush blackBrush;
			private string helpText;
			private Timer helpTimer;
			/// <summary>
			/// helpTextMax is the full length of the composed help text; helpTextCurrent is how
			/// many characters the next tick shows, from 0 up to helpTextMax.
			/// </summary>
			private int helpTextMax;
			private int helpTextCurrent;
			private Bitmap helpBitmap;
			private System.Drawing.Font helpFont;
			private SolidBrush helpBrush;
			/// <summary>
			/// Toggled on every help tick so the trailing '_' cursor blinks.
			/// </summary>
			private bool underscore;
			/// <summary>
			/// Remembers whether OK (true) or register (false) had focus before 'up' moved it to
			/// the web button, so 'down' can return there.
			/// </summary>
			private bool defOk;
			
			#endregion
			
		
		#region public mehtods

			#region Constructor

			/// <summary>
			/// Builds all bitmaps once: the ok and reg texts are drawn onto both halves of their
			/// button images, regd is the starting registration state, and screenW/screenH are used
			/// only to center the box.
			/// </summary>
			public AboutBox(string id, string gid, ref EngineCore ec, 
				string aboutImage, string okButtonImage, string registerButtonImage, 
				string ok, string reg, bool regd, int screenW, int screenH, int lv)
				:base(id, gid, ref ec)
			{

				this.level = lv;

				registered = regd;
				
				mouseInsideWeb = mouseInsideOk = mouseInsideReg = false;
				
				defOk = true;
				
				// The help text is three localized parts, the middle one only when not registered;
				// it may contain [p and [e tags that helpTimer_Tick drops or turns into line
				// breaks.
				helpText = MultiLang.Item("about_text1");
				if (!regd)
						helpText += MultiLang.Item("about_text2");
				helpText += MultiLang.Item("about_text3");
				
				// The timer is not started here; handleEvent enables it when the box becomes
				// visible.
				helpTimer = new Timer();
				helpTimer.Interval = 150;
				
				helpTextMax = helpText.Length;
				helpTextCurrent = 0;
				
				helpTimer.Tick += new EventHandler(helpTimer_Tick);
				
				underscore = true;
				helpFont = new System.Drawing.Font("Arial", 8, FontStyle.Bold);
				helpBrush = new SolidBrush(Color.Yellow);
				
				// borderRect is still the default empty rectangle at this point, so helpRect gets
				// X=10, Y=89: an offset inside the box, which drawScreenObject and helpTimer_Tick
				// add to borderRect.
				helpRect = new Rectangle(borderRect.X + 10, borderRect.Y + 89, 180, 60);
				
				blackBrush = new SolidBrush(Color.Black);
				
				helpPen = new Pen(Color.Yellow);
				
				// The help bitmap starts as an empty black panel with a yellow frame;
				// helpTimer_Tick redraws it with text.
				helpBitmap = new Bitmap(helpRect.Width, helpRect.Height);
				
				Graphics graph = Graphics.FromImage(helpBitmap);
				
				
				graph.FillRectangle(blackBrush, 0,0, helpRect.Width, helpRect.Height);
				graph.DrawRectangle(helpPen, 0, 0, helpRect.Width - 1, helpRect.Height-1);
				

				Font font = new System.Drawing.Font("Arial", 8, FontStyle.Bold);
				SolidBrush brush = new SolidBrush(Color.Yellow);
				
				Bitmap bmp = resourceCollector.getImage(aboutImage);
				// Centers the box; for example a 200-pixel-wide image on a 640-pixel screen gives
				// bx = 220.
				int bx = (screenW - bmp.Width) / 2;
				int by = (screenH - bmp.Height) / 2;
				
				borderRect = new Rectangle(bx, by, bmp.Width, bmp.Height);
				aboutBmp = new Bitmap(borderRect.Width, borderRect.Height);
				graph = Graphics.FromImage(aboutBmp);
				
				
				// Fills the whole box with a solid color before the background image is drawn over
				// it.
				graph.FillRectangle(new SolidBrush(Color.FromArgb(34, 247, 17)), new Rectangle(0,0, borderRect.Width, borderRect.Height));
				
				
				graph.DrawImage(bmp, new Rectangle(0,0, borderRect.Width, borderRect.Height), 0, 0, borderRect.Width, borderRect.Height, 
				                GraphicsUnit.Pixel, ia);
				
				
				
				
				bmp = resourceCollector.getImage(okButtonImage);
				// Button images hold two frames side by side, normal on the left and pressed on
				// the right, so each bitmap is half the source width (an odd width drops the last
				// column).
				okBmp = new Bitmap(bmp.Width / 2, bmp.Height);
				okBmpP = new Bitmap(bmp.Width / 2, bmp.Height);
				
				
				graph = Graphics.FromImage(okBmp);
				graph.DrawImage(bmp, new Rectangle(0,0, okBmp.Width, okBmp.Height), 0, 0, okBmp.Width, okBmp.Height, GraphicsUnit.Pixel, ia);
				
				
				SizeF sz = graph.MeasureString(ok, font);
				// Centers the label, truncated to whole pixels, then moves it 1 pixel up and left;
				// a 60-pixel button with 31.5-pixel text gives (int)14.25 = 14, minus 1 = 13.
				float lx = ((int)((okBmp.Width - sz.Width) / 2)) - 1;
				float ly = ((int)((okBmp.Height - sz.Height) / 2)) - 1;
				graph.DrawString(ok, font, brush, lx, ly);


				graph = Graphics.FromImage(okBmpP);
				graph.DrawImage(bmp, new Rectangle(0,0, okBmp.Width, okBmp.Height), okBmp.Width, 0, okBmp.Width, okBmp.Height, 
				                GraphicsUnit.Pixel, ia);
				sz = graph.MeasureString(ok, font);
				// The pressed label is shifted 1 pixel down and right instead, so the text moves
				// by 2 pixels when the button is pressed.
				lx = ((int)((okBmp.Width - sz.Width) / 2)) + 1;
				ly = ((int)((okBmp.Height - sz.Height) / 2)) + 1;
				graph.DrawString(ok, font, brush, lx, ly);

				
				// The web button image is loaded by a fixed resource name and gets no text label.
				bmp = resourceCollector.getImage("obrolix_net_button");
				webBmp = new Bitmap(bmp.Width / 2, bmp.Height);
				webBmpP = new Bitmap(bmp.Width / 2, bmp.Height);
				
				
				graph = Graphics.FromImage(webBmp);
				graph.DrawImage(bmp, new Rectangle(0,0, webBmp.Width, webBmp.Height), 0, 0, webBmp.Width, webBmp.Height, GraphicsUnit.Pixel, ia);
				
				graph = Graphics.FromImage(webBmpP);
				graph.DrawImage(bmp, new Rectangle(0,0, webBmp.Width, webBmp.Height), webBmp.Width, 0, webBmp.Width, webBmp.Height, 
				                GraphicsUnit.Pixel, ia);
				sz = graph.MeasureString(ok, font);
				
				
				// Without registration OK sits at x+15 beside the register button at x+85; once
				// registered it moves to x+70. ChangeRegistrationState repeats this placement.
				if(!registered)
					okRect = new Rectangle(borderRect.X + 015, borderRect.Y + 163, okBmp.Width, okBmp.Height);
				else
					okRect = new Rectangle(borderRect.X + 070, borderRect.Y + 163, okBmp.Width, okBmp.Height);
				// The focus frame is inset 3 pixels at the top left and shrunk by 8; a 60x20
				// button gives a 52x12 frame starting at (x+3, y+3).
				okRectSelected = new Rectangle(okRect.X + 3, okRect.Y + 3, okRect.Width - 8, okRect.Height - 8);
				
				bmp = resourceCollector.getImage(registerButtonImage);
				regBmp = new Bitmap(bmp.Width / 2, bmp.Height);
				regBmpP = new Bitmap(bmp.Width / 2, bmp.Height);
				
				
				graph = Graphics.FromImage(regBmp);
				graph.DrawImage(bmp, new Rectangle(0,0, regBmp.Width, regBmp.Height), 0, 0, regBmp.Width, regBmp.Height, GraphicsUnit.Pixel, ia);
				
				
				sz = graph.MeasureString(reg, font);
				lx = ((int)((regBmp.Width - sz.Width) / 2)) - 1;
				ly = ((int)((regBmp.Height - sz.Height) / 2)) - 1;
				graph.DrawString(reg, font, brush, lx, ly);


				graph = Graphics.FromImage(regBmpP);
				graph.DrawImage(bmp, new Rectangle(0,0, regBmp.Width, regBmp.Height), regBmp.Width, 0, regBmp.Width, regBmp.Height, 
				                GraphicsUnit.Pixel, ia);
				sz = graph.MeasureString(reg, font);
				lx = ((int)((regBmp.Width - sz.Width) / 2)) + 1;
				ly = ((int)((regBmp.Height - sz.Height) / 2)) + 1;
				graph.DrawString(reg, font, brush, lx, ly);
				
				regRect = new Rectangle(borderRect.X + 085, borderRect.Y + 163, regBmp.Width, regBmp.Height);
				regRectSelected = new Rectangle(regRect.X + 3, regRect.Y + 3, regRect.Width - 8, regRect.Height - 8);
				
				
				webRect = new Rectangle(borderRect.X + 025, borderRect.Y + 061, webBmp.Width, webBmp.Height);
				// The web focus frame is inset 2 pixels on every side; the dashed yellow pen made
				// here is also used for the OK and register frames.
				webRectSelected = new Rectangle(webRect.X + 2, webRect.Y + 2, webRect.Width - 4, webRect.Height - 4);
				webPen = new Pen(Color.Yellow, 1f);
				webPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				
				okPushed = false;
				regPushed = false;
				webPushed = false;
			
				mouseMoveSensitive = true;
				
				aboutOkTimer = new Timer();
				aboutOkTimer.Interval = 200;
				aboutOkTimer.Tick += new EventHandler(aboutOkTimer_Tick);
				
				
				aboutRegTimer = new Timer();
				aboutRegTimer.Interval = 200;
				aboutRegTimer.Tick += new EventHandler(aboutRegTimer_Tick);
				
				aboutWebTimer = new Timer();
				aboutWebTimer.Interval = 200;
				aboutWebTimer.Tick += new EventHandler(aboutWebTimer_Tick);
				
				// OK starts with focus, so a fire key with no prior movement triggers OK.
				mouseInsideOk = true;
				
				
		}
		
		
			#endregion
		

		/// <summary>
		/// Moves the OK button for the new state and gives focus back to OK, clearing web and
		/// register focus; it sends no event itself, so the new position appears on the next draw
		/// that covers the box.
		/// </summary>
		public void ChangeRegistrationState(bool newReg)
		{
			registered = newReg;
				
			if(!registered)
				okRect = new Rectangle(borderRect.X + 015, borderRect.Y + 163, okBmp.Width, okBmp.Height);
			else
				okRect = new Rectangle(borderRect.X + 070, borderRect.Y + 163, okBmp.Width, okBmp.Height);
			okRectSelected = new Rectangle(okRect.X + 3, okRect.Y + 3, okRect.Width - 8, okRect.Height - 8);
			
			mouseInsideWeb = false;
			mouseInsideReg = false;
			mouseInsideOk = true;
			
			
		}

			#endregion
			
		#region event handlers
		
		/// <summary>
		/// Runs 200 ms after fire on the web button: clears the pressed state and key focus, sends
		/// event 2 for the button area, then sends ABOUT_WEB with this object's id. Clearing
		/// keyFocused makes the next handleEvent call claim focus again with event 13 while the box
		/// is still visible.
		/// </summary>
		private void aboutWebTimer_Tick(Object sender, EventArgs e)
		{
			gameObjectInterface cp = this;
			aboutWebTimer.Enabled = false;
			keyFocused = false;
			webPushed = false;
			
			ScreenObjArgs ev = new ScreenObjArgs();
			ev.screenEvent = 2;
			ev.X = webRect.X;
			ev.Y = webRect.Y;
			ev.Width = webRect.Width;
			ev.Height = webRect.Height;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
			
			ev = new ScreenObjArgs();
			ev.screenEvent = 8;
			ev.message = "GAMECONTROL:ABOUT_WEB:" + id;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
		}
		
		/// <summary>
		/// Same sequence as the web tick, ending with the ABOUT_REGISTER message.
		/// </summary>
		private void aboutRegTimer_Tick(Object sender, EventArgs e)
		{
				gameObjectInterface cp = this;
			aboutRegTimer.Enabled = false;
			keyFocused = false;
			regPushed = false;
			
			ScreenObjArgs ev = new ScreenObjArgs();
			ev.screenEvent = 2;
			ev.X = regRect.X;
			ev.Y = regRect.Y;
			ev.Width = regRect.Width;
			ev.Height = regRect.Height;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
			
			ev = new ScreenObjArgs();
			ev.screenEvent = 8;
			ev.message = "GAMECONTROL:ABOUT_REGISTER:" + id;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
		}
		
		/// <summary>
		/// Each tick shows one more character of the help text, word-wrapped into as many lines as
		/// fit and scrolled up when they overflow, then re-arms itself and sends event 2 for the
		/// help panel.
		/// </summary>
		private void helpTimer_Tick(Object sender, EventArgs e)
		{
		
			// Disabled first and re-enabled only at the end, so when the box is hidden the early
			// return leaves the timer stopped.
			helpTimer.Enabled = false;
			
			if(!visible) return;
			
			Graphics graph = Graphics.FromImage(helpBitmap);
			graph.FillRectangle(blackBrush, 0,0, helpRect.Width, helpRect.Height);
			graph.DrawRectangle(helpPen, 0, 0, helpRect.Width - 1, helpRect.Height-1);
			
			// helpTextCurrent goes up to helpTextMax, the whole text, and is reset to 0 after
			// that frame, so Substring stays in range.
			string displayText = helpText.Substring(0, helpTextCurrent);
			// The cursor is appended on alternate ticks only; it may land right after a partial
			// tag, which is why the tag checks below also accept forms ending in '_'.
			if(underscore)
			{
				displayText += "_";
				underscore = false;
			}
			else
				underscore = true;
			
			
			//check 4 story tags
			
			string ss = displayText;
			string[] ts = ss.Split(' ');
			
			// Line height is the measured height of 'NS> ' plus 2 pixels, and tabSpace is the
			// width of the '> ' prompt drawn before each line.
			SizeF sz = graph.MeasureString("NS> ", helpFont);
			int lineHeight = (int)(sz.Height + 2);
			
			sz = graph.MeasureString("> ", helpFont);
			int tabSpace = (int)(sz.Width);
			
			
			// A measured height of 13, for example, gives lineHeight 15 and 60 / 15 = 4 lines;
			// lines keeps only the last maxLines lines.
			int maxLines = helpRect.Height / lineHeight;
			
			
			
			string[] lines = new string[maxLines];
			
			
			int linesNumber = 0;
			
			string curLine = "";
			
			// Words are taken one at a time: [p tags are dropped, [e tags end the current line,
			// and other words are appended while they fit.
			foreach(string ws in ts)
			{
				
				switch(ws)
				{
				case "[p_":
				case "[p":					
					continue;
				
				case "[e_":
				case "[e":
					
					// When lines is full, every stored line moves up one slot, the oldest is
					// dropped and the new line goes in the last slot, so linesNumber never exceeds
					// lines.Length.
					if(linesNumber < lines.Length)
					{
						lines[linesNumber] = curLine;
						curLine = "";
					}
					else
					{
						for(int p = 0; p < lines.Length - 1; p++)
							lines[p] = lines[p+1];
						
						linesNumber--;
						
						lines[linesNumber] = curLine;
						
						curLine = "";
						
					}
					
					linesNumber++;			
					
					continue;
				
				default:
					
					
					
					// Drops partial tags seen while the text is still being typed out, such as '['
					// or '[_' before the tag letter appears.
					if(ws == "[" ||
					   ws == "[e" || 
					   ws == "[p" ||
					   ws == "[_" || 
					   ws == "[e_" ||
					   ws == "[p_")
						continue;
					
					
					string testStr = curLine + " " + ws;
					
					// Underscores are removed before measuring so the cursor does not push a word
					// onto the next line.
					testStr = testStr.Replace("_", "");
					
					
					sz = graph.MeasureString(testStr, helpFont);
					// A word fits if the measured line plus the prompt width stays under the panel
					// width minus 5 pixels; otherwise the current line is stored, scrolling as
					// above, and the word starts a new one.
					if(sz.Width + tabSpace < helpRect.Width - 5)
					{
						if(curLine == "")
							curLine = ws;
						else
							curLine = curLine + " " + ws;
					}
					else
					{
						if(linesNumber >= lines.Length)
						{
							for(int k = 0; k < lines.Length - 1; k++)
								lines[k] = lines[k+1];
							linesNumber--;
							
							lines[linesNumber] = curLine;
							curLine = ws;
						}
						else
						{
							lines[linesNumber] = curLine;
							curLine = ws;
						}
						
						linesNumber++;
						
					}
					
					
					break;
				}
				
			}
				
			// The unfinished last line is stored too, scrolling once more if all slots are taken.
			if(linesNumber >= lines.Length)
							{
								for(int k = 0; k < lines.Length - 1; k++)
									lines[k] = lines[k+1];
								linesNumber--;
								
								lines[linesNumber] = curLine;
								
							}
						else
						{
							lines[linesNumber] = curLine;
							
						}
			
			
			
			
			
			int mult = 0;
			
			// Drawing stops at the first unused (null) slot or empty line, so an empty line, such
			// as one from two [e tags in a row, also hides every line after it.
			foreach(string str in lines)
			{
				if(str == null) break;
				if(str == "") break;
				
				graph.DrawString("> " + str, helpFont, helpBrush, 2, 1 + (lineHeight * mult));
				mult++;
			}
			graph.Dispose();
			
			if(helpTextCurrent == 0)
				helpTimer.Interval = 150;
			
			// After the tick that showed the whole text the count passes helpTextMax and is reset
			// with a 5-second pause; with 100 characters, the tick showing all 100 sets it to 101,
			// so the next tick, 5 s later, starts again from an empty panel.
			helpTextCurrent++;
			
			if(helpTextCurrent > helpTextMax)
			{
				helpTextCurrent = 0;
				helpTimer.Interval = 5000;
			}
			else
				helpTimer.Interval = 150;
				
			helpTimer.Enabled = true;
			
			gameObjectInterface cp = this;
			ScreenObjArgs ev = new ScreenObjArgs();
			
			ev.screenEvent = 2;
			// helpRect holds offsets, so adding borderRect gives the panel's screen position.
			ev.X = borderRect.X + helpRect.X;
			ev.Y = borderRect.Y + helpRect.Y;
			ev.Width = helpRect.Width;
			ev.Height = helpRect.Height;
			
			engineCore.processScreenObjectEvent(ref cp, ev);
			
			
		}
		
		/// <summary>
		/// Runs 200 ms after fire on OK: releases the button, hides the box, sends ABOUT_OK, then
		/// reports the whole box area so what lies under it is redrawn. The help timer stops on its
		/// next tick because visible is now false.
		/// </summary>
		private void aboutOkTimer_Tick(Object sender, EventArgs e)
		{
			gameObjectInterface cp = this;
			aboutOkTimer.Enabled = false;
			keyFocused = false;
			okPushed = false;
			
			ScreenObjArgs ev = new ScreenObjArgs();
			ev.screenEvent = 2;
			ev.X = okRect.X;
			ev.Y = okRect.Y;
			ev.Width = okRect.Width;
			ev.Height = okRect.Height;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
			visible = false;
			
			ev = new ScreenObjArgs();
			ev.screenEvent = 8;
			ev.message = "GAMECONTROL:ABOUT_OK:" + id;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
			ev = new ScreenObjArgs();
			ev.screenEvent = 2;
			ev.X = borderRect.X;
			ev.Y = borderRect.Y;
			ev.Width = borderRect.Width;
			ev.Height = borderRect.Height;
			engineCore.processScreenObjectEvent(ref cp, ev);
			
		
		}
		
		
		
		#endregion
		
		#region screenObject Overrides
		
		
		
		//--------------------

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			// Nothing is drawn unless the redraw area touches the box; then the whole box is
			// drawn, background first so the buttons, help panel and focus frames land on top.
			if(borderRect.IntersectsWith(redrawRect))
			{
				graph.DrawImage(aboutBmp, borderRect, 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);
				
				if(!webPushed)
					graph.DrawImage(webBmp, webRect.X, webRect.Y);
				else
					graph.DrawImage(webBmpP, webRect.X, webRect.Y);
				
				if(mouseInsideWeb)
					graph.DrawRectangle(webPen, webRectSelected);
				
				graph.DrawImage(helpBitmap, borderRect.X + helpRect.X, borderRect.Y + helpRect.Y);
				
					
				// The register button and its focus frame appear only when not registered; OK is
				// drawn in both cases at the position set for the current state.
				if(!registered)
				{
					if(!okPushed)
						graph.DrawImage(okBmp, okRect.X, okRect.Y);
					else
						graph.DrawImage(okBmpP, okRect.X, okRect.Y);
					
					if(!regPushed)
						graph.DrawImage(regBmp, regRect.X, regRect.Y);
					else
						graph.DrawImage(regBmpP, regRect.X, regRect.Y);
					
					
					if(mouseInsideReg)
						graph.DrawRectangle(webPen, regRectSelected);
					
					
				}
				else
				{
					
					if(!okPushed)
						graph.DrawImage(okBmp, okRect.X, okRect.Y);
					else
						graph.DrawImage(okBmpP, okRect.X, okRect.Y);
				}
				

				// The OK focus frame is hidden while OK is pressed; the web and register frames
				// have no such check.
				if(mouseInsideOk && !okPushed)
					graph.DrawRectangle(webPen, okRectSelected);
				
				
				
				
			}
			
		}
		
		public override void handleEvent(ScreenObjArgs ev)
		{
		
			gameObjectInterface cp = this;
			
			// visible is sampled before base.handleEvent so a show or hide done there can be
			// detected, restarting the help text from zero or stopping its timer.
			bool currentVisibility = visible;
			
			base.handleEvent(ev);
			
			
			
			if(visible != currentVisibility)
			{
				if(visible)
				{
					helpTextCurrent = 0;
					helpTimer.Enabled = true;
				}
				else
				{
					helpTimer.Enabled = false;
				}
				
				ScreenObjArgs uv = new ScreenObjArgs();
				
				uv.screenEvent = 2;
				uv.X = borderRect.X;
				uv.Y = borderRect.Y;
				uv.Width = borderRect.Width;
				uv.Height = borderRect.Height;
				
				engineCore.processScreenObjectEvent(ref cp, uv);
			}
			
			// Whenever the box is visible without key focus it claims focus and sends event 13,
			// which also happens after a key timer tick has cleared keyFocused.
			if(visible && !keyFocused)
			{
				keyFocused = true;
				
				ScreenObjArgs uv = new ScreenObjArgs();
				uv.screenEvent = 13;
				engineCore.processScreenObjectEvent(ref cp, uv);
				
			}
			else if(!visible && keyFocused)
			{
				keyFocused = false;
			}
			
			
			switch(ev.screenEvent)
			{
					//keyboard events handler
				case 11:
							
				// Key messages are handled only with key focus; evRecvd records whether any of
				// them acted.
				if(keyFocused)
				{
					ScreenObjArgs uv;
					
					bool evRecvd = false;
					
					// Fire presses whichever buttons have focus and starts their timers; the
					// action itself happens in the matching tick 200 ms later.
					if(ev.message == "fire")
					{
						if(mouseInsideOk)
						{
							okPushed = true;
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							uv.X = okRect.X;
							uv.Y = okRect.Y;
							uv.Width = okRect.Width;
							uv.Height = okRect.Height;
							engineCore.processScreenObjectEvent(ref cp, uv);
			
							aboutOkTimer.Enabled = true;
							evRecvd = true;
						}
						
						if(mouseInsideReg)
						{
							regPushed = true;
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							uv.X = regRect.X;
							uv.Y = regRect.Y;
							uv.Width = regRect.Width;
							uv.Height = regRect.Height;
							engineCore.processScreenObjectEvent(ref cp, uv);
			
							aboutRegTimer.Enabled = true;
							evRecvd = true;
						}
						
						if(mouseInsideWeb)
						{
							webPushed = true;
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							uv.X = webRect.X;
							uv.Y = webRect.Y;
							uv.Width = webRect.Width;
							uv.Height = webRect.Height;
							engineCore.processScreenObjectEvent(ref cp, uv);
			
							aboutWebTimer.Enabled = true;
							evRecvd = true;
						}
						
					
						
					}
					
					// Right moves focus from OK to register only while the register button exists,
					// and left moves it back; both report the two button areas so the old and new
					// focus frames are redrawn.
					if(ev.message == "right" && mouseInsideOk && !registered)
					{
						mouseInsideOk = false;
						
						mouseInsideReg = true;
						
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						uv.X = okRect.X;
						uv.Y = okRect.Y;
						uv.Width = okRect.Width;
						uv.Height = okRect.Height;
						engineCore.processScreenObjectEvent(ref cp, uv);
									
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						uv.X = regRect.X;
						uv.Y = regRect.Y;
						uv.Width = regRect.Width;
						uv.Height = regRect.Height;
						engineCore.processScreenObjectEvent(ref cp, uv);
						
						evRecvd = true;
						
					}
					
					if(ev.message == "left" && mouseInsideReg){
						mouseInsideOk = true;
						
						mouseInsideReg = false;
						
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						uv.X = okRect.X;
						uv.Y = okRect.Y;
						uv.Width = okRect.Width;
						uv.Height = okRect.Height;
						engineCore.processScreenObjectEvent(ref cp, uv);
									
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						uv.X = regRect.X;
						uv.Y = regRect.Y;
						uv.Width = regRect.Width;
						uv.Height = regRect.Height;
						engineCore.processScreenObjectEvent(ref cp, uv);
						
						evRecvd = true;
	
					}
					
					// Up moves focus from OK or register to the web button and stores in defOk
					// which of the two had it; down restores that one.
					if(ev.message == "up")
					{
						if(mouseInsideReg || mouseInsideOk)
						{
							if(mouseInsideOk)
								defOk = true;
							else
								defOk = false;
							
							mouseInsideWeb = true;
							
							mouseInsideReg = mouseInsideOk = false;
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							
							uv.X = okRect.X;
							uv.Y = okRect.Y;
							uv.Width = okRect.Width;
							uv.Height = okRect.Height;
							
							engineCore.processScreenObjectEvent(ref cp, uv);
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							
							uv.X = regRect.X;
							uv.Y = regRect.Y;
							uv.Width = regRect.Width;
							uv.Height = regRect.Height;
							
							engineCore.processScreenObjectEvent(ref cp, uv);
							
							uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							
							uv.X = webRect.X;
							uv.Y = webRect.Y;
							uv.Width = webRect.Width;
							uv.Height = webRect.Height;
							
							engineCore.processScreenObjectEvent(ref cp, uv);
							
							
							evRecvd = true;
							
						}
					}
					
					if(ev.message == "down" && mouseInsideWeb)
					{
						if(defOk)
							mouseInsideOk = true;
						else
							mouseInsideReg = true;
						
						mouseInsideWeb = false;
						
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = okRect.X;
						uv.Y = okRect.Y;
						uv.Width = okRect.Width;
						uv.Height = okRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
						
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = regRect.X;
						uv.Y = regRect.Y;
						uv.Width = regRect.Width;
						uv.Height = regRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
						
						uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = webRect.X;
						uv.Y = webRect.Y;
						uv.Width = webRect.Width;
						uv.Height = webRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
						
						
						evRecvd = true;
						
						
					}
					
					// If a key changed nothing and no button has focus, for instance after the
					// mouse left every button, focus falls back to OK.
					if(!evRecvd && !mouseInsideOk && !mouseInsideReg && !mouseInsideWeb)
					{
						
							
							mouseInsideOk = true;
							
							uv = new ScreenObjArgs();
									uv.screenEvent = 2;
									
									uv.X = okRect.X;
									uv.Y = okRect.Y;
									uv.Width = okRect.Width;
									uv.Height = okRect.Height;
									
							engineCore.processScreenObjectEvent(ref cp, uv);
					}
					
				}
				
					
					break;
				
				
				//mouse move event handler
				case 4:
					// Entering a button sets its flag and leaving clears it, each change reporting
					// that button's area; a move inside a button reports it again every time.
					if(webRect.Contains(ev.X, ev.Y))
					{
						mouseInsideWeb = true;
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = webRect.X;
						uv.Y = webRect.Y;
						uv.Width = webRect.Width;
						uv.Height = webRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					else if(mouseInsideWeb)
					{
						mouseInsideWeb = false;
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = webRect.X;
						uv.Y = webRect.Y;
						uv.Width = webRect.Width;
						uv.Height = webRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					
					if(okRect.Contains(ev.X, ev.Y))
					{
						mouseInsideOk = true;
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = okRect.X;
						uv.Y = okRect.Y;
						uv.Width = okRect.Width;
						uv.Height = okRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					else if(mouseInsideOk)
					{
						mouseInsideOk = false;
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = okRect.X;
						uv.Y = okRect.Y;
						uv.Width = okRect.Width;
						uv.Height = okRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					
					// The register button is only tracked while it is shown, that is, while not
					// registered.
					if(!registered)
					{
						if(regRect.Contains(ev.X, ev.Y))
						{
							mouseInsideReg = true;
							
							ScreenObjArgs uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							
							uv.X = regRect.X;
							uv.Y = regRect.Y;
							uv.Width = regRect.Width;
							uv.Height = regRect.Height;
							
							engineCore.processScreenObjectEvent(ref cp, uv);
						}
						else if(mouseInsideReg)
						{
							mouseInsideReg = false;
							
							ScreenObjArgs uv = new ScreenObjArgs();
							uv.screenEvent = 2;
							
							uv.X = regRect.X;
							uv.Y = regRect.Y;
							uv.Width = regRect.Width;
							uv.Height = regRect.Height;
							
							engineCore.processScreenObjectEvent(ref cp, uv);
						}
					}
					
					
					break;
				
				//mouse press event handler
				case 1:
					
					// A press only marks the buttons under the pointer as pushed and focused; the
					// action waits for the release.
					if(webRect.Contains(ev.X, ev.Y))
					{
						webPushed = true;
						mouseInsideWeb = true;
					} 
					
					if(okRect.Contains(ev.X, ev.Y))
					{
						okPushed = true;
						mouseInsideOk = true;
					}
					
					if(!registered)
						if(regRect.Contains(ev.X, ev.Y))
						{
							regPushed = true;
							mouseInsideReg = true;
						}
					
					if(visible)
					{
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = borderRect.X;
						uv.Y = borderRect.Y;
						uv.Width = borderRect.Width;
						uv.Height = borderRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					break;
					
					
					
				case 5:
					
					// A release triggers a button only if the pointer is still over it and it was
					// pushed, so pressing on one button and releasing elsewhere does nothing. OK
					// also hides the box here; the help timer then stops on its next tick because
					// the visibility check above already ran.
					if(webRect.Contains(ev.X, ev.Y) && webPushed)
					{
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 8;
						uv.message = "GAMECONTROL:ABOUT_WEB:" + id;
						engineCore.processScreenObjectEvent(ref cp, uv);
				
					}
					
					if(okRect.Contains(ev.X, ev.Y) && okPushed)
					{
						
						visible = false;
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 8;
						uv.message = "GAMECONTROL:ABOUT_OK:" + id;
						engineCore.processScreenObjectEvent(ref cp, uv);
				
					}
					
					if(!registered)
					if(regRect.Contains(ev.X, ev.Y) && regPushed)
					{
						
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 8;
						uv.message = "GAMECONTROL:ABOUT_REGISTER:" + id;
						engineCore.processScreenObjectEvent(ref cp, uv);
				
					}
					
					
					// Every release clears all pushed flags and reports the whole box, whether or
					// not a button fired.
					okPushed = false;
					regPushed = false;
					webPushed = false;
					
					{
						ScreenObjArgs uv = new ScreenObjArgs();
						uv.screenEvent = 2;
						
						uv.X = borderRect.X;
						uv.Y = borderRect.Y;
						uv.Width = borderRect.Width;
						uv.Height = borderRect.Height;
						
						engineCore.processScreenObjectEvent(ref cp, uv);
					}
					break;
					
			}
			
			
		}
	
		 /// <summary>
		/// the Region occupied by the screenObject is rectangular
		/// </summary>
		
		public override bool isPointInside(int x, int y)
		{
			// Hit testing uses the whole box, including the space around the buttons.
			return borderRect.Contains(x, y);
		}
		
		/// <summary>
		///  this screen object has a drawable component
		/// </summary>
		
		public override bool Drawable
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// this screen object responds to some events
		/// </summary>
		
		public override bool HasEvents
		{
			get
			{
				return true;
			}
		}
		
		
		
		#endregion
		}
}
