/*
 * Shows a framed popup whose text is wrapped and centred inside a fixed area. The constructor
 * pre-renders the frame into popupImage, cuts the button sprite, and sizes the text area and its
 * line count. A SHOW_TEXT message then runs SplitText and CreateImageText to fill textImage, and
 * drawScreenObject layers frame, text, button and header text at borderRect. With a header image
 * the popup waits for its button or a "fire" event and reports GAMECONTROL:OK_PRESSED with its id;
 * without one it hides itself through closeTimer.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace CybeNex
{
	/// <summary>
	/// Popup window with text.
	/// </summary>
	public class GamePopupText : screenObject
	{
		Bitmap			popupImage;
		Bitmap			textImage;
		/// <summary>
		/// Normal and pushed button faces, cut from the left and right halves of one sprite strip;
		/// both stay null when no button image is returned.
		/// </summary>
		Bitmap			buttonImage,buttonImagePushed;
		/// <summary>
		/// borderRect is the whole popup on screen; headerRect and buttonRect are screen positions
		/// that setNewXY derives from it.
		/// </summary>
		Rectangle		borderRect, headerRect;
		Rectangle		buttonRect, textRect;
		int				buttonX,buttonY;
		bool			buttonPushed;
		int				clickX,clickY;
		int				pX, pY;
		int				lastX,lastY;
		/// <summary>
		/// Set when a press starts inside the button and cleared on mouse up; together with
		/// buttonPushed it decides whether a release counts as OK.
		/// </summary>
		bool			isMoving;
		int				headerHeight;
		/// <summary>
		/// Interior fill colour taken from pixel (11,11) of the background image, also used to
		/// clear textImage before each render.
		/// </summary>
		SolidBrush		brush;
		int				strCount;
		ArrayList		fullText;
		Font			font;
		Color			textColor;
		string			headerText;
		int				textHeaderX, textHeaderY;
		/// <summary>
		/// Recreated by every CreateImageText call; headerText only becomes non-empty in SHOW_TEXT,
		/// which also runs CreateImageText, so this brush exists whenever header text is drawn.
		/// </summary>
		SolidBrush		strbrush;
		bool			isHeader;
		System.Windows.Forms.Timer	closeTimer;
		System.Windows.Forms.Timer fireTimer;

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
		/// поп-ап окно с текстом
		/// backImage - фон окна
		/// headerImage - шапка. если "", то без шапки, авто-закрытие
		/// butImage - картинка кнопки, если "" - то без кнопки. Обязательно контейнер с двумя кнопками по х2
		/// lv - уровень Z - не используется,
		/// </summary>
		public GamePopupText(string id, string gid, ref EngineCore ec, string backImage, string headerImage,string butImage, int lv) : base(id,gid,ref ec)
		{
			Bitmap im=resourceCollector.getImage(backImage);
			Bitmap but=resourceCollector.getImage(butImage);
			Bitmap header=null;

			if (headerImage!="")
			{
				header=resourceCollector.getImage(headerImage);
				headerHeight=header.Height;
			}
			closeTimer=new System.Windows.Forms.Timer();
			closeTimer.Tick+=new EventHandler(closeTimer_Tick);

			fireTimer=new System.Windows.Forms.Timer();
			fireTimer.Tick+=new EventHandler(fireTimer_Tick);
			fireTimer.Interval=250;

			fullText=new ArrayList();
			textColor=resourceCollector.getColor(backImage);
			headerText="";

			Graphics	g;

			// The left half of the button strip becomes buttonImage and the right half becomes
			// buttonImagePushed.
			if (but!=null)
			{
				buttonImage=new Bitmap(but.Width/2,but.Height);
				buttonImagePushed=new Bitmap(but.Width/2,but.Height);
				g=Graphics.FromImage(buttonImage);
				g.DrawImage(but,new Rectangle(0,0,buttonImage.Width,buttonImage.Height),0,0,buttonImage.Width,buttonImage.Height,GraphicsUnit.Pixel,ia);
				g.Dispose();
				g=Graphics.FromImage(buttonImagePushed);
				g.DrawImage(but,new Rectangle(0,0,buttonImage.Width,buttonImage.Height),buttonImage.Width,0,buttonImage.Width,buttonImage.Height,GraphicsUnit.Pixel,ia);
				g.Dispose();
			}

			int		height,  width;

			// The popup size comes from resourceCollector, not from the background image, which
			// only supplies corners and edge strips that are tiled to fill it.
			height=resourceCollector.getSize(backImage).Height;
			width=resourceCollector.getSize(backImage).Width;

			popupImage=new Bitmap(width,height);
			level=lv;
			// Needs popupImage for its size; it runs before isHeader is set, so only borderRect is
			// placed here, and headerRect and buttonRect are first set by an XY message.
			setNewXY(-100,-100);
			buttonPushed=false;

			int			fontSize;
			int		counter;
			int		wdth,counter1;
			int		hght;

			fontSize=resourceCollector.getFontSize(backImage);

			font=new Font("Arial",fontSize,FontStyle.Bold);
			brush=new SolidBrush(im.GetPixel(11,11));

			g=Graphics.FromImage(popupImage);
			if (headerImage!="")
			{
				isHeader=true;
				// Левый-нижний уголок
				g.DrawImage(im,new Rectangle(0,height-10,10,10),new Rectangle(0,im.Height-10,10,10),GraphicsUnit.Pixel);
				// Правый-нижний уголок
				g.DrawImage(im,new Rectangle(width-10,height-10,10,10),new Rectangle(im.Width-10,im.Height-10,10,10),GraphicsUnit.Pixel);

				// Левый-верхний уголок
				g.DrawImage(header,new Rectangle(0,0,15,header.Height),new Rectangle(0,0,15,header.Height),GraphicsUnit.Pixel);
				// Правый-верхний уголок
				g.DrawImage(header,new Rectangle(width-15,0,15,header.Height),new Rectangle(header.Width-15,0,15,header.Height),GraphicsUnit.Pixel);

				// Верхняя бордюра до конца
				wdth=header.Width-30;
				// Tiles the header's middle between the 15-pixel corners; any remainder gets one
				// extra copy right-aligned at width-15, overlapping the last. E.g. width 200 and
				// header 80 give a 50-pixel strip, copies at 15, 65 and 115, then one at 135.
				counter1=(width-30)/wdth; 
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(header,new Rectangle(15+counter*wdth,0,wdth,header.Height),15,0,wdth,header.Height,GraphicsUnit.Pixel,ia);
				}
				if (wdth*counter1!=width-30)
					g.DrawImage(header,new Rectangle(width-15-wdth,0,wdth,header.Height),15,0,wdth,header.Height,GraphicsUnit.Pixel,ia);



				// нижняя бордюра до конца
				wdth=im.Width-20;
				counter1=(width-20)/wdth; 
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(10+counter*wdth,height-10,wdth,10),10,im.Height-10,wdth,10,GraphicsUnit.Pixel,ia);
				}
				if (wdth*counter1!=width-20)
					g.DrawImage(im,new Rectangle(width-10-wdth,height-10,wdth,10),10,im.Height-10,wdth,10,GraphicsUnit.Pixel,ia);

				// Левая бордюра до конца
				hght=im.Height-10-header.Height;
				// Side strips start below the header; the right-edge loop further down reuses this
				// counter1.
				counter1=(height-10-header.Height)/hght; 
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(0,header.Height+counter*hght,10,hght),0,10,10,hght,GraphicsUnit.Pixel,ia);
				}
				if (hght*counter1!=height-10-header.Height)
					g.DrawImage(im,new Rectangle(0,height-10-hght,10,hght),0,10,10,hght,GraphicsUnit.Pixel,ia);


				// Правая бордюра до конца
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(width-10,header.Height+counter*hght,10,hght),im.Width-10,10,10,hght,GraphicsUnit.Pixel,ia);
				}
				if (hght*counter1!=height-10-header.Height)
					g.DrawImage(im,new Rectangle(width-10,height-10-hght,10,hght),im.Width-10,10,10,hght,GraphicsUnit.Pixel,ia);

				// Заливка фона
				g.FillRectangle(brush,10,header.Height,width-20,height-10-header.Height);

				// Концы - кнопка
				if (buttonImage!=null)
				{
					buttonX=(width-buttonImage.Width)/2;
					buttonY=(height-10-buttonImage.Height);
				}

				// рабочая область для текста
				textRect=new Rectangle(10,header.Height+10,width-20,height-header.Height-20-(buttonImage==null?0:buttonImage.Height));

				// The text area is inset 10 pixels inside the frame and below the header, with the
				// button's height left free at the bottom; textImage has exactly this size.
				textImage=new Bitmap(textRect.Width,textRect.Height);

				g.Dispose();
				g=Graphics.FromImage(textImage);
				SizeF	size;

				size=g.MeasureString("TEST",font);
				// Each line slot is the height of "TEST" plus a fifth for spacing: a 120-pixel
				// area and a 15-pixel line give 120/18 = 6 lines.
				strCount=(int)(textImage.Height/(size.Height+size.Height/5));
				g.Dispose();

			}
			else
			{
				// Without a header, all corners and edges come from the background image and no
				// button is laid out, even if one was loaded.
				isHeader=false;
				// Левый-нижний уголок
				g.DrawImage(im,new Rectangle(0,height-10,10,10),new Rectangle(0,im.Height-10,10,10),GraphicsUnit.Pixel);
				// Правый-нижний уголок
				g.DrawImage(im,new Rectangle(width-10,height-10,10,10),new Rectangle(im.Width-10,im.Height-10,10,10),GraphicsUnit.Pixel);

				// Левый-верхний уголок
				g.DrawImage(im,new Rectangle(0,0,10,10),new Rectangle(0,0,10,10),GraphicsUnit.Pixel);
				// Правый-верхний уголок
				g.DrawImage(im,new Rectangle(width-10,0,10,10),new Rectangle(im.Width-10,0,10,10),GraphicsUnit.Pixel);

				// нижняя бордюра до конца
				wdth=im.Width-20;
				counter1=(width-20)/wdth; 
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(10+counter*wdth,height-10,wdth,10),10,im.Height-10,wdth,10,GraphicsUnit.Pixel,ia);
				}
				if (wdth*counter1!=width-20)
					g.DrawImage(im,new Rectangle(width-10-wdth,height-10,wdth,10),10,im.Height-10,wdth,10,GraphicsUnit.Pixel,ia);


				// верхняя бордюра до конца
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(10+counter*wdth,0,wdth,10),10,0,wdth,10,GraphicsUnit.Pixel,ia);
				}
				if (wdth*counter1!=width-20)
					g.DrawImage(im,new Rectangle(width-10-wdth,0,wdth,10),10,0,wdth,10,GraphicsUnit.Pixel,ia);


				// Левая бордюра до конца
				hght=im.Height-20;
				counter1=(height-20)/hght; 
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(0,10+counter*hght,10,hght),0,10,10,hght,GraphicsUnit.Pixel,ia);
				}
				if (hght*counter1!=height-20)
					g.DrawImage(im,new Rectangle(0,height-10-hght,10,hght),0,10,10,hght,GraphicsUnit.Pixel,ia);


				// Правая бордюра до конца
				for (counter=0;counter<counter1;counter++)
				{
					g.DrawImage(im,new Rectangle(width-10,10+counter*hght,10,hght),im.Width-10,10,10,hght,GraphicsUnit.Pixel,ia);
				}
				if (hght*counter1!=height-20)
					g.DrawImage(im,new Rectangle(width-10,height-10-hght,10,hght),im.Width-10,10,10,hght,GraphicsUnit.Pixel,ia);

				// рабочая область для текста
				textRect=new Rectangle(10,10,width-20,height-20);

				textImage=new Bitmap(textRect.Width,textRect.Height);

				g.Dispose();
				g=Graphics.FromImage(textImage);
				SizeF	size;

				size=g.MeasureString("TEST",font);
				// Here spacing is a third of the line height, so the same 120 pixels and 15-pixel
				// line give 120/20 = 6 lines.
				strCount=(int)(textImage.Height/(size.Height+size.Height/3));
				g.Dispose();

			}
		}

		/// <summary>
		/// Fires once because it disables itself first. It hides the popup, sends event 2 for its
		/// whole area, then event 17 with an empty message, the same pair handleEvent sends when
		/// visibility is lost.
		/// </summary>
		private void closeTimer_Tick(object sender, EventArgs e)
		{
			// тут закрываем автоматически окно по таймеру
			closeTimer.Enabled=false;

			visible=false;

			gameObjectInterface	g=this;
			ScreenObjArgs	sc=new ScreenObjArgs();
			sc.screenEvent=2;
			sc.X=borderRect.X;
			sc.Y=borderRect.Y;
			sc.Width=borderRect.Width;
			sc.Height=borderRect.Height;

			engineCore.processScreenObjectEvent(ref g,sc);
			sc=new ScreenObjArgs();
			sc.screenEvent=17;
			sc.message="";

			engineCore.processScreenObjectEvent(ref g,sc);
		}


		private void setNewXY(int newX, int newY)
		{
			borderRect=new Rectangle(newX,newY,popupImage.Width,popupImage.Height);
			if (isHeader)
			{
				headerRect=new Rectangle(borderRect.X,borderRect.Y,popupImage.Width,headerHeight);
				if (buttonImage!=null) buttonRect=new Rectangle(borderRect.X+buttonX,borderRect.Y+buttonY,buttonImage.Width,buttonImage.Height);
			}
		}



		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x,y);
		}

		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			// The whole popup is drawn whenever it touches the region, not only the overlapping
			// part.
			if (redrawRect.IntersectsWith(borderRect))
			{
				graph.DrawImage(popupImage,borderRect,0,0,borderRect.Width,borderRect.Height,GraphicsUnit.Pixel,ia);
				graph.DrawImage(textImage,borderRect.X+textRect.X,borderRect.Y+textRect.Y);
				if (isHeader)
				{
					if (buttonImage!=null)
					{
						if (buttonPushed)
						{
							graph.DrawImage(buttonImagePushed,borderRect.X+buttonX,borderRect.Y+buttonY);
						}
						else
						{
							graph.DrawImage(buttonImage,borderRect.X+buttonX,borderRect.Y+buttonY);
						}
					}

					if (headerText!="") graph.DrawString(headerText,font,strbrush,borderRect.X+textHeaderX,borderRect.Y+textHeaderY);
				}
			}
		}

		/// <summary>
		/// Runs once, 250 ms after a "fire" event in header mode. It releases the button and
		/// reports GAMECONTROL:OK_PRESSED with the popup id as event 8.
		/// </summary>
		private void fireTimer_Tick(object sender, EventArgs e)
		{
			fireTimer.Enabled=false;
			buttonPushed=false;

			ScreenObjArgs		sc;
			gameObjectInterface g=this;
			sc=new ScreenObjArgs();
			sc.screenEvent=8;
			sc.message="GAMECONTROL:OK_PRESSED:"+id;
			engineCore.processScreenObjectEvent(ref g,sc);
		}


		public override void handleEvent(ScreenObjArgs ev)
		{
			ScreenObjArgs		sc;
			gameObjectInterface	g=this;
			
			// The base handler may change visible; comparing before and after lets the popup send
			// event 2 and then event 17, with "focus" when shown and an empty message when hidden.
			bool wasVisible=visible;

			base.handleEvent (ev);

			if (visible!=wasVisible)
			{
				this.Redraw();

				sc=new ScreenObjArgs();
				sc.screenEvent=17;
				if (visible) sc.message="focus"; else sc.message="";
	
				engineCore.processScreenObjectEvent(ref g,sc);
			}

			switch (ev.screenEvent)
			{
				case 11: // Internal events
					if (ev.message=="fire")
					{
						// Header mode shows the button pressed for one fireTimer interval before
						// reporting OK; otherwise the popup closes after 100 ms.
						if (isHeader)
						{
							buttonPushed=true;
							Redraw();
							fireTimer.Enabled=true;
						}
						else
						{
							closeTimer.Interval=100;
							closeTimer.Enabled=true;
						}
					}
					break;
				case 1: // MOUSE DOWN
					// In header mode only a press inside buttonRect counts; without a header, any
					// mouse down reaching this handler closes the popup after 100 ms.
					if (isHeader)
					{
						bool	inButton=buttonRect.Contains(ev.X,ev.Y);

						if (inButton)
						{
							buttonPushed=true;
							sc=new ScreenObjArgs();
							sc.screenEvent=2;
							// Event 2 carries only the button's rectangle here, not the whole
							// popup.
							sc.X=borderRect.X+buttonX;
							sc.Y=borderRect.Y+buttonY;
							sc.Width=buttonImage.Width;
							sc.Height=buttonImage.Height;
							engineCore.processScreenObjectEvent(ref g,sc);
							
							isMoving=true;
						}
					}
					else
					{
						closeTimer.Interval=100;
						closeTimer.Enabled=true;
					}
					break;
				case 5: // Mouse up
					// The release completes the press wherever the pointer ends up, as long as the
					// press began inside the button; it restores the normal face and reports OK.
					if (isMoving&&buttonPushed)
					{
						buttonPushed=false;
						isMoving=false;

						sc=new ScreenObjArgs();
						sc.screenEvent=2;
						sc.X=borderRect.X+buttonX;
						sc.Y=borderRect.Y+buttonY;
						sc.Width=buttonImage.Width;
						sc.Height=buttonImage.Height;
						engineCore.processScreenObjectEvent(ref g,sc);

						sc=new ScreenObjArgs();
						sc.screenEvent=8;
						sc.message="GAMECONTROL:OK_PRESSED:"+id;
						engineCore.processScreenObjectEvent(ref g,sc);


					}
					break;
				case 8: // Internal message
					// When ok is false or the type matches no case, the message is ignored.
					messageProcessor	mmm=new messageProcessor(ev.message);
					if (mmm.ok)
					{
					int		X;
					int			Y;
				
					switch(mmm.Type)
					{
						// The new corner comes from the event's X and Y, not from message
						// parameters. If visible, event 2 goes out for the old rectangle before
						// Redraw sends the new one, so both areas are covered.
						case "XY":
							X=borderRect.X;
							Y=borderRect.Y;
							setNewXY(ev.X,ev.Y);
							if (visible)
							{
								sc=new ScreenObjArgs();
								sc.screenEvent=2;
								sc.X=X;
								sc.Y=Y;
								sc.Width=borderRect.Width;
								sc.Height=borderRect.Height;
								engineCore.processScreenObjectEvent(ref g,sc);
								Redraw();
							}
							break;
						// Parameter 0 is the text. A second parameter is the header text in header
						// mode, or otherwise the auto-close delay in milliseconds, parsed by
						// Convert.ToInt32, which throws on non-numeric input.
						case "SHOW_TEXT":
							SplitText(mmm.getParm(0));
							if (mmm.Count>1)
							{
								if (isHeader)
								{
									headerText=mmm.getParm(1);
								}
								else
								{
									closeTimer.Interval=Convert.ToInt32(mmm.getParm(1));
									closeTimer.Enabled=true;
								}
							}
							else
							{
								headerText="";
							}

							CreateImageText();
						
							visible=true;
							sc=new ScreenObjArgs();
							sc.screenEvent=17;
							sc.message="focus";
							engineCore.processScreenObjectEvent(ref g,sc);

							Redraw();
							break;
					}
					}
					break;
			}
		}

		protected override void Redraw()
		{
			ScreenObjArgs sc;
			gameObjectInterface g=this;
			sc=new ScreenObjArgs();
			sc.screenEvent=2;
			sc.X=borderRect.X;
			sc.Y=borderRect.Y;
			sc.Width=borderRect.Width;
			sc.Height=borderRect.Height;

			engineCore.processScreenObjectEvent(ref g,sc);
		}


		/// <summary>
		/// Clears textImage and draws each wrapped line centred horizontally in equal slots of
		/// textRect.Height/strCount; strCount must be at least one, or the division throws.
		/// </summary>
		private void CreateImageText()
		{
			Graphics	g=Graphics.FromImage(textImage);
			g.FillRectangle(brush,0,0,textRect.Width,textRect.Height);
			SizeF		size;
			int		counter1;
			int		textHeight=textRect.Height/strCount;
			if (strbrush!=null) strbrush.Dispose();
			strbrush=new SolidBrush(textColor);
			int		xx;
			int		dop=0;
			// Spare slots centre the block vertically. With strCount 6 and 3 lines, drawing starts
			// at slot 1; with one spare slot (6 and 5 lines), it starts at slot 0 shifted down
			// half a slot.
			if (strCount>fullText.Count)
			{
				counter1=(strCount-fullText.Count)/2;
				if (counter1==0) dop=textHeight/2;
			}
			else
			{
				counter1=0;
			}
			foreach (string s in fullText)
			{
				size=g.MeasureString(s,font);
				xx=(int)((textRect.Width-size.Width)/2);
				g.DrawString(s,font,strbrush,xx,counter1*textHeight+dop);
				
				counter1++;
				// Stops once the line index reaches strCount, so overflow lines are dropped.
				if (counter1>=strCount) 
					break;
			}

			// а тут текст заголовка, если есть
			if (headerText!="")
			{
				// Only headerRect's size is used; drawScreenObject adds the popup's screen
				// position.
				size=g.MeasureString(headerText,font);
				textHeaderX=(int)((headerRect.Width-size.Width)/2);
				textHeaderY=(int)((headerRect.Height-size.Height)/2);
			}
			g.Dispose();
		}

		/// <summary>
		/// Greedy word wrap on single spaces: a word is appended while the measured line fits
		/// textRect.Width, otherwise the current line is stored and the word starts the next one.
		/// </summary>
		private void SplitText(string allText)
		{
			fullText.Clear();
			string		str=allText;
			string[]	arr=str.Split(' ');

			Graphics	g=Graphics.FromImage(textImage);
			SizeF		size;
			// Starting empty gives the first line a leading space. A first word that is too wide
			// stores an empty line before it, and a word wider than the area is never broken.
			string		curString="";

			foreach (string ss in arr)
			{
				size=g.MeasureString(curString+" "+ss,font);
				if (size.Width>textRect.Width)
				{
					fullText.Add(curString);
					curString=ss;
				}
				else
				{
					curString=curString+" "+ss;
				}
			}
			fullText.Add(curString);
			g.Dispose();
		}


	}
}
