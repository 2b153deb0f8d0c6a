namespace CybeNex{
	using System;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Reflection;
	using System.IO;
	/// <summary>
	/// Application control logic. 
	/// </summary>
	public class GameControl
	{
		/// <summary>
		/// Engine core that is GameEngine in NSEngine.
		/// </summary>
		protected EngineCore lEngineCore;
		/// <summary>
		/// Properties object.
		/// </summary>
		protected properties prop;
		/// <summary>
		/// Like "C:\MyApp\", if application is there. 
		/// </summary>
		protected string curFolder;
		/// <summary>
		/// Is true if application properly registered. 
		/// </summary>
		protected bool registered;
		/// <summary>
		/// AboutBox object.
		/// </summary>
		AboutBox ab;
		/// <summary>
		/// For registration needed.
		/// </summary>
		protected string applicationCode = "00";
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ec">EngineCore to use.</param>
		/// <param name="propFileName">Name of the properties file</param>
		public GameControl(ref EngineCore ec, string propFileName)
		{
			// initialize main folder
			curFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			// curFolder must end in a backslash, because the properties path and the "lang" folder
			// are built by plain concatenation.
			if (!curFolder.EndsWith("\\")) curFolder+="\\";
			string propFile = curFolder + propFileName;
			prop = new properties(propFile);
			// OnEngine is attached here, so from now on the engine delivers all key and message
			// events to this instance.
			lEngineCore = ec;
			// add listeners
			lEngineCore.EngineEvent += new EngineHandler(OnEngine);
		}
		/// <summary>
		/// Base init.
		/// </summary>
		/// <param name="pb">Loading form to use.</param>
		public virtual void InitBase(ref LoadingForm pb)
		{
			// registered must be set before placeAboutBox runs, since that method shows the about
			// box and passes the flag based on this value.
			registered=checkRegistered();
			// place system message
			PlaceSystemMessage();
		}
		/// <summary>
		/// Add system message to the core.
		/// </summary>
		private void PlaceSystemMessage()
		{
			GamePopupText pt = new GamePopupText("system_message", "kernel", ref lEngineCore, "popup_body", "popup_header", "popup_button", 10);
			screenObject add = pt;
			lEngineCore.AddObject(ref add);
			ScreenObjArgs sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.Message;
			// Centers the popup on the main area. For example, a width of 800 and a popup width of
			// 300 give X = 250.
			sc.X = (lEngineCore.mainSize.Width - resourceCollector.getSize("popup_body").Width)/2;
			sc.Y = (lEngineCore.mainSize.Height - resourceCollector.getSize("popup_body").Height)/2;
			sc.message = "system_message:XY";
			lEngineCore.gameControlEvents(sc);
		}
		/// <summary>
		/// Adding and moving about box to the screen.
		/// </summary>
		protected void placeAboutBox()
		{
			// ab is assigned only here. RegisterOK calls ab.ChangeRegistrationState, so this
			// method must run before a REGISTER_OK message arrives.
			ab = new AboutBox("about", "kernel", ref lEngineCore, "about", "about_ok_button", "about_register_button", MultiLang.Item("ok"), MultiLang.Item("register"), registered, lEngineCore.mainSize.Width, lEngineCore.mainSize.Height, screenObject.objectEvent.Message);
			screenObject add = ab;
			lEngineCore.AddObject(ref add);

			// An unregistered copy shows the about box at once. A registered one keeps it hidden
			// until EnableAboutBox.
			if (!registered)
			{
				ScreenObjArgs sc = new ScreenObjArgs();
				sc.screenEvent = screenObject.objectEvent.Message;
                sc.message = "about:action:visible";
				lEngineCore.gameControlEvents(sc);
			}
			string regcode;
			// checkRegistered already stored a registration code when InitBase ran, so this read
			// finds a value as long as InitBase ran first.
			prop.getSecureValue("registration_code", out regcode);
			// registration
			RegisterBox rb = new RegisterBox("register", "kernel", ref lEngineCore, "register_background", "about_ok_button", "about_register_button", regcode, lEngineCore.mainSize.Width, lEngineCore.mainSize.Height, screenObject.objectEvent.Message);
			add = rb;
			lEngineCore.AddObject(ref add);
		}
		protected void EnableAboutBox()
		{
			// notify about box
			ScreenObjArgs a = new ScreenObjArgs();
			a.screenEvent = screenObject.objectEvent.Message;
			a.message = "about:action:visible";
			lEngineCore.gameControlEvents(a);
		}
		/// <summary>
		/// Checks that application is successfully registered.
		/// </summary>
		/// <returns></returns>
		private bool checkRegistered()
		{
			string regCode;
			if (!prop.getSecureValue("registration_code", out regCode))
			{
				// On first run the code is applicationCode followed by two digits, for example
				// "00" + "07" = "0007", and it is kept for later runs.
				regCode = applicationCode  + genRegCode();
				prop.setSecureValue("registration_code", regCode);
			}
			string actCode;
			if (!prop.getSecureValue("activation_code", out actCode))
			{
				actCode = "";
				// An empty activation code is stored so the key exists. An empty value always
				// means unregistered.
				prop.setSecureValue("activation_code", actCode);
			}
			if (actCode == "") return false;
			if (!checkCode(regCode, actCode)) 
			{
				// A stored activation code that does not match is wiped, so it fails again on the
				// next start as well.
				actCode = "";
				prop.setSecureValue("activation_code", actCode);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Checks keys whether they are equal or not.
		/// </summary>
		/// <param name="regCode">Registration code.</param>
		/// <param name="actCode">Activation code.</param>
		/// <returns></returns>
		private bool checkCode(string regCode, string actCode)
		{
			string genAct = "";
			int i1, i2, r;string res;
			// Needs at least four digit characters in regCode, otherwise Convert.ToInt32 throws.
			// Each output digit is the last digit of a*b+a+b over the pairs (0,1), (1,2), (2,3),
			// (3,0). For example, "0042" gives 0, 4, 14→4 and 2, so "0442".
			i1 = Convert.ToInt32(regCode[0].ToString());
			i2 = Convert.ToInt32(regCode[1].ToString());
			r = i1*i2+i1+i2;
			res = r.ToString();
			genAct += res[res.Length - 1].ToString();
			i1 = Convert.ToInt32(regCode[1].ToString());
			i2 = Convert.ToInt32(regCode[2].ToString());
			r = i1*i2+i1+i2;
			res = r.ToString();
			genAct += res[res.Length - 1].ToString();
			i1 = Convert.ToInt32(regCode[2].ToString());
			i2 = Convert.ToInt32(regCode[3].ToString());
			r = i1*i2+i1+i2;
			res = r.ToString();
			genAct += res[res.Length - 1].ToString();
			i1 = Convert.ToInt32(regCode[3].ToString());
			i2 = Convert.ToInt32(regCode[0].ToString());
			r = i1*i2+i1+i2;
			res = r.ToString();
			genAct += res[res.Length - 1].ToString();
			if (actCode == genAct) return true;
			else return false;
		}
		/// <summary>
		/// Generates registration code.
		/// </summary>
		/// <returns>String that if length is less than two symbols adds "0" at the beginning.</returns>
		private string genRegCode()
		{
			// generate registration code
			Random rnd = new Random();
			// Next(1, 99) yields 1 to 98. Single digits are padded, so 7 becomes "07" and the code
			// always has two characters.
			int ri = rnd.Next(1, 99);
			string res = ri.ToString();
			if (res.Length < 2) res = "0" + res;
			return res;
		}
		/// <summary>
		/// Performs multi language init. Based on property file for loading correct language.
		/// </summary>
		/// <param name="currentNamespace">Namespace name.</param>
		protected void InitLang(string currentNamespace)
		{
			MultiLang.InitLanguageEngine(currentNamespace, curFolder + "lang");
			string lang;
			// On first run the default "English" is written back, so it persists.
			if (!prop.getValue("language", out lang))
			{
				// setting default language
				lang = "English";
				prop.setValue("language", lang);
			}
			MultiLang.SetLanguage(lang);
		}
		/// <summary>
		/// Event from engine processor.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">EngineArgs.</param>
		private void OnEngine(object sender, EngineArgs e)
		{
			switch (e.engineEvent)
			{
				case screenObject.objectEvent.KeyDown: KeyPushedDown(e.message); break;
				case screenObject.objectEvent.Message : 
					// Each type is tested with a separate if. A message fires at most one handler
					// only because the type strings differ.
					messageProcessor mp = new messageProcessor(e.message);
					if (mp.ok)
					{
						if (mp.Type == "KEY_PUSHED") ScreenObjectKeyPushed(mp.getParm(0), mp.getParm(1));
						if (mp.Type == "BUTTON_PUSHED") ButtonPushed(mp.getParm(0));
						if (mp.Type == "LIST_DATA_CHANGED") ListDataChanged(mp.getParm(0), mp.getParm(1));
						if (mp.Type == "OK_PRESSED") 
						{
							// if close button area
							if (mp.getParm(0) == "system_message") SystemMessage();
							else PopupTextBoxOkPressed(mp.getParm(0));
						} 
						if (mp.Type == "CHECK_CHANGED") CheckChanged(mp.getParm(0), mp.getParm(1));
						if (mp.Type == "DOUBLECLICK") DoubleClick(mp.getParm(0));
						if (mp.Type == "OBJECTDROPPED") ObjectDropped(mp.getParm(0), mp.getParm(1));
						if (mp.Type == "ABOUT_WEB") AboutWeb();
						if (mp.Type == "ABOUT_REGISTER") AboutRegister();
						if (mp.Type == "ABOUT_OK") AboutOK();
						if (mp.Type == "REGISTER_OK") RegisterOK(mp.getParm(0));
						if (mp.Type == "REGISTER_CANCEL") RegisterCancel();
					}
					break;
			}
		}
		/// <summary>
		/// Virtual for ScreenObject.
		/// </summary>
		/// <param name="objectID"></param>
		/// <param name="key"></param>
		protected virtual void ScreenObjectKeyPushed(string objectID, string key){}
		/// <summary>
		/// Virtual for key pushed event.
		/// </summary>
		/// <param name="key"></param>
		protected virtual void KeyPushedDown(string key){}
		/// <summary>
		/// About register cancel pressed.
		/// </summary>
		private void RegisterCancel()
		{
			EnableAboutBox();
		}
		/// <summary>
		/// Register box ok pressed. Performs registration if correct.
		/// </summary>
		/// <param name="actCode">Activation code into registration box.</param>
		private void RegisterOK(string actCode)
		{
			// generate registration code
			string regCode;
			if (!prop.getSecureValue("registration_code", out regCode))
			{
				regCode = applicationCode + genRegCode();
				prop.setSecureValue("registration_code", regCode);
			}
			// check activation code validity
			bool valid = true;
			// Only exactly four decimal digits reach checkCode. Anything else is rejected without
			// touching the stored activation code.
			if (actCode.Length != 4) valid = false;
			foreach(char c in actCode)
			{
				string sc = c.ToString();
				if (sc != "0" && sc != "1" && sc != "2" && sc != "3" && sc != "4" && sc != "5" && sc != "6"
					&& sc != "7" && sc != "8" && sc != "9") valid = false;
			}
			// check codes
			if (valid)
			{
				// valid is reset here and becomes true only when the code matches. A mismatch
				// clears any stored activation code.
				valid = false;
				if (!checkCode(regCode, actCode)) 
				{
					actCode = "";
					prop.setSecureValue("activation_code", actCode);
				}
				else
				{
					prop.setSecureValue("activation_code", actCode);
					valid = true;
				}
			}

			if (!valid)
			{
				// send message invalid registration code
				ScreenObjArgs sc = new ScreenObjArgs();
				sc.screenEvent = screenObject.objectEvent.Message;
				sc.message = "system_message:SHOW_TEXT:" + MultiLang.Item("bad_activation_code") + ":" + MultiLang.Item("information");
				lEngineCore.gameControlEvents(sc);
			}
			else
			{
				// send message valid registration code
				ScreenObjArgs sc = new ScreenObjArgs();
				sc.screenEvent = screenObject.objectEvent.Message;
				sc.message = "system_message:SHOW_TEXT:" + MultiLang.Item("good_activation_code") + ":" + MultiLang.Item("information");
				lEngineCore.gameControlEvents(sc);
				// registering
				ab.ChangeRegistrationState(true);
			}

			// hiding register box
			ScreenObjArgs sc1 = new ScreenObjArgs();
			// Whatever the result, the register box is hidden and the about box shown again.
			sc1.screenEvent = screenObject.objectEvent.Message;
			sc1.message = "register:action:invisible";
			lEngineCore.gameControlEvents(sc1);
			// showing about box
			sc1 = new ScreenObjArgs();
			sc1.screenEvent = screenObject.objectEvent.Message;
			sc1.message = "about:action:visible";
			lEngineCore.gameControlEvents(sc1);
		}
		/// <summary>
		/// Virtual for system message event.
		/// </summary>
		protected virtual void SystemMessage() 
		{
			// hiding message
			ScreenObjArgs sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.Message;
			sc.message = "system_message:action:invisible";
			lEngineCore.gameControlEvents(sc);
		}
		/// <summary>
		/// Virtual for about web event.
		/// </summary>
		protected virtual void AboutWeb() 
		{
			System.Diagnostics.Process.Start("IExplore.exe", "http://www.gamesite.example");
		}
		/// <summary>
		/// About register event. Shows register box.
		/// </summary>
		protected virtual void AboutRegister() 
		{
			// showing register box
			ScreenObjArgs sc1 = new ScreenObjArgs();
			sc1.screenEvent = screenObject.objectEvent.Message;
			sc1.message = "register:action:visible";
			lEngineCore.gameControlEvents(sc1);
		}
		/// <summary>
		/// Virtual for about OK event.
		/// </summary>
		protected virtual void AboutOK() {}
		/// <summary>
		/// Virtual for object dropped event. 
		/// </summary>
		/// <param name="up">Screen area.</param>
		/// <param name="down">Object.</param>
		protected virtual void ObjectDropped(string up, string down){}
		/// <summary>
		/// Virtual for double click event.
		/// </summary>
		/// <param name="objectID">Object sending the event.</param>
		protected virtual void DoubleClick(string objectID){}
		/// <summary>
		/// Virtual for check changed event.
		/// </summary>
		/// <param name="checkID">ID of check box.</param>
		/// <param name="state">Is true if check box is set, false otherwise.</param>
		protected virtual void CheckChanged(string checkID, string state){}
		/// <summary>
		/// Virtual for popup text box ok pressed event.
		/// </summary>
		/// <param name="popupTextBoxID">ID of popup text box.</param>
		protected virtual void PopupTextBoxOkPressed(string popupTextBoxID){}
		/// <summary>
		/// Virtual for button pushed event.
		/// </summary>
		/// <param name="buttonID">ID of button.</param>
		protected virtual void ButtonPushed(string buttonID){}
		/// <summary>
		/// Virtual for list data changed event.
		/// </summary>
		/// <param name="listID">ID of list.</param>
		/// <param name="selectedItem">Selected item.</param>
		protected virtual void ListDataChanged(string listID, string selectedItem){}
		/// <summary>
		/// Actions to do at GameExit.
		/// </summary>
		protected virtual void GameExit()
		{
			ScreenObjArgs so = new ScreenObjArgs();
			so.screenEvent = screenObject.objectEvent.ExitRequest;
			lEngineCore.gameControlEvents(so);
		}
		/// <summary>
		/// Stops sprites drawing.
		/// </summary>
		protected void StopDrawing()
		{
			// blocking drawing
			ScreenObjArgs sc2 = new ScreenObjArgs();
			sc2.screenEvent = screenObject.objectEvent.StopDrawing;
			lEngineCore.gameControlEvents(sc2);
		}
		/// <summary>
		/// Starts sprites drawing.
		/// </summary>
		protected void StartDrawing()
		{
			// releasing drawing
			lEngineCore.FastRenderOn();
			// FastRenderOn is active only while the StartDrawing event is dispatched.
			ScreenObjArgs sc2 = new ScreenObjArgs();
			sc2.screenEvent = screenObject.objectEvent.StartDrawing;
			lEngineCore.gameControlEvents(sc2);
			lEngineCore.FastRenderOff();
		}
	}
}
