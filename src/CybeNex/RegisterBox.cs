/*
 * Shows a centered registration dialog that displays a fixed digit code and lets the player enter
 * a four-digit answer. Input comes from a twelve-key on-screen pad or the keyboard, and OK or
 * Cancel is reported to the engine as a GAMECONTROL message. The constructor pre-renders the
 * background and both faces of each button, and drawScreenObject combines them with the current
 * digits on each repaint. handleEvent moves the selection and records presses: a mouse release
 * acts at once, while a keyboard press starts a short timer whose tick acts. processDigiPushed
 * edits the code string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

namespace CybeNex
{
	public class RegisterBox : screenObject
	{
		private Rectangle borderRect;

		private Rectangle okRect;
		private Rectangle cancelRect;

		private Bitmap registerBmp;
		private Bitmap okBmp;
		private Bitmap okBmpP;
		private Bitmap cancelBmp;
		private Bitmap cancelBmpP;

		private Bitmap actDigits;
		private Bitmap digipad;

		private bool okPushed;
		private bool cancelPushed;

		/// <summary>
		/// Always four characters, with '_' marking each empty slot; slots fill left to right, and
		/// the string resets to "____" on cancel and on the clear key.
		/// </summary>
		private string actCode;
		/// <summary>
		/// Every character is parsed with Convert.ToInt32 when drawn, so rCode must contain only
		/// digits or drawing throws.
		/// </summary>
		private string regCode;

		private Rectangle digitRect;
		private Rectangle regRect;
		private Rectangle codeRect;

		private Rectangle digipadRect;
		private Rectangle digipadSrcRect;

		private Rectangle selectedDigit;
		private Rectangle selectedOk;
		private Rectangle selectedCancel;

		/// <summary>
		/// Index 0–11 of the pad key currently held down, or -1 for none; it selects the pressed
		/// row of the digipad image.
		/// </summary>
		int digiPushed;

		/// <summary>
		/// Keyboard focus index: 0–11 are pad keys, 12 is OK and 13 is Cancel.
		/// </summary>
		int selectedButton;

		/// <summary>
		/// Twelve pad hit rectangles: even indices form the upper row and odd indices the lower
		/// row, in columns from left to right, with 10 and 11 on the right edge.
		/// </summary>
		ArrayList buttons;
		Pen selectedPen;

		/// <summary>
		/// These remember where Up and Down return to when moving between the pad and the OK/Cancel
		/// row.
		/// </summary>
		int lastUpSelected;
		int lastDownSelected;

		/// <summary>
		/// A one-shot delay, so a keyboard press shows its pressed image before the action happens.
		/// </summary>
		System.Windows.Forms.Timer buttonTimer;
		
		public RegisterBox(string id,
			string gid,
			ref EngineCore ec,
			string aboutImage,
			string okButtonImage,
			string cancelButtonImage,
			string rCode,
			int screenW,
			int screenH,
			int lv
			) : base(id, gid, ref ec)
		{
			string ok_str = MultiLang.Item("ok");
			string cancel_str = MultiLang.Item("cancel");
			string reg_str = MultiLang.Item("registration_text");
			string act_str = MultiLang.Item("activation_text");

			digiPushed = -1; //none selected

			level = lv;

			actCode = "____";
			regCode = rCode;

			digipad = resourceCollector.getImage("digipad");
			actDigits = resourceCollector.getImage("activation_digits");
			// The digit strip holds 11 square cells, 0–9 followed by the blank cell drawn for '_',
			// and the height is also taken from width/11; for example, a 220-pixel strip gives
			// 20×20 cells.
			digitRect = new Rectangle(0,0,actDigits.Width / 11, actDigits.Width/11);
			regRect = new Rectangle(0,0,digitRect.Width, digitRect.Height);
			codeRect = new Rectangle(0,0,digitRect.Width, digitRect.Height);
			// The pad image has 12 columns (ten digits plus two extra keys) and 2 rows: the upper
			// row is the normal face and the lower row the pressed face.
			digipadRect = new Rectangle(0,0,digipad.Width / (10+1+1), digipad.Height / 2);
			digipadSrcRect = new Rectangle(0,0, digipadRect.Width, digipadRect.Height);
			selectedPen = new Pen(Color.White);
			selectedPen.DashStyle = DashStyle.Dash;

			Font actTextFont = new Font("Arial", 8, FontStyle.Bold);
			SolidBrush textBrush = new SolidBrush(Color.White);

		
			Bitmap bd = resourceCollector.getImage(aboutImage); // get the background image
			// Centers the dialog; for example, screenW 640 and a 200-pixel-wide image give borderX
			// 220.
			int borderX = (screenW - bd.Width) / 2;
			int borderY = (screenH - bd.Height) / 2;
			borderRect = new Rectangle(borderX, borderY, bd.Width, bd.Height);

			registerBmp = new Bitmap(borderRect.Width, borderRect.Height);
			Graphics g = Graphics.FromImage (registerBmp); 
			// The bitmap is first filled with a fixed color, then the background is drawn over it
			// through the shared image attributes ia.
			g.FillRectangle(new SolidBrush(Color.FromArgb(34,247,17)), new Rectangle (0, 0, borderRect.Width, borderRect.Height));
			g.DrawImage(bd, new Rectangle(0,0,borderRect.Width, borderRect.Height), 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);

			SizeF strSize = g.MeasureString(reg_str, actTextFont);
			// Both label texts are centered horizontally and baked into registerBmp at y 25 and
			// 70, so they are not redrawn on each frame.
			float tX = (int)((borderRect.Width-strSize.Width)/2);
			float tY = 25;
			g.DrawString(reg_str, actTextFont, textBrush, tX, tY);
			strSize = g.MeasureString(act_str, actTextFont);

			tX = (int)((borderRect.Width-strSize.Width)/2);
			tY = 70;
			g.DrawString(act_str, actTextFont, textBrush, tX, tY);


			////////////// create the buttons ///////////////
			bd = resourceCollector.getImage(okButtonImage); // get the bg image
			// Each button image holds two equal halves side by side: the left half is the normal
			// face and the right half, starting at source x = okBmp.Width, is the pressed face.
			okBmp = new Bitmap(bd.Width/2, bd.Height);
			okBmpP = new Bitmap(bd.Width/2, bd.Height);
			g = Graphics.FromImage(okBmp);
			g.DrawImage(bd, new Rectangle(0,0,okBmp.Width, okBmp.Height), 0, 0, okBmp.Width, okBmp.Height, GraphicsUnit.Pixel, ia);
			strSize = g.MeasureString(ok_str, actTextFont);
			// The label sits 1 pixel up-left on the normal face and 1 pixel down-right on the
			// pressed face, so it shifts 2 pixels when the button is pushed.
			tX = (int)((okBmp.Width - strSize.Width)/2) -1;
			tY = (int)((okBmp.Height - strSize.Height)/2) -1;
			g.DrawString(ok_str, actTextFont, textBrush, tX, tY);
			g = Graphics.FromImage(okBmpP);
			g.DrawImage(bd, new Rectangle(0,0,okBmp.Width, okBmp.Height), okBmp.Width, 0,  okBmp.Width, okBmp.Height, GraphicsUnit.Pixel, ia);
			strSize = g.MeasureString(ok_str, actTextFont);
			tX = (int)((okBmp.Width - strSize.Width)/2) +1;
			tY = (int)((okBmp.Height - strSize.Height)/2) +1;
			g.DrawString(ok_str, actTextFont, textBrush, tX, tY);
			strSize = g.MeasureString(ok_str, actTextFont);

			// OK and Cancel sit 163 pixels below the dialog top, at x offsets 15 and 85.
			okRect = new Rectangle(borderRect.X+ 15, borderRect.Y+ 163, okBmp.Width, okBmp.Height);

			bd = resourceCollector.getImage(cancelButtonImage); // get the bg image
			cancelBmp = new Bitmap(bd.Width/2, bd.Height);
			cancelBmpP = new Bitmap(bd.Width/2, bd.Height);
			g = Graphics.FromImage(cancelBmp);
			g.DrawImage(bd, new Rectangle(0,0, cancelBmp.Width, cancelBmp.Height), 0, 0, cancelBmp.Width, cancelBmp.Height, GraphicsUnit.Pixel, ia);
			strSize = g.MeasureString(cancel_str, actTextFont);
			tX = (int)((cancelBmp.Width - strSize.Width)/2) - 1;
			tY = (int)((cancelBmp.Height - strSize.Height)/2) - 1;
			g.DrawString(cancel_str, actTextFont, textBrush, tX, tY);
			g = Graphics.FromImage(cancelBmpP);
			g.DrawImage(bd, new Rectangle(0,0,cancelBmp.Width, cancelBmp.Height), cancelBmp.Width, 0, cancelBmp.Width, cancelBmp.Height, GraphicsUnit.Pixel, ia);
			strSize = g.MeasureString(cancel_str, actTextFont);
			tX = (int)((cancelBmp.Width - strSize.Width)/2) + 1;
			tY = (int)((cancelBmp.Height - strSize.Height)/2) +1;
			g.DrawString(cancel_str, actTextFont, textBrush, tX, tY);

			cancelRect = new Rectangle(borderRect.X + 85, borderRect.Y + 163, cancelBmp.Width, cancelBmp.Height);

			okPushed = cancelPushed = false;

			//starts drawing the code boxes
			digitRect.X = borderRect.X + (borderRect.Width-(digitRect.Width * 4))/2;
			digitRect.Y = borderRect.Y + 30;

			//creates the virtual screen buttons...
			buttons = new ArrayList();
			int buttonCount;
			// Each pass adds the upper key (y+110) and then the lower key (y+136) of one column,
			// with 2-pixel gaps, so column c holds indices 2c and 2c+1.
			for (buttonCount=0; buttonCount<5;buttonCount++)
			{
				digipadRect.X = borderRect.X + 15 + (digipadRect.Width+2) * buttonCount;
				digipadRect.Y = borderRect.Y + 110;
				buttons.Add(new Rectangle(digipadRect.X, digipadRect.Y, digipadRect.Width, digipadRect.Height));

				digipadRect.Y = borderRect.Y + 136;
				buttons.Add(new Rectangle(digipadRect.X, digipadRect.Y, digipadRect.Width, digipadRect.Height));
			}

			// Indices 10 and 11 are placed flush with the right margin rather than in the next
			// column.
			digipadRect.X = borderRect.X + borderRect.Width - 15 - digipadRect.Width ;
			digipadRect.Y = borderRect.Y + 110;
			buttons.Add(new Rectangle(digipadRect.X, digipadRect.Y, digipadRect.Width, digipadRect.Height));

			digipadRect.Y = borderRect.Y + 136;
			buttons.Add(new Rectangle(digipadRect.X, digipadRect.Y, digipadRect.Width, digipadRect.Height));

			selectedButton = 12;
			// The focus frame is 10 pixels smaller than a key and is later drawn 4 pixels in from
			// the key's corner.
			selectedDigit = new Rectangle(0,0,digipadRect.Width-10, digipadRect.Height-10); 
			selectedOk = new Rectangle(okRect.X+2,okRect.Y+2,okRect.Width-6,okRect.Height-6);
			selectedCancel = new Rectangle(cancelRect.X+2,cancelRect.Y+2,cancelRect.Width-6,cancelRect.Height-6);

			// Up from OK/Cancel first returns to key 1, the lower first-column key; Down from the
			// lower row first goes to OK.
			lastUpSelected = 1;
			lastDownSelected = 12;

			//initializes the timer for button pushes
			buttonTimer = new System.Windows.Forms.Timer();
			buttonTimer.Interval = 250;
			buttonTimer.Tick += new System.EventHandler(buttonTimer_Tick);
		}

		/// <summary>
		/// Runs once per fire or digit key press and disables itself first. It repeats the
		/// mouse-release logic without any position check, then clears all pressed state and sends
		/// event 2 with the dialog bounds.
		/// </summary>
		private void buttonTimer_Tick(object sender, System.EventArgs e)
		{
			gameObjectInterface g = this;

			buttonTimer.Enabled = false; //stop the counter..

			ScreenObjArgs args;
			if (okPushed == true) //ok button was pushed
			{
				// OK hides the dialog and sends screen event 8 with the entered code appended, for
				// example "GAMECONTROL:REGISTER_OK:12__" when only two digits were entered.
				visible = false;
				args = new ScreenObjArgs();
				args.screenEvent = 8;
				args.message = "GAMECONTROL:REGISTER_OK:"+actCode;
				engineCore.processScreenObjectEvent(ref g,args);
			}

			if (cancelPushed == true)
			{
				// Cancel also hides the dialog and clears the code, but appends this object's id
				// instead of the code.
				visible = false;
				actCode = "____";
				args = new ScreenObjArgs();
				args.screenEvent = 8;
				args.message = "GAMECONTROL:REGISTER_CANCEL:"+id;
				engineCore.processScreenObjectEvent(ref g,args);
			}

			//was a digit pushed?
			for (int i=0;i< 12;i++)
			{
				if (digiPushed == i)
				{
					processDigiPushed(digiPushed);
					digiPushed = -1;  //reset it..
					break;
				}
			}

			//reset sum...
			okPushed = cancelPushed = false;
			
			//finally..
			digiPushed = -1;

			args = new ScreenObjArgs();
			args.screenEvent = 2;
			args.X = borderRect.X; args.Y = borderRect.Y;
			args.Width = borderRect.Width; args.Height = borderRect.Height;
			engineCore.processScreenObjectEvent(ref g, args);
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			if (borderRect.IntersectsWith(redrawRect))
			{
				// Draw order: the prebuilt background, then the digits, the pad and the buttons,
				// and last the dashed focus frame so it lands on top.
				graph.DrawImage(registerBmp, borderRect, 0,0,borderRect.Width,borderRect.Height,GraphicsUnit.Pixel, ia);

				//draw the digits (reg code)
				int digitCounter;
				digitCounter = 0;
				char actChar, regChar;

				//draw the registration code
				foreach (char c in regCode)
				{
					regChar = (char) c;
					regRect.X = digitRect.X + (digitCounter * digitRect.Width);
					regRect.Y = digitRect.Y + 13;
					// The source x is the cell width times the digit, so '7' with 20-pixel cells
					// reads x 140; a non-digit character throws here.
					graph.DrawImage(actDigits, regRect, digitRect.Width * Convert.ToInt32(regChar.ToString()), 0, digitRect.Width, digitRect.Height, GraphicsUnit.Pixel, ia);
					digitCounter++;
				}

				//draw the player's code
				digitCounter = 0;
				foreach (char c in actCode)
				{
					actChar = (char) c;

					// '_' draws cell 10, the blank slot; the player's row is drawn 43 pixels below
					// the registration row.
					if (actChar.ToString() == "_")
					{
						codeRect.X = digitRect.X + (digitCounter * digitRect.Width);
						codeRect.Y = digitRect.Y + 56; 
						graph.DrawImage(actDigits, codeRect, digitRect.Width*10, 0, digitRect.Width, digitRect.Height, GraphicsUnit.Pixel, ia);
					}
					else
					{
						codeRect.X = digitRect.X + (digitCounter * digitRect.Width);
						codeRect.Y = digitRect.Y + 56; 
						graph.DrawImage(actDigits, codeRect, digitRect.Width*Convert.ToInt32(actChar.ToString()), 0, digitRect.Width, digitRect.Height, GraphicsUnit.Pixel, ia);
					}
					digitCounter++;
				}

				//draw the virtual screen
				digitCounter = 0;

				for (;digitCounter<12;digitCounter++)
				{
					// Key i always reads column i of the pad image; only the held key reads the
					// lower, pressed row.
					if (digiPushed != digitCounter)
					{
						graph.DrawImage(digipad, (Rectangle)buttons[digitCounter],
							digipadRect.Width*digitCounter,
							0,
							digipadRect.Width, digipadRect.Height, GraphicsUnit.Pixel, ia);
					}
					else
					{
						graph.DrawImage(digipad, (Rectangle)buttons[digitCounter],
							digipadRect.Width*digitCounter,
							digipadRect.Height,
							digipadRect.Width, digipadRect.Height, GraphicsUnit.Pixel, ia);
					}

					//selected object...
					if (selectedButton == digitCounter)
					{
						selectedDigit.X = ((Rectangle)buttons[digitCounter]).X + 4;
						selectedDigit.Y = ((Rectangle)buttons[digitCounter]).Y + 4;
						graph.DrawRectangle(selectedPen, selectedDigit);
					}
				}

				// A button shows its pressed bitmap only while its flag is set, that is, between
				// mouse down and mouse up, or until the timer fires.
				if (okPushed == false)
					graph.DrawImage(okBmp, okRect.X, okRect.Y);
				else
					graph.DrawImage(okBmpP, okRect.X, okRect.Y);

				if (cancelPushed == false)
					graph.DrawImage(cancelBmp, cancelRect.X, cancelRect.Y);
				else
					graph.DrawImage(cancelBmpP, cancelRect.X, cancelRect.Y);

				if (selectedButton == 12)
					graph.DrawRectangle(selectedPen, selectedOk);

				if (selectedButton == 13)
					graph.DrawRectangle(selectedPen, selectedCancel);
			}
		}

		/// <summary>
		/// The base handler runs first, so any visibility change it makes is detected and announced
		/// with event 2.
		/// </summary>
		public override void handleEvent(ScreenObjArgs ev)
		{
			gameObjectInterface g = this;
			ScreenObjArgs args;

			bool oldVisibility = visible;
			base.handleEvent(ev);

			if (visible != oldVisibility)
			{
				args = new ScreenObjArgs();
				args.screenEvent = 2;
				args.X = borderRect.X;
				args.Y = borderRect.Y;
				args.Width = borderRect.Width;
				args.Height = borderRect.Height;
				engineCore.processScreenObjectEvent(ref g,args);
			}

			//check, do we have keyboard focus? notify other elements to clear focus..
			if (visible == true && keyFocused == false) //ok, we're visible!
			{
				keyFocused = true; //gained key focus

				args = new ScreenObjArgs();
				args.screenEvent = 13;
				engineCore.processScreenObjectEvent(ref g,args);
			}
			else if (visible == false && keyFocused == true)
				keyFocused = false;


			switch(ev.screenEvent)
			{
				case 11://keypress
					// Right moves one column along the same row (+2); 10 wraps to 1, 12 goes to
					// 13, and 11 and 13 stay put.
					if (ev.message == "right")
					{
						switch (selectedButton)
						{
							case 11:
							case 13:
								break;
							
							case 12:
								selectedButton = 13;
								break;

							case 10:
								selectedButton = 1;
								break;

							default:
								selectedButton+=2;
								break;

						}
					}

					// Left mirrors Right: -2, with 1 wrapping to 10 and 13 going to 12, while 0
					// and 12 stay put.
					if (ev.message == "left")
					{
						switch (selectedButton)
						{
							case 0:
							case 12:
								break;
							
							case 13:
								selectedButton = 12;
								break;

							case 1:
								selectedButton = 10;
								break;

							default:
								selectedButton-=2;
								break;

						}
					}

					// Up moves a lower key to the key above it; from OK/Cancel it returns to the
					// lower key remembered by Down and records which button it left. Upper keys do
					// not move.
					if (ev.message == "up")
					{
						switch (selectedButton)
						{
							case 12:
								lastDownSelected = 12;
								selectedButton = lastUpSelected;
								break;
							case 13:
								lastDownSelected = 13;
								selectedButton = lastUpSelected;
								break;

							case 1:
							case 3:
							case 5:
							case 7:
							case 9:
							case 11:
								selectedButton--;
								break;
														

						}
					}

					// Down moves an upper key to the key below it; from a lower key it saves that
					// key and jumps to whichever of OK/Cancel was last left by Up.
					if (ev.message == "down")
					{
						switch (selectedButton)
						{
							case 1:
							case 3:
							case 5:
							case 7:
							case 9:
							case 11:
								lastUpSelected = selectedButton;
								selectedButton = lastDownSelected;
								break;
							case 12:
							case 13:
								break;
							default:
								selectedButton++;
								break;
						}
					}

					// Fire only marks the focused control as pressed; the timer performs the
					// action 250 ms later, so the pressed image is drawn in the meantime.
					if (ev.message == "fire")
					{
						switch(selectedButton)
						{
							case 12:
								okPushed = true;
								break;
							case 13:
								cancelPushed = true;
								break;
							default:
								digiPushed = selectedButton;
							break;
						}

						buttonTimer.Enabled = true;
					}
						
					//digits can be accessed directly too..
					if (ev.message == "0" ||
						ev.message == "1" ||
						ev.message == "2" ||
						ev.message == "3" ||
						ev.message == "4" ||
						ev.message == "5" ||
						ev.message == "6" ||
						ev.message == "7" ||
						ev.message == "8" ||
						ev.message == "9")
					{
						digiPushed = Convert.ToInt32(ev.message);
						buttonTimer.Enabled = true;
					}

					// Every keypress, even one that changes nothing, ends with event 2 and the
					// dialog bounds.
					args = new ScreenObjArgs();
					args.screenEvent = 2;
					args.X = borderRect.X; args.Y = borderRect.Y;
					args.Width = borderRect.Width; args.Height = borderRect.Height;
					engineCore.processScreenObjectEvent(ref g, args);

					break;

				// Mouse down only records which control is pressed and focuses it; nothing acts
				// until the button is released.
				case 1://down

					//check ok button..
					if (okRect.Contains(ev.X, ev.Y) == true)
					{
						okPushed = true;
						selectedButton = 12;
					}

					//check cancel button..
					if (cancelRect.Contains(ev.X, ev.Y) == true)
					{
						cancelPushed = true;
						selectedButton = 13;
					}

					int dCounter;
					for (dCounter=0;dCounter<12;dCounter++)
					{
						Rectangle rct = (Rectangle)buttons[dCounter];
						if (rct.Contains(ev.X, ev.Y) == true)
						{
							selectedButton = dCounter;
							digiPushed = dCounter;
							break;
						}
					}

					if (visible == true)
					{
						args = new ScreenObjArgs();
						args.screenEvent = 2;
						args.X = borderRect.X;
						args.Y = borderRect.Y;
						args.Width = borderRect.Width;
						args.Height = borderRect.Height;
						engineCore.processScreenObjectEvent(ref g,args);
					}
					break;

				// Mouse up acts only when released over the same control that was pressed, so
				// releasing elsewhere cancels the press.
				case 5://up

					//check ok button..
					if (okRect.Contains(ev.X, ev.Y) == true && okPushed == true)
					{
						visible = false;
						args = new ScreenObjArgs();
						args.screenEvent = 8;
						args.message = "GAMECONTROL:REGISTER_OK:"+actCode;
						engineCore.processScreenObjectEvent(ref g,args);
					}

					//check cancel button..
					if (cancelRect.Contains(ev.X, ev.Y) == true && cancelPushed == true)
					{
						visible = false;
						actCode = "____";
						args = new ScreenObjArgs();
						args.screenEvent = 8;
						args.message = "GAMECONTROL:REGISTER_CANCEL:"+id;
						engineCore.processScreenObjectEvent(ref g,args);
					}

					//was a digit pushed?
					int d;
					for (d=0;d< 12;d++)
					{
						if (((Rectangle)buttons[d]).Contains(ev.X, ev.Y) == true && digiPushed == d)
						{
							processDigiPushed(digiPushed);
							digiPushed = -1;  //reset it..
							break;
						}
					}

					//reset sum...
					okPushed = cancelPushed = false;
					
					//finally..
					digiPushed = -1;

					args = new ScreenObjArgs();
					args.screenEvent = 2;
					args.X = borderRect.X;
					args.Y = borderRect.Y;
					args.Width = borderRect.Width;
					args.Height = borderRect.Height;
					engineCore.processScreenObjectEvent(ref g,args);

					break;
			}
		}

		/// <summary>
		/// Key 10 erases the last entered digit, key 11 clears the code, and keys 0–9 write into
		/// the first empty slot. Each edit pairs Insert with Remove, so the string keeps its four
		/// characters.
		/// </summary>
		private void processDigiPushed(int dp)
		{
			int charPos;
			if (dp == 10)
			{
				// For example, "12__" gives IndexOf 2 and charPos 1, producing "1___". A full
				// "1234" gives -1, treated as 4, producing "123_". An empty code (index 0) is left
				// unchanged.
				charPos = actCode.IndexOf("_");
				if (charPos == 0)
				{
					return;
				}
				else if (charPos == -1)
					charPos = actCode.Length;

				charPos--;
				
				actCode = actCode.Insert(charPos, "_");
				actCode = actCode.Remove(charPos+1, 1);
				return;
			}

			if (dp==11)
			{
				actCode = "____";
				return;
			}

			// charPos ends at 4 when no slot is empty, so extra digits are ignored; for example,
			// "5___" plus 7 gives "57__".
			charPos = 0;
			foreach (char c in actCode)
			{
				if ((char)c == '_') break;
				charPos++; 
			}

			if (charPos < 4)
			{
				actCode = actCode.Insert (charPos, dp.ToString());
				actCode = actCode.Remove(charPos+1, 1);
			}
		}

		public override bool isPointInside(int x, int y)
		{
			// Hit testing covers the whole dialog rectangle, not just its controls.
			return borderRect.Contains(x,y);
		}
		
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
	}
}
