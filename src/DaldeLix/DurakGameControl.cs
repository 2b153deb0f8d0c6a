/*
 * Runs a Durak-style two-player card game, human against computer, on top of the engine. It builds
 * every screen object and menu, keeps the deck, hands, discards and table as ArrayLists of
 * two-character card names, and drives the screen only by sending ScreenObjArgs messages to
 * lEngineCore. The input handlers for buttons, drops, double-clicks and keys set cardPlacedByHuman
 * and call MakeTurn. MakeTurn sends the move to HumanTurn while the human attacks or to
 * ComputerTurn while the computer attacks, and each picks an attack or defence routine by
 * currentGameAILevel. A round closes through EndHumanTurn, EndComputerTurn and its timer, or one
 * side taking the table, and these lead to NextTurn, which refills hands to six and arms
 * startGameTimer for the next attacker. Settings, statistics and money are read lazily from prop,
 * an unfinished game is written by SaveAndExit and rebuilt by LoadLastGame, and a fixed scripted
 * demo runs step by step from demoGameTimer.
 */
using System;
using System.Collections;
using CybeNex;

namespace DaldeLix
{
	/// <summary>
	/// Members used here but declared outside this class, such as prop, trump, registered,
	/// curFolder, resourceCollector, lEngineCore and the drawing, about-box and exit helpers, come
	/// from CardGameControl or its bases. The protected overrides below are how engine events reach
	/// this game.
	/// </summary>
	class DurakGameControl: CardGameControl
	{
		/// <summary>
		/// AI level locked in for the running game. StartSingleGame copies AILevel into it and
		/// StartGamblingGame forces 2, and it is saved and restored with the game, so changing the
		/// option during a game does not change the opponent. The switches in ComputerTurn,
		/// HumanTurn and GameOver act on 0, 1 and 2.
		/// </summary>
		private int currentGameAILevel = 0;
		/// <summary>
		/// True while a game is in progress or restored. Only setAcctiveGame and LoadLastGame
		/// change it. It enables the continue button and tells SaveAndExit whether to write the
		/// game. GameOver records a result only while it is true, so a second GameOver call for the
		/// same game does nothing.
		/// </summary>
		private bool activeGame = false;
		/// <summary>
		/// A value of -1 in these backing fields means "not read yet": each is filled from prop on
		/// the first get of its property below and written back by every set.
		/// </summary>
		private int aiLevel = -1;
		private int wonStupid = -1;
		private int wonNormal = -1;
		private int wonGenious = -1;
		private int lostStupid = -1;
		private int lostNormal = -1;
		private int lostGenious = -1;
		/// <summary>
		/// When nothing is stored, Money defaults to 100 and Stake to 10. Both live in the secure
		/// store under short keys.
		/// </summary>
		private int money = -1, stake = -1;
		/// <summary>
		/// Last sound state read or set through SoundOn; the setter compares against it to skip
		/// repeated messages.
		/// </summary>
		private bool soundOn;
		/// <summary>
		/// Language in use when the options menu was opened; checkLanguageChanged compares the
		/// current language with it when the menu is left.
		/// </summary>
		private string lastLanguage = "";
		/// <summary>
		/// ID of the main-menu button that gets keyboard focus whenever EnableMainMenu shows the
		/// menu. Menu buttons store themselves here, and game starts store continue_game or
		/// new_game.
		/// </summary>
		private string lastPushedInMainMenu = "new_game";
		/// <summary>
		/// Shared generator for StupidAIAttack's opening card and the random popup texts;
		/// MixStartPack creates its own Random instead.
		/// </summary>
		private Random rand;
		/// <summary>
		/// These are Windows Forms timers, so their Tick handlers run on the UI thread between
		/// other events and touch the game lists without locking. startGameTimer pauses 2 s before
		/// the attacker's first move of each round. computerEndTurnTimer keeps the finished table
		/// visible for 2 s. popupScoreTimer waits 4.7 s after a game ends, and demoGameTimer gets a
		/// new interval for each demo step.
		/// </summary>
		private System.Windows.Forms.Timer startGameTimer,computerEndTurnTimer,popupScoreTimer,demoGameTimer;
		/// <summary>
		/// When true, the computer's cards are dealt and taken face up. Both game starts set it
		/// false, so in play the computer's hand stays face down.
		/// </summary>
		private bool openGame = false;
		private bool showTips = false, showTipsSet=false;
		/// <summary>
		/// Loading form handed to InitBase; the place methods use it to report progress percentages
		/// while objects are built.
		/// </summary>
		private LoadingForm pBar;
		/// <summary>
		/// Stake dialog. The gambling_game button pushes Money and Stake into it, and
		/// StartGamblingGame reads the chosen stake back.
		/// </summary>
		private GambleOn gambleOn;
		/// <summary>
		/// 0 for a single game, 1 for a gambling game, 4 while the demo runs. GameOver,
		/// popupScoreTimer_Tick, the drop and double-click handlers and open_menu act only for the
		/// values they list.
		/// </summary>
		private int gameType;
		/// <summary>
		/// True while the human attacks this round, false while the computer attacks. MakeTurn
		/// routes on it. It changes when a round is discarded, and stays as it is when a side takes
		/// the cards.
		/// </summary>
		private bool Player1Turn = true;
		/// <summary>
		/// Who attacked in the round just closed. NextTurn lets that side draw first and then
		/// overwrites it with the new Player1Turn.
		/// </summary>
		private bool LastPlayer1Turn = true;
		/// <summary>
		/// Card the human has just played, or empty when MakeTurn runs from a timer. MakeTurn
		/// empties it again after each move that leaves the game active.
		/// </summary>
		private string cardPlacedByHuman="";
		/// <summary>
		/// Sort orders used by the AI routines: cardsComparer for trump candidates and
		/// cardsLightComparer for the rest. The routines take the first element after sorting as
		/// their default pick.
		/// </summary>
		CardsComparer2 cardsComparer=new CardsComparer2();
		CardsComparer3 cardsLightComparer=new CardsComparer3();
		/// <summary>
		/// The undealt deck. Cards are drawn from the end, so StartPack[0], which becomes the trump
		/// card after the deal, is the last card drawn.
		/// </summary>
		private ArrayList StartPack=new ArrayList();
		/// <summary>
		/// Discarded cards. The genius defence counts ranks in it.
		/// </summary>
		private ArrayList EndPack=new ArrayList();
		/// <summary>
		/// Player1Pack is the human's hand and Player2Pack the computer's. Each entry is a card ID
		/// matching one of the card objects created in placeCards.
		/// </summary>
		private ArrayList Player1Pack=new ArrayList();
		private ArrayList Player2Pack=new ArrayList();
		/// <summary>
		/// tableCard pairs in the order they were placed. AttackWaits, CheckRules and the add-card
		/// rules read its entries and their ranks.
		/// </summary>
		private ArrayList tableCards=new ArrayList();
		/// <summary>
		/// Scratch lists reused by the AI routines for trump and non-trump candidates. Each routine
		/// clears them before filling, so their contents only mean something inside the call that
		/// filled them.
		/// </summary>
		private ArrayList workTrumpPack=new ArrayList();
		private ArrayList workBeatPack=new ArrayList();
		/// <summary>
		/// EndComputerTurn sets this false so SetActiveButton does not offer the take button during
		/// the pause before the table is cleared. EndHumanTurn and both game starts set it back to
		/// true.
		/// </summary>
		private bool takeCanBeShown=true;
		/// <summary>
		/// True after the computer has given up a defence while the human still holds cards of a
		/// rank on the table. In this mode drops and double-clicks go to TakeAdditionalCard instead
		/// of MakeTurn, and pass_turn makes the computer take at once.
		/// </summary>
		private bool takeAdditionalMode=false;
		/// <summary>
		/// Number of extra cards the human may still add in that mode. TakeAdditionalCard counts it
		/// down, and the computer takes the table when it reaches zero.
		/// </summary>
		private int some2add;
		/// <summary>
		/// Index of the next demo step run by demoGameTimer_Tick; DemoGame resets it to 0.
		/// </summary>
		private int demoCycle;

		/// <summary>
		/// Only creates and wires the four timers, none of them enabled. Screen objects, settings
		/// and a saved game are set up later in InitBase.
		/// </summary>
		public DurakGameControl(ref EngineCore ec, string fn):base(ref ec, fn)
		{	
			applicationCode="21";
            rand=new Random();
			openGame=false;
			startGameTimer=new System.Windows.Forms.Timer();
			// Each timer is used one shot at a time: every Tick handler sets Enabled false before
			// acting, and game code re-enables it when the next wait begins.
			startGameTimer.Interval=2000;
			startGameTimer.Tick+=new EventHandler(startGameTimer_Tick);
			computerEndTurnTimer=new System.Windows.Forms.Timer();
			computerEndTurnTimer.Interval=2000;
			computerEndTurnTimer.Tick+=new EventHandler(computerEndTurnTimer_Tick);
			popupScoreTimer=new System.Windows.Forms.Timer();
			popupScoreTimer.Interval=4700;
			popupScoreTimer.Tick+=new EventHandler(popupScoreTimer_Tick);
			demoGameTimer=new System.Windows.Forms.Timer();
			demoGameTimer.Tick+=new EventHandler(demoGameTimer_Tick);
			// This interval is only a starting value; DemoGame and each demo step set their own
			// before enabling the timer.
			demoGameTimer.Interval=4000;
		}

		#region init
		
		/// <summary>
		/// Builds the whole scene in a fixed order. The menus from placeMenuObjects and the sounds
		/// from loadSound must exist before loadParameters sends them settings and starts the
		/// background loop. The 36 card objects from placeCards must exist before LoadLastGame lays
		/// a saved game out with them. setAcctiveGame runs last so the continue button matches
		/// whatever LoadLastGame found.
		/// </summary>
		public override void InitBase(ref LoadingForm pb)
		{
			base.InitBase(ref pb);
			pBar=pb;
			
			InitLang("DaldeLix");
			
			pBar.SetProcent(5);
			placeBackground();
			pBar.SetProcent(8);
			InitGameControl();
			pBar.SetProcent(10);
			placeMenuObjects();
			placeCards();
			pBar.SetProcent(80);
			loadSound();
			pBar.SetProcent(85);
			loadParameters();
			pBar.SetProcent(90);
			LoadLastGame();
			pBar.SetProcent(99);
			placeAboutBox();             
			setAcctiveGame(activeGame);
			pBar.SetProcent(100);
			// The main menu appears only when the inherited registered flag is true; otherwise
			// InitBase ends with no menu shown.
			if(registered)
			{
				EnableMainMenu(true);
			}

		}

		/// <summary>
		/// Keeps the activeGame flag and the continue_game button in step. Every change of the flag
		/// outside LoadLastGame goes through here.
		/// </summary>
		private void setAcctiveGame(bool act)
		{
			activeGame=act;
			ScreenObjArgs soa=new ScreenObjArgs();
			if(act)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="continue_game:action:enable";
				lEngineCore.gameControlEvents(soa);
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="continue_game:action:disable";
				lEngineCore.gameControlEvents(soa);
			}

		}
		
		/// <summary>
		/// Lazily loaded from the secure store: the first get reads key "m", stores 100 when the
		/// key is missing, and caches the result. Every set writes through at once, so Money-=Stake
		/// in StartGamblingGame is already saved when the game starts.
		/// </summary>
		private int Money
		{
			get
			{
				if(money==-1)
				{
					int value;
					if(!prop.getSecureValue("m",out value))
					{
						value=100;
						prop.setSecureValue("m",value);
					}
					money=value;
				}
				return money;
			}
			set
			{
				money=value;
				prop.setSecureValue("m",money);
			}
		}
		
		/// <summary>
		/// Same pattern as Money, with key "s" and a default of 10. The gambling_game button clamps
		/// it to Money before showing the stake dialog, and StartGamblingGame takes the dialog's
		/// value.
		/// </summary>
		private int Stake
		{
			get
			{
				if(stake==-1)
				{
					int value;
					if(!prop.getSecureValue("s",out value))
					{
						value=10;
						prop.setSecureValue("s",value);
					}
					stake=value;
				}
				return stake;
			}
			set
			{
				stake=value;
				prop.setSecureValue("s",stake);
			}
		}

		/// <summary>
		/// The win and loss counters per AI level follow the same lazy pattern with a default of 0.
		/// Because ++ goes through get and then set, each increment in GameOver is written to the
		/// store right away.
		/// </summary>
		private int WonStupid
		{
			get
			{
				if(wonStupid==-1)
				{
					int value;
					if(!prop.getSecureValue("won_stupid",out value))
					{
						value=0;
						prop.setSecureValue("won_stupid",value);
					}
					wonStupid=value;
				}
				return wonStupid;
			}
			set
			{
				wonStupid=value;
				prop.setSecureValue("won_stupid",wonStupid);
			}
		}
		
		private int WonNormal
		{
			get
			{
				if(wonNormal==-1)
				{
					int value;
					if(!prop.getSecureValue("won_normal",out value))
					{
						value=0;
						prop.setSecureValue("won_normal",value);
					}
					wonNormal=value;
				}
				return wonNormal;
			}
			set
			{
				wonNormal=value;
				prop.setSecureValue("won_normal",wonNormal);
			}
		}

		private int WonGenious
		{
			get
			{
				if(wonGenious==-1)
				{
					int value;
					if(!prop.getSecureValue("won_genious",out value))
					{
						value=0;
						prop.setSecureValue("won_genious",value);
					}
					wonGenious=value;
				}
				return wonGenious;
			}
			set
			{
				wonGenious=value;
				prop.setSecureValue("won_genious",wonGenious);
			}
		}

		private int LostStupid
		{
			get
			{
				if(lostStupid==-1)
				{
					int value;
					if(!prop.getSecureValue("lost_stupid",out value))
					{
						value=0;
						prop.setSecureValue("lost_stupid",value);
					}
					lostStupid=value;
				}
				return lostStupid;
			}
			set
			{
				lostStupid=value;
				prop.setSecureValue("lost_stupid",lostStupid);
			}
		}

		private int LostNormal
		{
			get
			{
				if(lostNormal==-1)
				{
					int value;
					if(!prop.getSecureValue("lost_normal",out value))
					{
						value=0;
						prop.setSecureValue("lost_normal",value);
					}
					lostNormal=value;
				}
				return lostNormal;
			}
			set
			{
				lostNormal=value;
				prop.setSecureValue("lost_normal",lostNormal);
			}
		}

		private int LostGenious
		{
			get
			{
				if(lostGenious==-1)
				{
					int value;
					if(!prop.getSecureValue("lost_genious",out value))
					{
						value=0;
						prop.setSecureValue("lost_genious",value);
					}
					lostGenious=value;
				}
				return lostGenious;
			}
			set
			{
				lostGenious=value;
				prop.setSecureValue("lost_genious",lostGenious);
			}
		}
		
		/// <summary>
		/// The getter defaults to 0 when nothing is stored. The setter writes only values 0 to 3
		/// that differ from the cached one; any other value is ignored and the old level stays.
		/// </summary>
		private int AILevel
		{
			get
			{
				if(aiLevel==-1)
				{
					int value;
					if(!prop.getSecureValue("ai_level",out value))
					{
						value=0;
						prop.setSecureValue("ai_level",value);
					}
					aiLevel=value;
				}
				return aiLevel;
			}
			set
			{
				if(value!=aiLevel)
				{
					if(value == 0 || value == 1 || value == 2 || value == 3)
					{
						aiLevel = value;
						prop.setSecureValue("ai_level",aiLevel);
					}
				}
			}
		}
		
		/// <summary>
		/// Defaults to true when nothing is stored, and the setter writes only on a change. The
		/// popup helpers check it, so turning tips off silences in-game hints and makes a single
		/// game show its score at once.
		/// </summary>
		private bool TipsOn
		{
			get
			{
				if(!showTipsSet)
				{
					bool value;
					if(!prop.getValue("tips_on",out value))
					{
						value=true;
						prop.setValue("tips_on",value);
					}
					showTips=value;
				}
				return showTips;
			}
			set
			{
				if(value!=showTips)
				{
					showTips = value;
					prop.setValue("tips_on",showTips);
				}
			}
		}

		/// <summary>
		/// Unlike the other properties, this getter re-reads the stored flag on every call and
		/// sends BREAK_SILENCE or SET_SILENCE to the "sounds" group each time. Merely reading
		/// SoundOn therefore applies the sound state, and loadParameters relies on this at startup.
		/// The setter writes and notifies only when the value changes.
		/// </summary>
		private bool SoundOn
		{
			get
			{
				bool value;
				if(!prop.getValue("sound_on",out value))
				{
					value=true;
					prop.setValue("sound_on",value);
				}
				soundOn=value;
				if(soundOn)
				{
					ScreenObjArgs so=new ScreenObjArgs();
					so.screenEvent=screenObject.objectEvent.Message;
					so.message="g.sounds:BREAK_SILENCE";
					lEngineCore.gameControlEvents(so);
				}
				else
				{
					ScreenObjArgs so=new ScreenObjArgs();
					so.screenEvent=screenObject.objectEvent.Message;
					so.message="g.sounds:SET_SILENCE";
					lEngineCore.gameControlEvents(so);
				}
				return soundOn;
			}
			set
			{
				if(value!=soundOn)
				{
					soundOn = value;
					prop.setValue("sound_on",soundOn);
					if(soundOn)
					{
						ScreenObjArgs so=new ScreenObjArgs();
						so.screenEvent=screenObject.objectEvent.Message;
						so.message="g.sounds:BREAK_SILENCE";
						lEngineCore.gameControlEvents(so);
					}
					else
					{
						ScreenObjArgs so=new ScreenObjArgs();
						so.screenEvent=screenObject.objectEvent.Message;
						so.message="g.sounds:SET_SILENCE";
						lEngineCore.gameControlEvents(so);
					}
				}
			}
		}
		
		/// <summary>
		/// Pushes the stored settings into the option controls built by placeMenuObjects, and
		/// starts the looping background sound when sound is on. The AI list is selected by its
		/// localized text, matching how ListDataChanged maps the text back to a level.
		/// </summary>
		private void loadParameters()
		{
			ScreenObjArgs soa;
			if(SoundOn)
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="back_sound:PLAY:LOOP";
				lEngineCore.gameControlEvents(soa);
				
				soa=new ScreenObjArgs();
                soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="sound_on:SET:true";
                lEngineCore.gameControlEvents(soa);
			}
			else
            {
            	soa=new ScreenObjArgs();
                soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="sound_on:SET:false";
                lEngineCore.gameControlEvents(soa);                
            }
			
			if(TipsOn)
			{
            	soa=new ScreenObjArgs();
                soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="tips_on:SET:true";
                lEngineCore.gameControlEvents(soa);
			}
			else
            {
            	soa=new ScreenObjArgs();
                soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="tips_on:SET:false";
                lEngineCore.gameControlEvents(soa);                
            }
			
			soa=new ScreenObjArgs();
            soa.screenEvent=screenObject.objectEvent.Message;
			// The language list shows the names MultiLang.AvailableLanguages returns, so the
			// current language is selected by that same name.
			soa.message="language:SELECTED:"+MultiLang.GetLanguage();
            lEngineCore.gameControlEvents(soa);
			
			string temp="";
			// Levels 0, 1 and 2 map to the three list entries. For any other value temp stays
			// empty, and that empty text is sent as the selection.
			switch(AILevel)
			{
				case 0: 
					temp=MultiLang.Item("stupid");
					break;
				case 1:
					temp=MultiLang.Item("normal");
					break;
				case 2:
					temp=MultiLang.Item("genious");
					break;
			}
			soa=new ScreenObjArgs();
            soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="ai:SELECTED:"+temp;
            lEngineCore.gameControlEvents(soa);			
		}

		/// <summary>
		/// Registers each sound only if its file exists in curFolder's sound folder. A missing file
		/// leaves that ID unregistered, and later PLAY or STOP messages name these IDs.
		/// </summary>
		private void loadSound()
		{
			screenObject temp;	
			// The same playMP3Object type is used for the .mp3 loop and for the .wav effects.
			string fname=curFolder+"sound\\background1.mp3";
			if(System.IO.File.Exists(fname))
			{
				playMP3Object back=new playMP3Object("back_sound","sounds",ref lEngineCore,fname);
				temp=back;
				lEngineCore.AddObject(ref temp);
			}
			fname=curFolder+"sound\\sound.wav";
			if(System.IO.File.Exists(fname))
			{
				playMP3Object menu=new playMP3Object("menu_select","sounds",ref lEngineCore,fname);
				temp=menu;
				lEngineCore.AddObject(ref temp);
			}
			fname=curFolder+"sound\\s2.wav";
			if(System.IO.File.Exists(fname))
			{
				playMP3Object menu=new playMP3Object("switch_item","sounds",ref lEngineCore,fname);
				temp=menu;
				lEngineCore.AddObject(ref temp);
			}
			fname=curFolder+"sound\\s3.wav";
			if(System.IO.File.Exists(fname))
			{
				playMP3Object menu=new playMP3Object("place_card","sounds",ref lEngineCore,fname);
				temp=menu;
				lEngineCore.AddObject(ref temp);
			}
		}

		/// <summary>
		/// Rebuilds an unfinished game saved by SaveAndExit. Each pack is stored as a count plus
		/// one string of two-character card IDs, so "c6hq" with count 2 gives "c6" and "hq". Any
		/// exception while reading or cutting the strings, for example a count larger than the
		/// string holds, lands in the catch and leaves activeGame false.
		/// </summary>
		private void LoadLastGame()
		{
			bool last_game;
			if(!prop.getValue("active_game",out last_game))
			{
				activeGame=false;
			}
			else
			{
				if(last_game==true)
				{
					try
					{
						string temp;
						int count;
						prop.getValue("start_pack_count",out count);
						prop.getValue("start_pack",out temp);
						StartPack.Clear();
						for(int i=0; i<count;i++)
						{
							StartPack.Add(temp.Substring(i*2,2));
						}
						prop.getValue("end_pack_count",out count);
						prop.getValue("end_pack",out temp);
						EndPack.Clear();
						for(int i=0; i<count;i++)
						{
							EndPack.Add(temp.Substring(i*2,2));
						}
						prop.getValue("player1_pack_count",out count);
						prop.getValue("player1_pack",out temp);
						Player1Pack.Clear();
						for(int i=0; i<count;i++)
						{
							Player1Pack.Add(temp.Substring(i*2,2));
						}
						prop.getValue("player2_pack_count",out count);
						prop.getValue("player2_pack",out temp);
						Player2Pack.Clear();
						for(int i=0; i<count;i++)
						{
							Player2Pack.Add(temp.Substring(i*2,2));
						}
						prop.getValue("table_cards_count",out count);
						prop.getValue("table_cards",out temp);
						tableCards.Clear();
						// Each table entry takes four characters, the human's card and then the
						// computer's, with "__" standing for an empty side. "__b7" restores a
						// computer card "b7" that the human has not answered.
						for(int i=0; i<count;i++)
						{
							tableCard tcard=new tableCard();
							tcard.player1=temp.Substring(i*4,2);
							if(tcard.player1=="__")
								tcard.player1="";
							tcard.player2=temp.Substring(i*4+2,2);
							if(tcard.player2=="__")
								tcard.player2="";
							tableCards.Add(tcard);
						}
						prop.getValue("player1_turn",out Player1Turn);
						prop.getValue("last_player1_turn",out LastPlayer1Turn);
						// trump is filled straight from the store, so the card ID that
						// SetAndShowTrump uses below comes from here.
						prop.getValue("trump",out trump);
						prop.getSecureValue("current_ai",out currentGameAILevel);
						prop.getSecureValue("gt",out gameType);
						// No human move is pending after a restore; the continue_game button
						// starts the computer's move if it was the computer's turn.
						cardPlacedByHuman="";
						activeGame=true;
					}
					catch
					{
						activeGame=false;
					}
				}
				else
				{
					activeGame=false;
				}
			}
			// Lays the restored state out on screen. Both hands go to their pools and the trump is
			// shown. Each table card is raised to zorder 1, opened, stood upright and handed to
			// the card table on its owner's side, and the discards are moved away.
			if(activeGame)
			{
				MoveCardsToPlayers(true);
				SetAndShowTrump();
				foreach(tableCard tcard in tableCards)
				{
					if(tcard.player1!="")
					{
						ScreenObjArgs sa=new ScreenObjArgs();
						sa.screenEvent=screenObject.objectEvent.ZOrder;
						sa.zorder=1;
						sa.message=tcard.player1;
						lEngineCore.processObjectEvent(sa);
						ScreenObjArgs soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message=tcard.player1+":OPEN_CARD";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message=tcard.player1+":SET_VERTICAL";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="card_table:TAKE_PLAYER1_CARD:"+tcard.player1;
						lEngineCore.gameControlEvents(soa);
					}
					if(tcard.player2!="")
					{
						ScreenObjArgs sa=new ScreenObjArgs();
						sa.screenEvent=screenObject.objectEvent.ZOrder;
						sa.zorder=1;
						sa.message=tcard.player2;
						lEngineCore.processObjectEvent(sa);
						ScreenObjArgs soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message=tcard.player2+":OPEN_CARD";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message=tcard.player2+":SET_VERTICAL";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="card_table:TAKE_PLAYER2_CARD:"+tcard.player2;
						lEngineCore.gameControlEvents(soa);
					}
				}
				// Discards travel to x -100 at half the window height, the same spot
				// MoveCardsAwayFromTable uses.
				foreach(string answCard in EndPack)
				{
					ScreenObjArgs soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=answCard+":MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
				}
			}
		}

		/// <summary>
		/// Starts with empty lists and no trump before any object exists, so code run during the
		/// rest of InitBase never meets null packs.
		/// </summary>
		private void InitGameControl()
		{
			StartPack=new ArrayList();
			EndPack=new ArrayList();
			Player1Pack=new ArrayList();
			Player2Pack=new ArrayList();
			tableCards=new ArrayList();
			trump="";
		}
		
		/// <summary>
		/// Creates the in-game controls (menu, pass and take buttons, side pictures, trump mark,
		/// card table and the two hand pools) and then the 36 card objects, reporting progress from
		/// 24 to 78 percent. Each card object's ID equals the card name used in the packs, which is
		/// how messages such as "c6:OPEN_CARD" reach the right card. MoveCardsToBase then stacks
		/// all cards face down at the deck position.
		/// </summary>
		private void placeCards()
		{
			screenObject temp;
			
			GameButton open_menu=new GameButton("open_menu","game_objects",ref lEngineCore,"open_menu",2);
			temp=open_menu;
			lEngineCore.AddObject(ref temp);
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("open_menu");
			soa.Y=resourceCollector.getY("open_menu");
			soa.message="open_menu:XY";
			lEngineCore.gameControlEvents(soa);

			GameButton pass_turn=new GameButton("pass_turn","game_objects",ref lEngineCore,"pass_turn",2);
			temp=pass_turn;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("pass_turn");
			soa.Y=resourceCollector.getY("pass_turn");
			soa.message="pass_turn:XY";
			lEngineCore.gameControlEvents(soa);

			GameButton take_cards=new GameButton("take_cards","game_objects",ref lEngineCore,"take_cards",2);
			temp=take_cards;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("take_cards");
			soa.Y=resourceCollector.getY("take_cards");
			soa.message="take_cards:XY";
			lEngineCore.gameControlEvents(soa);

			GamePicture smallleft=new GamePicture("small_left","game_objects1",ref lEngineCore,"small_left",
				resourceCollector.getX("small_left"),resourceCollector.getY("small_left"),2);
			temp=smallleft;
			lEngineCore.AddObject(ref temp);
			
			GamePicture smallright=new GamePicture("small_right","game_objects1",ref lEngineCore,"small_right",
				resourceCollector.getX("small_right"),resourceCollector.getY("small_right"),2);
			temp=smallright;
			lEngineCore.AddObject(ref temp);
			
			// This local named trump hides the inherited trump card field inside placeCards. It is
			// the trump mark object with ID "trump", not a card.
			TrumpCard trump=new TrumpCard("trump","game_objects",ref lEngineCore,2);
			temp=trump;
			lEngineCore.AddObject(ref temp);

			CardTable cardTable=new CardTable("card_table","game_objects",ref lEngineCore,"card_table","cj","up_down","left_right",2);
			temp=cardTable;
			lEngineCore.AddObject(ref temp);

			// top_card_pool holds the computer's hand and bottom_card_pool the human's.
			// MoveCardsToPlayers, the Add methods and the take methods fill them from the matching
			// pack.
			CardPool topcardPool=new CardPool("top_card_pool","game_objects",ref lEngineCore,"top_card_pool","card_template",false,2);
			temp=topcardPool;
			lEngineCore.AddObject(ref temp);

			CardPool botcardPool=new CardPool("bottom_card_pool","game_objects",ref lEngineCore,"bottom_card_pool","card_template",true,2);
			temp=botcardPool;
			lEngineCore.AddObject(ref temp);
	
			pBar.SetProcent(24);
			// In a card ID the first character is the suit, compared against trump[0], and the
			// second is the rank, compared when cards are added to the table. The IDs here must
			// match the names in InitCardsPacks exactly.
			Card c6=new Card("c6","card_objects",ref lEngineCore,"c6","backside",3);
			temp=c6;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(26);
			Card c7=new Card("c7","card_objects",ref lEngineCore,"c7","backside",3);
			temp=c7;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(28);
			Card c8=new Card("c8","card_objects",ref lEngineCore,"c8","backside",3);
			temp=c8;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(29);
			Card c9=new Card("c9","card_objects",ref lEngineCore,"c9","backside",3);
			temp=c9;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(31);
			Card cT=new Card("c0","card_objects",ref lEngineCore,"c0","backside",3);
			temp=cT;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(32);
			Card cj=new Card("cj","card_objects",ref lEngineCore,"cj","backside",3);
			temp=cj;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(34);
			Card cq=new Card("cq","card_objects",ref lEngineCore,"cq","backside",3);
			temp=cq;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(35);
			Card ck=new Card("ck","card_objects",ref lEngineCore,"ck","backside",3);
			temp=ck;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(36);
			Card ca=new Card("ca","card_objects",ref lEngineCore,"ca","backside",3);
			temp=ca;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(38);
			Card d6=new Card("b6","card_objects",ref lEngineCore,"b6","backside",3);
			temp=d6;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(40);
			Card d7=new Card("b7","card_objects",ref lEngineCore,"b7","backside",3);
			temp=d7;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(41);
			Card d8=new Card("b8","card_objects",ref lEngineCore,"b8","backside",3);
			temp=d8;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(43);
			Card d9=new Card("b9","card_objects",ref lEngineCore,"b9","backside",3);
			temp=d9;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(44);
			Card dT=new Card("b0","card_objects",ref lEngineCore,"b0","backside",3);
			temp=dT;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(46);
			Card dj=new Card("bj","card_objects",ref lEngineCore,"bj","backside",3);
			temp=dj;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(47);
			Card dq=new Card("bq","card_objects",ref lEngineCore,"bq","backside",3);
			temp=dq;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(49);
			Card dk=new Card("bk","card_objects",ref lEngineCore,"bk","backside",3);
			temp=dk;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(50);
			Card da=new Card("ba","card_objects",ref lEngineCore,"ba","backside",3);
			temp=da;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(52);
			Card h6=new Card("h6","card_objects",ref lEngineCore,"h6","backside",3);
			temp=h6;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(53);
			Card h7=new Card("h7","card_objects",ref lEngineCore,"h7","backside",3);
			temp=h7;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(55);
			Card h8=new Card("h8","card_objects",ref lEngineCore,"h8","backside",3);
			temp=h8;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(56);
			Card h9=new Card("h9","card_objects",ref lEngineCore,"h9","backside",3);
			temp=h9;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(58);
			Card hT=new Card("h0","card_objects",ref lEngineCore,"h0","backside",3);
			temp=hT;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(59);
			Card hj=new Card("hj","card_objects",ref lEngineCore,"hj","backside",3);
			temp=hj;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(61);
			Card hq=new Card("hq","card_objects",ref lEngineCore,"hq","backside",3);
			temp=hq;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(62);
			Card hk=new Card("hk","card_objects",ref lEngineCore,"hk","backside",3);
			temp=hk;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(64);
			Card ha=new Card("ha","card_objects",ref lEngineCore,"ha","backside",3);
			temp=ha;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(66);
			Card p6=new Card("p6","card_objects",ref lEngineCore,"p6","backside",3);
			temp=p6;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(68);
			Card p7=new Card("p7","card_objects",ref lEngineCore,"p7","backside",3);
			temp=p7;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(69);
			Card p8=new Card("p8","card_objects",ref lEngineCore,"p8","backside",3);
			temp=p8;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(70);
			Card p9=new Card("p9","card_objects",ref lEngineCore,"p9","backside",3);
			temp=p9;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(72);
			Card pT=new Card("p0","card_objects",ref lEngineCore,"p0","backside",3);
			temp=pT;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(73);
			Card pj=new Card("pj","card_objects",ref lEngineCore,"pj","backside",3);
			temp=pj;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(75);
			Card pq=new Card("pq","card_objects",ref lEngineCore,"pq","backside",3);
			temp=pq;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(76);
			Card pk=new Card("pk","card_objects",ref lEngineCore,"pk","backside",3);
			temp=pk;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(78);
			Card pa=new Card("pa","card_objects",ref lEngineCore,"pa","backside",3);
			temp=pa;
			lEngineCore.AddObject(ref temp);
			// Run once here so every card starts face down at the deck spot before any game is
			// laid out.
			MoveCardsToBase();
		}

		/// <summary>
		/// Sends four messages to the whole card_objects group: every card moves to the card_pack
		/// position, becomes unmovable, stands upright and turns face down. Game starts call it to
		/// gather all cards before dealing.
		/// </summary>
		private void MoveCardsToBase()
		{
			ScreenObjArgs sa=new ScreenObjArgs();
			sa.screenEvent=screenObject.objectEvent.Message;
			sa.X=resourceCollector.getX("card_pack");
			sa.Y=resourceCollector.getY("card_pack");
			sa.message="g.card_objects:XY";
			lEngineCore.gameControlEvents(sa);
			sa=new ScreenObjArgs();
			sa.screenEvent=screenObject.objectEvent.Message;
			sa.message="g.card_objects:action:unmovable";
			lEngineCore.gameControlEvents(sa);
			sa=new ScreenObjArgs();
			sa.screenEvent=screenObject.objectEvent.Message;
			sa.message="g.card_objects:SET_VERTICAL";
			lEngineCore.gameControlEvents(sa);
			sa=new ScreenObjArgs();
			sa.screenEvent=screenObject.objectEvent.Message;
			sa.message="g.card_objects:CLOSE_CARD";
			lEngineCore.gameControlEvents(sa);
		}

		/// <summary>
		/// Makes all card objects visible. SetAndShowTrump and DemoGame call it before laying cards
		/// out.
		/// </summary>
		private void ShowCards()
		{
			ScreenObjArgs sa=new ScreenObjArgs();
			sa.screenEvent=screenObject.objectEvent.Message;
			sa.message="g.card_objects:action:visible";
			lEngineCore.gameControlEvents(sa);
		}

		/// <summary>
		/// Builds the main, new-game and options menus plus the gamble dialog and the score window.
		/// Each button's position is its menu background's position plus an offset from
		/// resourceCollector. With main_menu_back at (100, 50) and a new_game_menu_button offset of
		/// (20, 30), the new_game button lands at (120, 80). Button texts are taken from MultiLang
		/// once, here.
		/// </summary>
		private void placeMenuObjects()
		{
			screenObject temp;
			ScreenObjArgs soa;
			int mainMenuX=resourceCollector.getX("main_menu_back");
			int mainMenuY=resourceCollector.getY("main_menu_back");

			GamePicture rect=new GamePicture("main_menu_back","main_menu",ref lEngineCore,"main_menu_back",mainMenuX,mainMenuY,6);
			temp=rect;
			lEngineCore.AddObject(ref temp);

			// The button ID new_game is also the name ButtonPushed switches on and the
			// key-navigation ring uses; the same holds for every menu button ID below.
			GameButton ba=new GameButton("new_game","main_menu",ref lEngineCore,MultiLang.Item("new_game"),"new_game_menu_button",6);
			temp=ba;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("new_game_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("new_game_menu_button");
			soa.message="new_game:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(11);

			GameButton bb2=new GameButton("continue_game","main_menu",ref lEngineCore,MultiLang.Item("continue_game"),"continue_menu_button",6);
			temp=bb2;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("continue_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("continue_menu_button");
			soa.message="continue_game:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(12);
			
			GameButton bb=new GameButton("options","main_menu",ref lEngineCore,MultiLang.Item("options"),"options_menu_button",6);
			temp=bb;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("options_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("options_menu_button");
			soa.message="options:XY";
			lEngineCore.gameControlEvents(soa);
			bb2=new GameButton("score","main_menu",ref lEngineCore,MultiLang.Item("score"),"score_menu_button",6);
			temp=bb2;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("score_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("score_menu_button");
			soa.message="score:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(13);
			
			GameButton bc=new GameButton("help","main_menu",ref lEngineCore,MultiLang.Item("help"),"help_menu_button",6);
			temp=bc;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("help_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("help_menu_button");
			soa.message="help:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(14);

			GameButton bd=new GameButton("exit","main_menu",ref lEngineCore,MultiLang.Item("exit"),"exit_menu_button",6);
			temp=bd;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=mainMenuX+resourceCollector.getX("exit_menu_button");
			soa.Y=mainMenuY+resourceCollector.getY("exit_menu_button");
			soa.message="exit:XY";
			lEngineCore.gameControlEvents(soa);
			
			int nmeMenuX=resourceCollector.getX("new_game_menu_back");
			int nmeMenuY=resourceCollector.getY("new_game_menu_back");			
			rect=new GamePicture("menu_back","new_game_menu",ref lEngineCore,"new_game_menu_back",nmeMenuX,nmeMenuY,6);
			temp=rect;
			lEngineCore.AddObject(ref temp);
			GameButton ngc=new GameButton("single_game","new_game_menu",ref lEngineCore,MultiLang.Item("single_game"),"single_game_menu_button",6);
			temp=ngc;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(15);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("single_game_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("single_game_menu_button");
			soa.message="single_game:XY";
			lEngineCore.gameControlEvents(soa);
			
			GameButton ngd=new GameButton("gambling_game","new_game_menu",ref lEngineCore,MultiLang.Item("gambling_game"),"gambling_game_menu_button",6);
			temp=ngd;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("gambling_game_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("gambling_game_menu_button");
			soa.message="gambling_game:XY";
			lEngineCore.gameControlEvents(soa);
			
			GameButton nge=new GameButton("network_game","new_game_menu",ref lEngineCore,MultiLang.Item("network_game"),"network_game_menu_button",6);
			temp=nge;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("network_game_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("network_game_menu_button");
			soa.message="network_game:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(16);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			// The network and bluetooth entries are created and then disabled right away, so they
			// show in the menu but cannot be chosen.
			soa.message="network_game:action:disable";
			lEngineCore.gameControlEvents(soa);

			// Kept in a field because the gambling_game button and StartGamblingGame read and
			// write its Limit and Stake.
			gambleOn=new GambleOn("gamble_on","gamble_on",ref lEngineCore);
			temp=gambleOn;
			lEngineCore.AddObject(ref temp);

			GameButton loadButt=new GameButton("bluetooth_game","new_game_menu",ref lEngineCore,MultiLang.Item("bluetooth_game"),"bluetooth_game_menu_button",6);
			temp=loadButt;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("bluetooth_game_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("bluetooth_game_menu_button");
			soa.message="bluetooth_game:XY";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bluetooth_game:action:disable";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(17);

			GameButton ngf=new GameButton("demo_game","new_game_menu",ref lEngineCore,MultiLang.Item("demo_game"),"demo_game_menu_button",6);
			temp=ngf;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("demo_game_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("demo_game_menu_button");
			soa.message="demo_game:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(18);

			GameButton ngb=new GameButton("new_game_back","new_game_menu",ref lEngineCore,MultiLang.Item("back"),"new_game_back_menu_button",6);
			temp=ngb;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=nmeMenuX+resourceCollector.getX("new_game_back_menu_button");
			soa.Y=nmeMenuY+resourceCollector.getY("new_game_back_menu_button");
			soa.message="new_game_back:XY";
			lEngineCore.gameControlEvents(soa);

			int opMenuX=resourceCollector.getX("options_menu_back");
			int opMenuY=resourceCollector.getY("options_menu_back");			
			rect=new GamePicture("menu_options","options_menu",ref lEngineCore,"options_menu_back",opMenuX,opMenuY,6);
			temp=rect;
			lEngineCore.AddObject(ref temp);
			pBar.SetProcent(19);

			GameButton opb=new GameButton("options_back","options_menu",ref lEngineCore,MultiLang.Item("back"),"options_back_menu_button",6);
			temp=opb;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("options_back_menu_button");
			soa.Y=opMenuY+resourceCollector.getY("options_back_menu_button");
			soa.message="options_back:XY";
			lEngineCore.gameControlEvents(soa);
			
			// The list order stupid, normal, genious matches AI levels 0, 1 and 2; ListDataChanged
			// turns a selected text back into that number.
			ArrayList ai_menu=new ArrayList();
			ai_menu.Add(MultiLang.Item("stupid"));
			ai_menu.Add(MultiLang.Item("normal"));
			ai_menu.Add(MultiLang.Item("genious"));
			GameListBox aim=new GameListBox("ai","options_menu",ref lEngineCore,ai_menu,"ai_menu_list",6);
			temp=aim;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("ai_menu_list");
			soa.Y=opMenuY+resourceCollector.getY("ai_menu_list");
			soa.message="ai:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(20);

			GameCheckBox soundon=new GameCheckBox("sound_on","options_menu",ref lEngineCore,MultiLang.Item("sound"),"sound_on_checkbox",6);
			temp=soundon;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("sound_on_checkbox");
			soa.Y=opMenuY+resourceCollector.getY("sound_on_checkbox");
			soa.message="sound_on:XY";
			lEngineCore.gameControlEvents(soa);
			GameCheckBox tipsOn=new GameCheckBox("tips_on","options_menu",ref lEngineCore,MultiLang.Item("tips"),"tips_on_checkbox",6);
			temp=tipsOn;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("tips_on_checkbox");
			soa.Y=opMenuY+resourceCollector.getY("tips_on_checkbox");
			soa.message="tips_on:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(21);
			GameLabel ai_label=new GameLabel("ai_label","options_menu",ref lEngineCore,MultiLang.Item("ai"),"ai_label",6);
			temp=ai_label;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("ai_label");
			soa.Y=opMenuY+resourceCollector.getY("ai_label");
			soa.message="ai_label:XY";
			lEngineCore.gameControlEvents(soa);

			// This label's text is the fixed word "Language" rather than a MultiLang item.
			ai_label=new GameLabel("lang_label","options_menu",ref lEngineCore,"Language","lang_label",6);
			temp=ai_label;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("lang_label");
			soa.Y=opMenuY+resourceCollector.getY("lang_label");
			soa.message="lang_label:XY";
			lEngineCore.gameControlEvents(soa);

			ai_label=new GameLabel("options_label","options_menu",ref lEngineCore,MultiLang.Item("options"),"options_label",6);
			temp=ai_label;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("options_label");
			soa.Y=opMenuY+resourceCollector.getY("options_label");
			soa.message="options_label:XY";
			lEngineCore.gameControlEvents(soa);

			pBar.SetProcent(22);
			ArrayList lang_menu=new ArrayList();					
			// The language list offers whatever MultiLang reports as available, and the chosen
			// text goes straight to MultiLang.SetLanguage.
			string[] langs=MultiLang.AvailableLanguages();
			foreach(string s in langs)
			{
				lang_menu.Add(s);
			}
			GameListBox langm=new GameListBox("language","options_menu",ref lEngineCore,lang_menu,"lang_menu_list",6);
			temp=langm;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=opMenuX+resourceCollector.getX("lang_menu_list");
			soa.Y=opMenuY+resourceCollector.getY("lang_menu_list");
			soa.message="language:XY";
			lEngineCore.gameControlEvents(soa);
			pBar.SetProcent(23);
			// The score window is filled later by popupScore's SHOW_SCORE message. Pushing it
			// raises ButtonPushed "score_window", which hides the game and shows the main menu.
			Score sc=new Score("score_window","score_window",ref lEngineCore,9);
			temp=sc;
			lEngineCore.AddObject(ref temp);
		}
		#endregion
		
		#region disposition
		
		/// <summary>
		/// Showing the game objects also focuses the human's hand and re-runs SetActiveButton, so
		/// the pass and take buttons match the current table rather than all showing with their
		/// group.
		/// </summary>
		private void EnableGameObjects(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.game_objects:action:visible";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="bottom_card_pool:SET_KEYSELECTED";
				lEngineCore.gameControlEvents(soa);
				SetActiveButton();
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.game_objects:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Enables or disables input on every card object as a group. The menu handlers pair it
		/// with EnableGameObjects.
		/// </summary>
		private void EnableCardObjects(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.card_objects:action:enable";
				lEngineCore.gameControlEvents(soa);
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.card_objects:action:disable";
				lEngineCore.gameControlEvents(soa);
			}
		}
		
		/// <summary>
		/// Showing the options menu gives keyboard focus to options_back, where the options key
		/// ring starts.
		/// </summary>
		private void EnableOptionsMenu(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.options_menu:action:visible";
				lEngineCore.gameControlEvents(soa);	
				soa=new ScreenObjArgs();		
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="options_back:SET_KEYSELECTED";
				lEngineCore.gameControlEvents(soa);				
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.options_menu:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Showing the new-game menu gives keyboard focus to single_game.
		/// </summary>
		private void EnableNewGameMenu(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.new_game_menu:action:visible";
				lEngineCore.gameControlEvents(soa);		
				soa=new ScreenObjArgs();		
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="single_game:SET_KEYSELECTED";
				lEngineCore.gameControlEvents(soa);					
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.new_game_menu:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Showing the main menu restores focus to the button named by lastPushedInMainMenu.
		/// </summary>
		private void EnableMainMenu(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.main_menu:action:visible";
				lEngineCore.gameControlEvents(soa);		
				soa=new ScreenObjArgs();		
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=lastPushedInMainMenu+":SET_KEYSELECTED";
				lEngineCore.gameControlEvents(soa);
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="g.main_menu:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
		}
		
		/// <summary>
		/// Called when the about box is closed. The main menu reappears with focus on help, which
		/// the help button stored in lastPushedInMainMenu.
		/// </summary>
		protected override void AboutOK()
		{
			StopDrawing();
			EnableMainMenu(true);
			StartDrawing();
		}
		
		#endregion
		
		#region events

		/// <summary>
		/// A language change takes effect in MultiLang and in the store at once, but menu texts
		/// already created keep their old wording; checkLanguageChanged warns about that when the
		/// options are left. AI entries are recognized by comparing the selected text with the
		/// current localized names.
		/// </summary>
		protected override void ListDataChanged(string listID, string selectedItem)
		{
			switch(listID)
			{
				case "language":
					MultiLang.SetLanguage(selectedItem);
					prop.setValue("language",selectedItem);
					break;
				case "ai":
					if(selectedItem==MultiLang.Item("stupid")) AILevel = 0;
					if(selectedItem==MultiLang.Item("normal")) AILevel = 1;
					if(selectedItem==MultiLang.Item("genious")) AILevel = 2;
					break;
			}
		}
		
		/// <summary>
		/// base.CheckChanged runs first, then the tips or sound setting is stored. Turning sound on
		/// also restarts the looping background sound and turning it off stops it; the SoundOn
		/// setter alone only changes the silence state.
		/// </summary>
		protected override void CheckChanged(string checkID, string state)
		{
			base.CheckChanged(checkID,state);
			ScreenObjArgs soa;
			switch(checkID)
			{
				case "tips_on":
					if(state=="true")
						TipsOn=true;
					else
						TipsOn=false;
					break;
				case "sound_on":
					if(state=="true")
					{
						SoundOn=true;
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="back_sound:PLAY:LOOP";
						lEngineCore.gameControlEvents(soa);
					}
					else
					{
						SoundOn=false;
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="back_sound:STOP";
						lEngineCore.gameControlEvents(soa);
					}
					break;
			}
		}
		
		/// <summary>
		/// Creates the background and two popup text objects. popup_message carries game hints and
		/// results, and demo_message carries the demo narration.
		/// </summary>
		private void placeBackground()
		{
			screenObject temp;
			Background0 bg=new Background0("background","group0",ref lEngineCore,"background");
			temp=bg;
			lEngineCore.AddObject(ref temp);
			
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="background:action:visible";
			lEngineCore.gameControlEvents(soa);

			GamePopupText rmess=new GamePopupText("popup_message","group0",ref lEngineCore,
				"popup_message","","popup_button",10);
			temp=rmess;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("popup_message");
			soa.Y=resourceCollector.getY("popup_message");
			soa.message="popup_message:XY";
			lEngineCore.gameControlEvents(soa);

			GamePopupText dmess=new GamePopupText("demo_message","group1",ref lEngineCore,
				"demo_message","","",10);
			temp=dmess;
			lEngineCore.AddObject(ref temp);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("demo_message");
			soa.Y=resourceCollector.getY("demo_message");
			soa.message="demo_message:XY";
			lEngineCore.gameControlEvents(soa);
		}
		
		/// <summary>
		/// Central dispatch for every button. Menu switches are wrapped in StopDrawing and
		/// StartDrawing, and game actions go to the turn logic.
		/// </summary>
		protected override void ButtonPushed(string buttonID)
		{
			switch(buttonID)
			{
				// The game objects are made visible before StartGamblingGame deals, so the cards
				// it lays out are shown.
				case "gamble_on_ok":
					StopDrawing();
					EnableGambleObject(false);
					StartDrawing();
					EnableGameObjects(true);
					EnableCardObjects(true);
					lastPushedInMainMenu="continue_game";
					StartGamblingGame();
					break;				
				// Cancelling the stake dialog returns to the new-game menu without touching Money.
				case "gamble_on_cancel":
					StopDrawing();
					EnableGambleObject(false);
					EnableNewGameMenu(true);
					StartDrawing();
					break;
				// A player with no money gets 10 to play with. The dialog's limit is the current
				// money, and the stake is clamped to it: with Money 5 and Stake 10, Stake becomes
				// 5 before the dialog shows it.
				case "gambling_game":
					StopDrawing();
					if(Money==0) Money=10;
					gambleOn.Limit=Money;
					if(Stake>Money) Stake=Money;
					gambleOn.Stake=Stake;
					EnableNewGameMenu(false);
					EnableGambleObject(true);
					StartDrawing();
                  	break;
				// Raised by the score window itself. It leaves the game hidden and returns to the
				// main menu.
				case "score_window":
					StopDrawing();
					EnableGameObjects(false);
					EnableCardObjects(false);
					EnableMainMenu(true);
					StartDrawing();
					break;
				// Shows the score window straight from the main menu, with the stored counters and
				// money.
				case "score":
					StopDrawing();
					EnableMainMenu(false);
					lastPushedInMainMenu="score";
					popupScore();
					StartDrawing();
					break;
				// The game state is not touched here. Showing the game objects re-runs
				// SetActiveButton for the current table.
				case "continue_game":
					StopDrawing();
					EnableMainMenu(false);
					EnableGameObjects(true);
					EnableCardObjects(true);
					StartDrawing();
					// A restored game has no turn timer running: the computer's pending move is
					// made as the timer would have made it.
					if(!Player1Turn && !AttackWaits() && !computerEndTurnTimer.Enabled)
						startGameTimer.Enabled=true;
					break;
                // During a single or gambling game the game stays active and can be resumed with
                // continue_game. In the demo the step timer is stopped and the new-game menu comes
                // back instead. Other gameType values only pause and resume drawing.
                case "open_menu":
                	StopDrawing();
					switch(gameType)
					{
						case 0:
							EnableGameObjects(false);
							EnableCardObjects(false);
							EnableMainMenu(true);
							break;
						case 1:
							EnableGameObjects(false);
							EnableCardObjects(false);
							EnableMainMenu(true);
							break;
						case 4:
							demoGameTimer.Enabled=false;
							EnableGameObjects(false);
							EnableCardObjects(false);
							EnableNewGameMenu(true);
						break;
					}
					StartDrawing();
					break;
				// A new single game replaces any active one inside StartSingleGame, and main-menu
				// focus will later go to continue_game.
				case "single_game":
					EnableNewGameMenu(false);
					EnableGameObjects(true);
					EnableCardObjects(true);
					lastPushedInMainMenu="continue_game";
					StartSingleGame();
					break;
				// The demo leaves no game to continue, so main-menu focus is set back to new_game.
				case "demo_game":
					EnableNewGameMenu(false);
					EnableGameObjects(true);
					EnableCardObjects(true);
					lastPushedInMainMenu="new_game";
					DemoGame();
					break;
				case "new_game_back":
					StopDrawing();
					EnableNewGameMenu(false);
					EnableMainMenu(true);
					StartDrawing();
					break;
				// The language warning is shown before the options menu is hidden.
				case "options_back":
					checkLanguageChanged();
					StopDrawing();
					EnableOptionsMenu(false);
					EnableMainMenu(true);
					StartDrawing();
					break;
				case "options":
					// The language at the moment the options open is remembered, so leaving them
					// can tell whether it changed.
					lastLanguage=MultiLang.GetLanguage();
					StopDrawing();
					EnableMainMenu(false);
					EnableOptionsMenu(true);
					StartDrawing();
					lastPushedInMainMenu="options";
					break;
				case "new_game":
					StopDrawing();
					EnableMainMenu(false);
					EnableNewGameMenu(true);
					lastPushedInMainMenu="new_game";
					StartDrawing();
					break;
				// Saves an unfinished game and exits through SaveAndExit.
				case "exit":
					SaveAndExit();
					break;
				case "help":
					StopDrawing();
					EnableMainMenu(false);
					EnableAboutBox();
					lastPushedInMainMenu="help";
					StartDrawing();
					break;
				// The human, defending, takes every card on the table.
				case "take_cards":
					Player1TakesCards();
					break;
				// In add mode this ends the adding, and the computer takes the table with what was
				// added so far. Otherwise the human, as attacker, ends the round and the table is
				// discarded.
				case "pass_turn":
					if(takeAdditionalMode)
						Player2TakesCards();
					else
						EndHumanTurn();
					break;
			}
		}
		
		/// <summary>
		/// Shows or hides the stake dialog.
		/// </summary>
		private void EnableGambleObject(bool en)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			if(en)
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="gamble_on:action:visible";
				lEngineCore.gameControlEvents(soa);
			}
			else
			{
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="gamble_on:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Only warns; the language itself was already switched in ListDataChanged.
		/// </summary>
		private void checkLanguageChanged()
		{
			if(lastLanguage!=MultiLang.GetLanguage())
			{
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="system_message:SHOW_TEXT:"+MultiLang.Item("lang_changed_warning")+":"+MultiLang.Item("information");
				lEngineCore.gameControlEvents(soa);
			}

		}

		/// <summary>
		/// Writes the unfinished game in the format LoadLastGame reads: each pack as a count and a
		/// string of two-character IDs, the table as four characters per pair, then the turn flags,
		/// trump, AI level and game type. The active_game flag is written in both branches, so a
		/// finished game is not restored next time. GameExit is called either way.
		/// </summary>
		public void SaveAndExit()
		{
			if(activeGame)
			{
				prop.setValue("start_pack_count",StartPack.Count);
				string temp="";
				// For a pack holding "c6" and "hq" this builds "c6hq", stored next to count 2.
				foreach(string t in StartPack)
				{
					temp+=t;
				}				
				prop.setValue("start_pack",temp);
				
				prop.setValue("end_pack_count",EndPack.Count);
				temp="";
				foreach(string t in EndPack)
				{
					temp+=t;
				}				
				prop.setValue("end_pack",temp);

				prop.setValue("player1_pack_count",Player1Pack.Count);
				temp="";
				foreach(string t in Player1Pack)
				{
					temp+=t;
				}				
				prop.setValue("player1_pack",temp);

				prop.setValue("player2_pack_count",Player2Pack.Count);
				temp="";
				foreach(string t in Player2Pack)
				{
					temp+=t;
				}				
				prop.setValue("player2_pack",temp);
				
				prop.setValue("table_cards_count",tableCards.Count);
				temp="";
				// A pair with only a computer card "b7" is stored as "__b7". The placeholder keeps
				// every pair exactly four characters, which LoadLastGame's fixed offsets rely on.
				foreach(tableCard t in tableCards)
				{
					if(t.player1!="")
						temp+=t.player1;
					else
						temp+="__";
					if(t.player2!="")
						temp+=t.player2;
					else
						temp+="__";
				}				
				prop.setValue("table_cards",temp);
				prop.setValue("player1_turn",Player1Turn);
				prop.setValue("last_player1_turn",LastPlayer1Turn);
				prop.setValue("trump",trump);
				// AI level and game type go to the secure store, matching how LoadLastGame reads
				// them back.
				prop.setSecureValue("current_ai",currentGameAILevel);
				prop.setSecureValue("gt",gameType);
				// Written last, so the flag is set only after every part of the game has been
				// stored.
				prop.setValue("active_game",true);
			}
			else
				prop.setValue("active_game",false);		
			
			GameExit();
		}

		
		/// <summary>
		/// Acts only on a card from the human's hand, and only in a single or gambling game. In add
		/// mode the card is offered as an extra card; otherwise it is played through MakeTurn
		/// exactly like a drop.
		/// </summary>
		protected override void DoubleClick(string objectID)
		{
			bool foundCard=false;
			foreach(string card in Player1Pack)
			{
				if(card == objectID)
				{
					foundCard=true;
					break;
				}
			}
			if(foundCard)
			{
				switch(gameType)
				{
					case 0:
						if(!takeAdditionalMode)
						{
							cardPlacedByHuman=objectID;
							MakeTurn();
						}
						else
							TakeAdditionalCard(objectID);
						break;
					case 1:
						if(!takeAdditionalMode)
						{
							cardPlacedByHuman=objectID;
							MakeTurn();
						}
						else
							TakeAdditionalCard(objectID);
						break;
				}
			}
		}
		
		
		/// <summary>
		/// Dropping onto the table or back onto the human's own pool counts as playing the dropped
		/// object, with the same routing as DoubleClick. up is used as the played card's ID.
		/// </summary>
		protected override void ObjectDropped(string up, string down)
		{
			switch(down)
			{
				case "card_table":
				case "bottom_card_pool":
					switch(gameType)
					{
						case 0:
							if(!takeAdditionalMode)
							{
								cardPlacedByHuman=up;
								MakeTurn();
							}
							else
								TakeAdditionalCard(up);
							break;
						case 1:
							if(!takeAdditionalMode)
							{
								cardPlacedByHuman=up;
								MakeTurn();
							}
							else
								TakeAdditionalCard(up);
							break;
					}
					break;
			}
		}
		
		/// <summary>
		/// Moves keyboard focus with the arrow keys by clearing the current object's selection and
		/// setting the next one's. The main menu ring is new_game, continue_game, options, score,
		/// help, exit and around, and the new-game ring is single_game, gambling_game, demo_game,
		/// new_game_back. The options ring is sound_on, tips_on, ai, language, options_back.
		/// </summary>
		protected override void ScreenObjectKeyPushed(string objectID, string key)
		{
			ScreenObjArgs soa;
			switch(objectID)
			{
				case "exit":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="exit:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="help:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="exit:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);							
					}
					break;
				case "help":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="help:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="exit:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="help:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="score:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					break;
				case "score":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="score:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="help:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="score:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					break;
				case "options":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="score:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						// continue_game is skipped when no game is active, since its button is
						// disabled then; the same rule applies going down from new_game.
						if(activeGame)
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="continue_game:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);					
						}
						else
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="new_game:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);					
						}
					}
					break;
				case "continue_game":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="continue_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="continue_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					break;
				case "new_game":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						if(activeGame)
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="continue_game:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);	
						}
						else
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="options:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);	
						}				
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="exit:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "single_game":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="single_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="gambling_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="single_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game_back:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "gambling_game":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="gambling_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="demo_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="gambling_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="single_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "demo_game":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="demo_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game_back:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="demo_game:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="gambling_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "new_game_back":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game_back:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="single_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="new_game_back:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="demo_game:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "language":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="language:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="ai:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="language:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options_back:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "options_back":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options_back:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="language:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options_back:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="sound_on:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);					
					}
					break;
				case "ai":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="ai:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;;
						soa.message="tips_on:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="ai:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="language:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "tips_on":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="tips_on:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="sound_on:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="tips_on:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="ai:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				case "sound_on":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="sound_on:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="options_back:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="sound_on:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="tips_on:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);				
					}
					break;
				// In the game, up from the hand goes to the pass button while the human attacks,
				// to the take button while the human defends, or to the menu button when the table
				// is empty, matching what SetActiveButton shows.
				case "bottom_card_pool":
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="bottom_card_pool:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						if(tableCards.Count>0)
						{
							if(Player1Turn)
							{
								soa=new ScreenObjArgs();
								soa.screenEvent=screenObject.objectEvent.Message;
								soa.message="pass_turn:SET_KEYSELECTED";
								lEngineCore.gameControlEvents(soa);
							}
							else
							{
								soa=new ScreenObjArgs();
								soa.screenEvent=screenObject.objectEvent.Message;
								soa.message="take_cards:SET_KEYSELECTED";
								lEngineCore.gameControlEvents(soa);
							}
						}
						else
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="open_menu:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);
						}
					}
					break;
                case "open_menu":
					// In the demo the menu button keeps focus and down does nothing.
					if(key == "down" && gameType!=4)
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="open_menu:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						if(tableCards.Count>0)
						{
							if(Player1Turn)
							{
								soa=new ScreenObjArgs();
								soa.screenEvent=screenObject.objectEvent.Message;
								soa.message="pass_turn:SET_KEYSELECTED";
								lEngineCore.gameControlEvents(soa);
							}
							else
							{
								soa=new ScreenObjArgs();
								soa.screenEvent=screenObject.objectEvent.Message;
								soa.message="take_cards:SET_KEYSELECTED";
								lEngineCore.gameControlEvents(soa);
							}
						}
						else
						{
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="bottom_card_pool:SET_KEYSELECTED";
							lEngineCore.gameControlEvents(soa);
							soa=new ScreenObjArgs();
							soa.screenEvent=screenObject.objectEvent.Message;
							soa.message="menu_select:PLAY";
							lEngineCore.gameControlEvents(soa);
						}
					}
					break;
				case "pass_turn":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="pass_turn:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="bottom_card_pool:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="menu_select:PLAY";
						lEngineCore.gameControlEvents(soa);
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="pass_turn:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="open_menu:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
					}
					// Left and right scroll the card table while a pass or take button has focus.
					if(key == "left")
						MoveCardsLeft();
					if(key == "right")
						MoveCardsRight();
					break;
				case "take_cards":
					if(key == "down")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="take_cards:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="bottom_card_pool:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="menu_select:PLAY";
						lEngineCore.gameControlEvents(soa);
					}
					if(key == "up")
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="take_cards:CLEAR_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="open_menu:SET_KEYSELECTED";
						lEngineCore.gameControlEvents(soa);
					}
					if(key == "left")
						MoveCardsLeft();
					if(key == "right")
						MoveCardsRight();
					break;
			}
		}
		
		/// <summary>
		/// Asks the card table object to scroll its cards; MoveCardsRight below is the same with
		/// MOVE_RIGHT.
		/// </summary>
		private void MoveCardsLeft()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:MOVE_LEFT";
			lEngineCore.gameControlEvents(soa);
		}
		
		private void MoveCardsRight()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:MOVE_RIGHT";
			lEngineCore.gameControlEvents(soa);
		}
		
		#endregion
		#region process
		/// <summary>
		/// Resets all packs and fills StartPack with the 36-card deck, four suit letters times nine
		/// ranks, in a fixed order that MixStartPack then shuffles. MixStartPack and GiveInitial
		/// count on exactly 36 entries.
		/// </summary>
		private void InitCardsPacks()
		{
			StartPack.Clear();
			EndPack.Clear();
			Player1Pack.Clear();
			Player2Pack.Clear();
			tableCards.Clear();
			StartPack.Add("c6");
			StartPack.Add("c7");
			StartPack.Add("c8");
			StartPack.Add("c9");
			StartPack.Add("c0");
			StartPack.Add("cj");
			StartPack.Add("cq");
			StartPack.Add("ck");
			StartPack.Add("ca");
			StartPack.Add("b6");
			StartPack.Add("b7");
			StartPack.Add("b8");
			StartPack.Add("b9");
			StartPack.Add("b0");
			StartPack.Add("bj");
			StartPack.Add("bq");
			StartPack.Add("bk");
			StartPack.Add("ba");
			StartPack.Add("h6");
			StartPack.Add("h7");
			StartPack.Add("h8");
			StartPack.Add("h9");
			StartPack.Add("h0");
			StartPack.Add("hj");
			StartPack.Add("hq");
			StartPack.Add("hk");
			StartPack.Add("ha");
			StartPack.Add("p6");
			StartPack.Add("p7");
			StartPack.Add("p8");
			StartPack.Add("p9");
			StartPack.Add("p0");
			StartPack.Add("pj");
			StartPack.Add("pq");
			StartPack.Add("pk");
			StartPack.Add("pa");
		}
		
		/// <summary>
		/// Builds the same 36-card deck as InitCardsPacks.
		/// </summary>
		private void InitDemoCardsPacks()
		{
			StartPack.Clear();
			EndPack.Clear();
			Player1Pack.Clear();
			Player2Pack.Clear();
			tableCards.Clear();
			StartPack.Add("c6");
			StartPack.Add("c7");
			StartPack.Add("c8");
			StartPack.Add("c9");
			StartPack.Add("c0");
			StartPack.Add("cj");
			StartPack.Add("cq");
			StartPack.Add("ck");
			StartPack.Add("ca");
			StartPack.Add("b6");
			StartPack.Add("b7");
			StartPack.Add("b8");
			StartPack.Add("b9");
			StartPack.Add("b0");
			StartPack.Add("bj");
			StartPack.Add("bq");
			StartPack.Add("bk");
			StartPack.Add("ba");
			StartPack.Add("h6");
			StartPack.Add("h7");
			StartPack.Add("h8");
			StartPack.Add("h9");
			StartPack.Add("h0");
			StartPack.Add("hj");
			StartPack.Add("hq");
			StartPack.Add("hk");
			StartPack.Add("ha");
			StartPack.Add("p6");
			StartPack.Add("p7");
			StartPack.Add("p8");
			StartPack.Add("p9");
			StartPack.Add("p0");
			StartPack.Add("pj");
			StartPack.Add("pq");
			StartPack.Add("pk");
			StartPack.Add("pa");
		}
		
		/// <summary>
		/// Fisher–Yates shuffle over the 36 entries. ii is the size of the unshuffled front, and
		/// each pass swaps its last card with a random one among the first ii. On the first pass ii
		/// is 36, so index 35 swaps with an index from 0 to 35; on the last pass ii is 1, so
		/// Next(0,1) returns 0 and the card swaps with itself.
		/// </summary>
		private void MixStartPack()
		{
			System.Random r=new System.Random();					
			int i2,ii=36;
			for(int i=0;i<36;i++)
			{
				i2=r.Next(0,ii);
				string temp=(string)StartPack[ii-1];
				StartPack[ii-1]=StartPack[i2];
				StartPack[i2]=temp;
				ii--;
			}
		}
		
		/// <summary>
		/// A new deal: full ordered deck, shuffle, then six cards to each side.
		/// </summary>
		private void DistributeCards()
		{
			InitCardsPacks();
			MixStartPack();
			GiveInitial();
		}
		
		/// <summary>
		/// Clears both pools and the table, then rebuilds them from Player1Pack and Player2Pack.
		/// Human cards become movable and are opened only when openCard is true. Computer cards
		/// become unmovable and are opened only when openGame is true; no CLOSE_CARD is sent for
		/// them here. Cards are added with the silent option and each pool is laid out once with
		/// MOVE_CARDS.
		/// </summary>
		private void MoveCardsToPlayers(bool openCard)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:CLEAR";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="top_card_pool:CLEAR";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:CLEAR";
			lEngineCore.gameControlEvents(soa);
			foreach(string s in Player1Pack)
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=s+":action:movable";
				lEngineCore.gameControlEvents(soa);			
				if(openCard)
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=s+":OPEN_CARD";
					lEngineCore.gameControlEvents(soa);			
				}
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=s+":SET_VERTICAL";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="bottom_card_pool:ADD_CARD:"+s+":silent";
				lEngineCore.gameControlEvents(soa);
			}
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa);
			foreach(string s in Player2Pack)
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=s+":action:unmovable";
				lEngineCore.gameControlEvents(soa);			
				if(openGame)
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=s+":OPEN_CARD";
					lEngineCore.gameControlEvents(soa);			
				}
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=s+":SET_VERTICAL";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="top_card_pool:ADD_CARD:"+s+":silent";
				lEngineCore.gameControlEvents(soa);
			}
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="top_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa);
		}
		
		/// <summary>
		/// Deals from the top of the shuffled deck, alternating, human first. The human gets
		/// indices 35, 33, ..., 25 and the computer 34, 32, ..., 24, six each. Removing from the
		/// end keeps the lower indices valid, and 24 cards stay in StartPack.
		/// </summary>
		private void GiveInitial()
		{
			Player1Pack.Add(StartPack[35]);
			StartPack.RemoveAt(35);
			Player2Pack.Add(StartPack[34]);
			StartPack.RemoveAt(34);
			Player1Pack.Add(StartPack[33]);
			StartPack.RemoveAt(33);
			Player2Pack.Add(StartPack[32]);
			StartPack.RemoveAt(32);
			Player1Pack.Add(StartPack[31]);
			StartPack.RemoveAt(31);
			Player2Pack.Add(StartPack[30]);
			StartPack.RemoveAt(30);
			Player1Pack.Add(StartPack[29]);
			StartPack.RemoveAt(29);
			Player2Pack.Add(StartPack[28]);
			StartPack.RemoveAt(28);
			Player1Pack.Add(StartPack[27]);
			StartPack.RemoveAt(27);
			Player2Pack.Add(StartPack[26]);
			StartPack.RemoveAt(26);
			Player1Pack.Add(StartPack[25]);
			StartPack.RemoveAt(25);
			Player2Pack.Add(StartPack[24]);
			StartPack.RemoveAt(24);
		}
		
		/// <summary>
		/// Shows the trump card sideways at its spot under the deck, behind everything (zorder 0).
		/// Once the deck is empty the card is in play: it is stood upright where it lies and only
		/// hands its face on to the trump mark.
		/// </summary>
		private void SetAndShowTrump()
		{				
			ScreenObjArgs soa=new ScreenObjArgs();
			
			// Showing the trump marks the game active, so both new games and a restored game
			// enable the continue button here.
			setAcctiveGame(true);
			ShowCards();
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message=trump+":SET_HORIZONTAL";
			lEngineCore.gameControlEvents(soa);
			if(StartPack.Count==0)
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=trump+":SET_VERTICAL";
				lEngineCore.gameControlEvents(soa);
			}
			else
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=trump+":OPEN_CARD";
				lEngineCore.gameControlEvents(soa);
			}
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message=trump+":SET_AS_TRUMP";
			lEngineCore.gameControlEvents(soa);
			if(StartPack.Count==0) return;
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.X=resourceCollector.getX("trump");
			soa.Y=resourceCollector.getY("trump");
			soa.message=trump+":XY";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.ZOrder;
			soa.zorder=0;
			soa.message=trump;
			lEngineCore.processObjectEvent(soa);
		}
		
		
		/// <summary>
		/// Decides who attacks first from the trumps in each hand. Each player's pick starts from
		/// the same fixed character and is replaced by a trump's rank whenever compareValue returns
		/// -1 for that rank against the current pick. The human attacks when only the human has
		/// trumps, when neither has any, or when both do and compareValue returns -1 for the
		/// human's pick against the computer's; otherwise the computer attacks.
		/// </summary>
		private void SetTurn()
		{
			int iii=65; 
			bool p1trump,p2trump;
			char p1ccard=(char)iii, p2ccard=(char)iii;

			p1trump=false;
			foreach(string card in Player1Pack)
			{
				if(card[0]==trump[0])
				{
					if(compareValue(card[1],p1ccard) == -1)
						p1ccard=card[1];
					p1trump=true;
				}
			}
			p2trump=false;
			foreach(string card in Player2Pack)
			{
				if(card[0]==trump[0])
				{
					if(compareValue(card[1],p2ccard) == -1)
						p2ccard=card[1];
					p2trump=true;
				}
			}
			
			Player1Turn=true;
			if(p1trump && !p2trump) Player1Turn=true;
			if(!p1trump && p2trump) Player1Turn=false;
			if(p2trump && p1trump)
			{
				if(compareValue(p1ccard,p2ccard) == -1) 
					Player1Turn=true;
				else
					Player1Turn=false;
			}
		}
		
		/// <summary>
		/// Shows at most one of pass and take, and only when cards are on the table: pass while the
		/// human attacks, and take while the human defends and takeCanBeShown is true. It also
		/// tells the card table whose turn it is, "down" for the human and "up" for the computer,
		/// and puts focus on the human's hand.
		/// </summary>
		private void SetActiveButton()
		{
			ScreenObjArgs soa;
			if(tableCards.Count>0)
			{
				if(Player1Turn)
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="take_cards:action:invisible";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="pass_turn:action:visible";
					lEngineCore.gameControlEvents(soa);
				}
				else
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="pass_turn:action:invisible";
					lEngineCore.gameControlEvents(soa);
					if(takeCanBeShown)
					{
						soa=new ScreenObjArgs();
						soa.screenEvent=screenObject.objectEvent.Message;
						soa.message="take_cards:action:visible";
						lEngineCore.gameControlEvents(soa);
					}
				}
			}
			else
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="take_cards:action:invisible";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="pass_turn:action:invisible";
				lEngineCore.gameControlEvents(soa);
			}
			string playerTurn="";
			if(Player1Turn)
				playerTurn="down";
			else
				playerTurn="up";
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:SET_TURN:"+playerTurn;
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:SET_KEYSELECTED";
			lEngineCore.gameControlEvents(soa);
		}
		
		/// <summary>
		/// Starts the scripted demo. An active game is first ended silently after emptying the
		/// computer's hand and the deck, which GameOver treats as a computer win. The pack lists
		/// are not used by the demo: it moves named card objects directly, and setting gameType 4
		/// makes the hand handlers ignore drops and double-clicks.
		/// </summary>
		private void DemoGame()
		{
			StopDrawing();
			if(activeGame)
			{
				Player2Pack.Clear();
				StartPack.Clear();
				GameOver(true);
			}
			MoveCardsToBase();
			StartDrawing();
			demoCycle=0;
			gameType=4;
			ShowCards();
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="take_cards:action:invisible";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="pass_turn:action:invisible";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:CLEAR";
			lEngineCore.gameControlEvents(soa);
			// Focus goes to the menu button, the only control the demo offers; its down key is
			// blocked while gameType is 4.
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="open_menu:SET_KEYSELECTED";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m0")+":10000";
			lEngineCore.gameControlEvents(soa);
			// The first step runs 10.5 s after the opening text is sent.
			demoGameTimer.Interval=10500;
			demoGameTimer.Enabled=true;
		}
		
		/// <summary>
		/// Each tick disables the timer, runs the one scripted step picked by demoCycle, advances
		/// demoCycle and re-arms the timer with the wait before the next step. Stopping the timer
		/// in open_menu ends the demo at whatever step it reached.
		/// </summary>
		private void demoGameTimer_Tick(object sender, EventArgs e)
		{
			demoGameTimer.Enabled=false;
			ScreenObjArgs soa;
			switch(demoCycle)
			{
				// Puts h8 sideways at the trump spot behind the other cards, the same way
				// SetAndShowTrump shows a real trump.
				case 0:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h8:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h8:SET_HORIZONTAL";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h8:SET_AS_TRUMP";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.X=resourceCollector.getX("trump");
					soa.Y=resourceCollector.getY("trump");
					soa.message="h8:XY";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.ZOrder;
					soa.zorder=0;
					soa.message="h8";
					lEngineCore.processObjectEvent(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m1")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=11000;
					demoGameTimer.Enabled=true;
					break;
				// Deals a fixed hand: six face-up cards to the human's pool and six cards to the
				// computer's pool, the latter not opened yet.
				case 1:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:p9:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p9:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:h9:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h9:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:c6:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="c6:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:h6:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h6:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:c7:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="c7:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:ca:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="ca:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:pa:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:pk:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:b8:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:h7:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:cj:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:b0:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m2")+":9000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=11000;
					demoGameTimer.Enabled=true;
					break;
				// Turns the computer's six demo cards face up.
				case 2:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="pa:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="pk:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b8:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h7:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="cj:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b0:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m3")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=13000;
					demoGameTimer.Enabled=true;
					break;
				// Marks the human's side as the one to move.
				case 3:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:SET_TURN:down";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// The human's side plays c6 onto the table.
				case 4:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:c6";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:c6";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m4")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=12000;
					demoGameTimer.Enabled=true;
					break;
				// The computer's side answers with cj.
				case 5:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:cj";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:cj";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m5")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=12000;
					demoGameTimer.Enabled=true;
					break;
				// Clears the table, sends both cards to the discard spot and gives the turn to the
				// computer's side.
				case 6:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="c6:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="cj:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:SET_TURN:up";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m6")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=14000;
					demoGameTimer.Enabled=true;
					break;
				// Draws one card to each side and opens both.
				case 7:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:p7:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p7:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:p8:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p8:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m7")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=14000;
					demoGameTimer.Enabled=true;
					break;
				// Steps 8 to 11 are single plays alternating between the two sides, each card
				// moving from its pool onto the table.
				case 8:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:p8";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:p8";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				case 9:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:p9";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:p9";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				case 10:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:b8";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:b8";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m8")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=13000;
					demoGameTimer.Enabled=true;
					break;
				case 11:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:h6";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:h6";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Discards the four table cards, deals two new cards to each side and gives the
				// turn back to the human's side.
				case 12:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p8:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p9:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h6:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b8:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:ha:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="ha:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:bk:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bk:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:h0:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h0:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:p0:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p0:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:SET_TURN:down";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Steps 13 to 16 are four more alternating plays.
				case 13:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:c7";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:c7";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				case 14:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:h7";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:h7";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				case 15:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:p7";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:p7";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				case 16:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:p0";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:p0";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Discards this trick, deals two more cards to each side and gives the turn to the
				// computer's side.
				case 17:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="h7:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p0:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="c7:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p7:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:cq:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="cq:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:bq:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bq:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:b7:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b7:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:p6:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="p6:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:SET_TURN:up";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Two plays in one step: the computer's side plays b0 and the human's side answers
				// with bq.
				case 18:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER2_CARD:b0";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:REMOVE_CARD:b0";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:bq";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:bq";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Discards that pair, gives the turn to the human's side and deals one card to
				// each.
				case 19:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b0:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bq:MOVE_TO";
					soa.X=-100;
					soa.Y=lEngineCore.mainSize.Height/2;
					soa.Speed=400;
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:SET_TURN:down";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:b9:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b9:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:b6:silent";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="b6:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// The human's side plays b9 and the narration for this position is shown.
				case 20:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:REMOVE_CARD:b9";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:TAKE_PLAYER1_CARD:b9";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m9")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=13000;
					demoGameTimer.Enabled=true;
					break;
				// b9 goes into the computer's pool, the table is cleared and hq joins the human's
				// pool; these ADD_CARD messages carry no silent field, unlike the other additions.
				case 21:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="top_card_pool:ADD_CARD:b9";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="card_table:CLEAR";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:hq";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="hq:OPEN_CARD";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=4000;
					demoGameTimer.Enabled=true;
					break;
				// Last narration, followed by the longest wait.
				case 22:
					demoCycle++;
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="demo_message:SHOW_TEXT:"+MultiLang.Item("demo_m10")+":10000";
					lEngineCore.gameControlEvents(soa);
					demoGameTimer.Interval=15500;
					demoGameTimer.Enabled=true;
					break;
				// Past the last step the demo hides its cards and returns to the new-game menu
				// without re-arming the timer.
				default:
					demoCycle++;
					EnableGameObjects(false);
					EnableCardObjects(false);
					EnableNewGameMenu(true);
					break;
			}
		}
		
		
		/// <summary>
		/// Starts a gambling game with the same sequence as StartSingleGame, but the computer
		/// always plays at level 2. The chosen stake is taken from Money before the first move:
		/// with Money 100 and a stake of 10, Money is 90 while the game runs.
		/// </summary>
		private void StartGamblingGame()
		{
			if(activeGame)
			{
				Player2Pack.Clear();
				StartPack.Clear();
				GameOver(true);
			}
			openGame=false;
			gameType=1;
			takeCanBeShown=true;
			takeAdditionalMode=false;
            StopDrawing();
			MoveCardsToBase();
			DistributeCards();
			// After the deal StartPack[0] is the bottom card of the remaining deck; it stays in
			// StartPack and is drawn last.
			trump=(string)StartPack[0];
			SetAndShowTrump();
			StartDrawing();
			MoveCardsToPlayers(true);
			SetTurn();
			SetActiveButton();
			cardPlacedByHuman="";
			currentGameAILevel=2;
			LastPlayer1Turn=Player1Turn;
			Stake=gambleOn.Stake;
			Money-=Stake;
			NextTurn();
		}

		/// <summary>
		/// Starts a single game. Any active game is ended silently first. With the computer's hand
		/// and the deck emptied, GameOver records that game as a loss at its level, unless the
		/// human's hand is empty too, which counts as a draw and records nothing. Then all cards
		/// are gathered, dealt and laid out, the first attacker is chosen, and NextTurn begins the
		/// first round.
		/// </summary>
		private void StartSingleGame()
		{
			if(activeGame)
			{
				Player2Pack.Clear();
				StartPack.Clear();
				GameOver(true);
			}
			openGame=false;
			gameType=0;
			takeCanBeShown=true;
			takeAdditionalMode=false;
            StopDrawing();
			MoveCardsToBase();
			DistributeCards();
			trump=(string)StartPack[0];
			SetAndShowTrump();
			StartDrawing();
			MoveCardsToPlayers(true);
			SetTurn();
			SetActiveButton();
			cardPlacedByHuman="";
			// The option's level is copied here and stays fixed for this game.
			currentGameAILevel=AILevel;
			// LastPlayer1Turn starts equal to Player1Turn, so NextTurn's refill order follows the
			// first attacker; after the six-card deal no hand needs a card yet.
			LastPlayer1Turn=Player1Turn;
			NextTurn();
		}
		
		/// <summary>
		/// Starts a round. Hands are refilled only if one holds fewer than six, and the attacker of
		/// the round just ended draws first, which matters when the deck runs short: with 3 cards
		/// left and both hands at 4, the first side gets 2 and the other 1. It then records the new
		/// attacker, shows whose turn it is and arms startGameTimer so the attacker moves after 2
		/// s.
		/// </summary>
		private void NextTurn()
		{			if(Player1Pack.Count<6 || Player2Pack.Count<6)
			{
				if(LastPlayer1Turn)
				{
					AddCardsToPlayer1();				
					AddCardsToPlayer2();				
				}
				else
				{					
					AddCardsToPlayer2();				
					AddCardsToPlayer1();
				}
			}
			LastPlayer1Turn=Player1Turn;			if(Player1Turn)
			{
				PopupYourTurn();
			}
			else
			{
				PopupMyTurn();
			}
			startGameTimer.Enabled=true;
		}
		
		/// <summary>
		/// Runs MakeTurn with no human card. If the computer attacks, it plays its opening card.
		/// Otherwise HumanTurn calls the computer's defence, which returns at once on an empty
		/// table unless the computer's hand is empty.
		/// </summary>
		private void startGameTimer_Tick(object sender, EventArgs e)
		{
			startGameTimer.Enabled=false;
			MakeTurn();
		}
		
		/// <summary>
		/// Draws from the end of StartPack until the human holds six cards or the deck is empty,
		/// opening each card and adding it to the bottom pool. With 3 cards in hand and 2 in the
		/// deck the hand ends at 5. The pool is laid out once at the end even when nothing was
		/// drawn.
		/// </summary>
		private void AddCardsToPlayer1()
		{
			ScreenObjArgs soa;
			while(Player1Pack.Count<6)
			{
				if(StartPack.Count<=0) break;
				string pp=(string)StartPack[StartPack.Count-1];
				StartPack.RemoveAt(StartPack.Count-1);
				Player1Pack.Add(pp);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=pp+":action:movable";
				lEngineCore.gameControlEvents(soa);			
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=pp+":OPEN_CARD";
				lEngineCore.gameControlEvents(soa);			
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=pp+":SET_VERTICAL";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="bottom_card_pool:ADD_CARD:"+pp+":silent";
				lEngineCore.gameControlEvents(soa);
			}
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa);
		}
		
		/// <summary>
		/// Same as AddCardsToPlayer1 for the computer, into the top pool, with each card closed
		/// unless openGame is set.
		/// </summary>
		private void AddCardsToPlayer2()
		{
			ScreenObjArgs soa;
			while(Player2Pack.Count<6)
			{
				if(StartPack.Count<=0) break;
				string pp=(string)StartPack[StartPack.Count-1];
				StartPack.RemoveAt(StartPack.Count-1);
				Player2Pack.Add(pp);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=pp+":action:unmovable";
				lEngineCore.gameControlEvents(soa);			
				if(openGame)
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=pp+":OPEN_CARD";
					lEngineCore.gameControlEvents(soa);			
				}
				else
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=pp+":CLOSE_CARD";
					lEngineCore.gameControlEvents(soa);							
				}
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=pp+":SET_VERTICAL";
				lEngineCore.gameControlEvents(soa);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="top_card_pool:ADD_CARD:"+pp+":silent";
				lEngineCore.gameControlEvents(soa);
			}			
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="top_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa);
		}
		
		/// <summary>
		/// Single entry for every move, from timers and from human input. It first ends the game
		/// when the deck is empty and one hand is empty while the other holds two or more cards;
		/// with the human at 0, the computer at 3 and no deck, GameOver records a human win.
		/// Otherwise it dispatches on the attacker, then, if the game is still running, clears the
		/// pending card and refreshes the buttons.
		/// </summary>
		private void MakeTurn()
		{
			if((Player1Pack.Count==0 && Player2Pack.Count>1)||
				(Player2Pack.Count==0 && Player1Pack.Count>1))
			{
				if(StartPack.Count==0)
				{
					GameOver(false);
					return;
				}
			}

			if(Player1Turn)
			{
				HumanTurn();
			}
			else
			{
				ComputerTurn();
			}
			// GameOver may have run inside the turn; the buttons and pending card are then left as
			// they are.
			if(!activeGame) return;

			cardPlacedByHuman="";
			SetActiveButton();
		}
		
		/// <summary>
		/// The computer is attacking. With no human card pending it adds an attack card. A pending
		/// human card is a defence, taken only while an attack card waits to be beaten, checked and
		/// placed before the computer may attack again through the recursive call.
		/// </summary>
		private void ComputerTurn()
		{
			if(cardPlacedByHuman=="")
			{
				// The computer attacks only while the human holds cards; with an empty human hand
				// it either ends the game or closes its attack.
				if(Player1Pack.Count>0)
				{
					switch(currentGameAILevel)
					{
						case 0:
							StupidAIAttack();
							break;
						case 1:
							NormalAIAttack();
							break;
						case 2:
							GeniousAIAttack();
							break;
					}
					// After an attack card is placed with the deck empty, the game ends when the
					// human has no cards, or when the computer has none while the human still
					// holds two or more.
					if((StartPack.Count==0)&&
						((Player1Pack.Count==0)||
						((Player2Pack.Count==0 && Player1Pack.Count > 1))))
					{
						GameOver(false);
						return;
					}
				}
				else
				{
					if(StartPack.Count==0)
					{
						if(Player1Pack.Count==0 || Player2Pack.Count==0)
						{
							GameOver(false);
							return;
						}
					}
					// The human holds no cards but the game goes on, so the computer's attack
					// round is closed.
					EndComputerTurn();
				}
			}
			else
			{
				// CheckRules does more than test here: on reaching the unbeaten computer card it
				// asks compareCards whether the human's card beats it and, if so, writes the
				// human's card into that pair. The card's screen object is moved only afterwards.
				if(AttackWaits() && CheckRules(cardPlacedByHuman))
				{
					// The take button is hidden while the card moves; the SetActiveButton call at
					// the end of MakeTurn decides it again.
					ScreenObjArgs soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="take_cards:action:invisible";
					lEngineCore.gameControlEvents(soa);
					MoveHumanCardToTable(cardPlacedByHuman);
					Player1Pack.Remove(cardPlacedByHuman);
					cardPlacedByHuman="";
					ComputerTurn();
				}
				else
				{
					// A rejected card is sent back into the hand's layout and a wrong-move hint is
					// shown; the table and hands stay unchanged.
					ScreenObjArgs soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					PopupWrongMove();
				}
			}
		}
		
		/// <summary>
		/// True while the computer's newest attack card has not been beaten. The computer attacks
		/// one card at a time, so an unbeaten attack card is always the last one on the table.
		/// </summary>
		private bool AttackWaits()
		{
			return tableCards.Count>0 && ((tableCard)tableCards[tableCards.Count-1]).player1=="";
		}
		
		/// <summary>
		/// Checks whether placedCard may go on the table. An empty table accepts any card. If a
		/// pair holds a computer card with no human answer, the first such pair decides:
		/// compareCards judges the card, and on success placedCard is written into that pair, so
		/// the call changes tableCards. Otherwise the card is accepted when its rank character
		/// equals that of any card already on the table, such as "h7" after "c7".
		/// </summary>
		private bool CheckRules(string placedCard)
		{
			if(tableCards.Count==0) return true;
			bool found=false;
			foreach(tableCard card in tableCards)
			{
				if(card.player1=="" && card.player2!="")
				{
					if(compareCards(placedCard, card.player2))
					{
						card.player1=placedCard;
						return true;
					}
					else
						return false;
				}
				if(card.player1!="")
				{
					if(card.player1[1].ToString()==placedCard[1].ToString())
						found=true;
				}
				if(card.player2!="")
				{
					if(card.player2[1].ToString()==placedCard[1].ToString())
						found=true;
				}
			}
			return found;
		}
		
		/// <summary>
		/// Computer attack at level 2. Candidates are the cards CheckRules accepts, split into
		/// trumps and non-trumps. It prefers a non-trump whose rank character compares at or below
		/// "9" and that has the most partners of the same rank in hand. If none qualifies it takes
		/// the first sorted non-trump, and the first sorted trump only when no non-trump fits.
		/// </summary>
		private void GeniousAIAttack()
		{
			// An empty computer hand ends the game.
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			bool cardExists=false;
			workTrumpPack.Clear();
			workBeatPack.Clear();
			foreach(string pp in Player2Pack)
			{							
				if(CheckRules(pp))
				{
					if(trump[0].ToString()==pp[0].ToString())
					{
						workTrumpPack.Add(pp);
					}
					else
					{
						workBeatPack.Add(pp);
					}
					cardExists=true;
				}
			}
			if(!cardExists)
			{
				EndComputerTurn();
				return;
			}
			// Holds trumps back: with only trumps fitting, cards already on the table, more than
			// one card in hand and the deck not empty, the computer stops adding instead.
			if((workBeatPack.Count==0) && (tableCards.Count>0) && (Player2Pack.Count>1) && (StartPack.Count>0))
			{
				EndComputerTurn();
				return;
			}
			workBeatPack.Sort(cardsLightComparer);
			workTrumpPack.Sort(cardsComparer);
			string answCard="";
			if(workBeatPack.Count>0)
			{
				// A card wins when more cards of its rank sit elsewhere in the computer's hand,
				// and ties keep the earlier card in sorted order. With h7, c7 and p9 among the
				// candidates, h7 and c7 each have one partner and p9 none, so whichever of the two
				// sevens sorts first is played.
				int max=0;
				foreach(string s in workBeatPack)
				{
					if(s[1].ToString().CompareTo("9")<=0)
					{
						int i=0;
						foreach(string ss in Player2Pack)
						{
							if(s[1].ToString()==ss[1].ToString() && ss!=s) i++;
						}
						if(i>max)
						{
							max=i;
							answCard=s.ToString();
						}
					}
				}
				// No qualifying card has a partner, so the first card in cardsLightComparer order
				// is played.
				if(answCard=="") answCard=workBeatPack[0].ToString();
			}
			else
				answCard=workTrumpPack[0].ToString();
			// The new pair has only the computer's card, so AttackWaits reports true until the
			// human answers.
			Player2Pack.Remove(answCard);
			tableCard ct=new tableCard();
			ct.player1="";
			ct.player2=answCard;
			tableCards.Add(ct);					
			MoveComputerCardToTable(answCard);
		}
		
		/// <summary>
		/// Level 1 attack: the same candidate filter and the same trump-saving stop as the genius
		/// attack, but it simply plays the first sorted non-trump, or the first sorted trump when
		/// only trumps fit.
		/// </summary>
		private void NormalAIAttack()
		{
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			bool cardExists=false;
			workTrumpPack.Clear();
			workBeatPack.Clear();
			foreach(string pp in Player2Pack)
			{							
				if(CheckRules(pp))
				{
					if(trump[0].ToString()==pp[0].ToString())
					{
						workTrumpPack.Add(pp);
					}
					else
					{
						workBeatPack.Add(pp);
					}
					cardExists=true;
				}
			}
			if(!cardExists)
			{
				EndComputerTurn();
				return;
			}
			if((workBeatPack.Count==0) && (tableCards.Count>0) && (Player2Pack.Count>1) && (StartPack.Count>0))
			{
				EndComputerTurn();
				return;
			}
			workBeatPack.Sort(cardsLightComparer);
			workTrumpPack.Sort(cardsComparer);
			string answCard="";
			if(workBeatPack.Count>0)
			{
				answCard=workBeatPack[0].ToString();
			}
			else
				answCard=workTrumpPack[0].ToString();
			Player2Pack.Remove(answCard);
			tableCard ct=new tableCard();
			ct.player1="";
			ct.player2=answCard;
			tableCards.Add(ct);					
			MoveComputerCardToTable(answCard);
		}
		
		/// <summary>
		/// Level 0 attack: opens a round with a random card from the computer's hand. Later it adds
		/// the first card in hand order that CheckRules accepts, and ends the attack when none
		/// fits.
		/// </summary>
		private void StupidAIAttack()
		{
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			if(tableCards.Count==0)
			{
				string answCard=(string)Player2Pack[rand.Next(Player2Pack.Count)];
				Player2Pack.Remove(answCard);
				tableCard ct=new tableCard();
				ct.player1="";
				ct.player2=answCard;
				tableCards.Add(ct);					
				MoveComputerCardToTable(answCard);
			}
			else
			{
				bool cardExists=false;
				foreach(string pp in Player2Pack)
				{								
					if(CheckRules(pp))
					{
						// Removing from Player2Pack inside its own foreach is followed straight by
						// break, so the enumerator is not advanced again after the list changed.
						Player2Pack.Remove(pp);
						tableCard ct=new tableCard();
						ct.player1="";
						ct.player2=pp;
						tableCards.Add(ct);					
						MoveComputerCardToTable(pp);
						cardExists=true;
						break;
					}
				}
				if(!cardExists)
				{
					EndComputerTurn();
				}
			}
		}
		
		/// <summary>
		/// Level 2 defence against the human's attack. Candidates are cards that compareCards says
		/// beat the unanswered card; with none, the computer takes the table. Otherwise it prefers
		/// a non-trump whose rank is already on the table, then such a trump if it holds two or
		/// more trumps. After that comes a non-trump whose rank is nearly complete between hand and
		/// discards, then the first sorted non-trump. With only trumps it may take the cards rather
		/// than spend a high trump.
		/// </summary>
		private void GeniousAIDefence()
		{
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			if(tableCards.Count==0) return;
			tableCard ctemp=null;
			// The loop keeps the last pair with a human card and no answer, so the newest unbeaten
			// card is the one defended.
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="" && card.player2=="")
					ctemp=card;
			}
			if(ctemp!=null)
			{
				bool cardExists=false;
				workTrumpPack.Clear();
				workBeatPack.Clear();
				foreach(string pp in Player2Pack)
				{							
					if(compareCards(pp,ctemp.player1))
					{
						if(trump[0].ToString()==pp[0].ToString())
						{
							workTrumpPack.Add(pp);
						}
						else
						{
							workBeatPack.Add(pp);
						}
						cardExists=true;
					}
				}
				// Player2TakesCards may switch to add mode instead of taking; the defence then
				// stops, and the round continues when the human adds cards or passes.
				if(!cardExists)
				{
					Player2TakesCards();
					if(takeAdditionalMode) return;
					NextTurn();
					return;
				}
				workBeatPack.Sort(cardsLightComparer);
				workTrumpPack.Sort(cardsComparer);
				string answCard="";
				bool foundAnsw=false;
				// A match on either side of any pair counts, and the sorted order decides which
				// matching candidate is found first.
				foreach(string pp in workBeatPack)
				{
					foreach(tableCard card in tableCards)
					{
						if(card.player1!="")
						{
							if(card.player1[1].ToString()==pp[1].ToString())
							{
								answCard=pp;
								foundAnsw=true;
								break;
							}
						}
						if(card.player2!="")
						{
							if(card.player2[1].ToString()==pp[1].ToString())
							{
								answCard=pp;
								foundAnsw=true;
								break;
							}
						}
					}
					if(foundAnsw) break;
				}
				// Trumps are used for this only when the computer holds two or more of them,
				// keeping a single trump back.
				if(!foundAnsw && workTrumpPack.Count>1)
				{
					foreach(string pp in workTrumpPack)
					{
						foreach(tableCard card in tableCards)
						{
							if(card.player1!="")
							{
								if(card.player1[1].ToString()==pp[1].ToString())
								{
									answCard=pp;
									foundAnsw=true;
									break;
								}
							}
							if(card.player2!="")
							{
								if(card.player2[1].ToString()==pp[1].ToString())
								{
									answCard=pp;
									foundAnsw=true;
									break;
								}
							}
						}
						if(foundAnsw) break;
					}
				}
				if(!foundAnsw)
				{
					if(workBeatPack.Count>0)
					{
						// cardsFound counts the candidate itself, the rest of its rank in hand and
						// those already discarded. Beating with "h9" while holding "c9", with "b9"
						// and "p9" in EndPack, gives 4, so h9 goes to found4. Cards reaching 4 are
						// preferred over those reaching 3, each group sorted with
						// cardsLightComparer.
						ArrayList found4=new ArrayList();
						ArrayList found3=new ArrayList();
						foreach(string pp in workBeatPack)
						{
							int cardsFound=0;
							foreach(string ss in Player2Pack)
							{
								if(pp[1].ToString()==ss[1].ToString())
									cardsFound++;
							}
							foreach(string ss in EndPack)
							{
								if(pp[1].ToString()==ss[1].ToString())
									cardsFound++;
							}
							if(cardsFound==4)
								found4.Add(pp);
							if(cardsFound==3)
								found3.Add(pp);
						}
						if(found4.Count>0)
						{
							found4.Sort(cardsLightComparer);
							answCard=found4[0].ToString();
						}
						else if(found3.Count>0)
						{
							found3.Sort(cardsLightComparer);
							answCard=found3[0].ToString();
						}
						else
							answCard=workBeatPack[0].ToString();
					}
					else
					{
						answCard=workTrumpPack[0].ToString();
						// While the deck still has cards, a trump whose rank character compares
						// above "8" or equals "0" is kept and the table is taken instead. With the
						// deck gone, the first sorted trump is played.
						if(StartPack.Count>0 && (answCard[1].ToString().CompareTo("8")>0 || answCard[1].ToString()=="0"))
						{
							Player2TakesCards();
							if(takeAdditionalMode) return;
							NextTurn();
							return;
						}
					}
				}
				// The answer goes into the pair being defended, after which the human may add more
				// cards.
				Player2Pack.Remove(answCard);
				ctemp.player2=answCard;
				MoveComputerCardToTable(answCard);
			}
		}

		/// <summary>
		/// Level 1 defence: the same candidate search and table-rank preference as the genius
		/// defence, without the rank counting and without taking cards to keep a high trump.
		/// </summary>
		private void NormalAIDefence()
		{
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			if(tableCards.Count==0) return;
			tableCard ctemp=null;
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="" && card.player2=="")
					ctemp=card;
			}
			if(ctemp!=null)
			{
				bool cardExists=false;
				workTrumpPack.Clear();
				workBeatPack.Clear();
				foreach(string pp in Player2Pack)
				{							
					if(compareCards(pp,ctemp.player1))
					{
						if(trump[0].ToString()==pp[0].ToString())
						{
							workTrumpPack.Add(pp);
						}
						else
						{
							workBeatPack.Add(pp);
						}
						cardExists=true;
					}
				}
				if(!cardExists)
				{
					Player2TakesCards();
					if(takeAdditionalMode) return;
					NextTurn();
					return;
				}
				workBeatPack.Sort(cardsLightComparer);
				workTrumpPack.Sort(cardsComparer);
				string answCard="";
				bool foundAnsw=false;
				foreach(string pp in workBeatPack)
				{
					foreach(tableCard card in tableCards)
					{
						if(card.player1!="")
						{
							if(card.player1[1].ToString()==pp[1].ToString())
							{
								answCard=pp;
								foundAnsw=true;
								break;
							}
						}
						if(card.player2!="")
						{
							if(card.player2[1].ToString()==pp[1].ToString())
							{
								answCard=pp;
								foundAnsw=true;
								break;
							}
						}
					}
					if(foundAnsw) break;
				}
				if(!foundAnsw && workTrumpPack.Count>1)
				{
					foreach(string pp in workTrumpPack)
					{
						foreach(tableCard card in tableCards)
						{
							if(card.player1!="")
							{
								if(card.player1[1].ToString()==pp[1].ToString())
								{
									answCard=pp;
									foundAnsw=true;
									break;
								}
							}
							if(card.player2!="")
							{
								if(card.player2[1].ToString()==pp[1].ToString())
								{
									answCard=pp;
									foundAnsw=true;
									break;
								}
							}
						}
						if(foundAnsw) break;
					}
				}
				if(!foundAnsw)
				{
					if(workBeatPack.Count>0)
					{
						answCard=workBeatPack[0].ToString();
					}
					else
						answCard=workTrumpPack[0].ToString();
				}
				Player2Pack.Remove(answCard);
				ctemp.player2=answCard;
				MoveComputerCardToTable(answCard);
			}
		}
		
		/// <summary>
		/// Level 0 defence: beats the unanswered card with the first card in hand order that
		/// compareCards accepts, or takes the table when none does.
		/// </summary>
		private void StupidAIDefence()
		{
			if(Player2Pack.Count==0)
			{
				GameOver(false);
				return;
			}
			if(tableCards.Count==0) return;
			tableCard ctemp=null;
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="" && card.player2=="")
					ctemp=card;
			}
			if(ctemp!=null)
			{
				bool cardExists=false;
				foreach(string pp in Player2Pack)
				{							
					if(compareCards(pp,ctemp.player1))
					{
						Player2Pack.Remove(pp);
						ctemp.player2=pp;
						MoveComputerCardToTable(pp);
						cardExists=true;
						break;
					}
				}
				if(!cardExists)
				{
					Player2TakesCards();
					if(takeAdditionalMode) return;
					NextTurn();
				}
			}
		}
		
		/// <summary>
		/// The human ends an attack. Buttons are hidden, the table goes to the discards and the
		/// computer becomes attacker. takeCanBeShown is reset before NextTurn deals and starts the
		/// next round.
		/// </summary>
		private void EndHumanTurn()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="pass_turn:action:invisible";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="take_cards:action:invisible";
			lEngineCore.gameControlEvents(soa);
			MoveCardsAwayFromTable();
			Player1Turn=false;
			takeCanBeShown=true;
			NextTurn();
		}
		
		/// <summary>
		/// The computer ends its attack, but the table is not cleared yet: computerEndTurnTimer
		/// waits 2 s so the human sees the last move. takeCanBeShown stays false meanwhile, so the
		/// take button is not offered again.
		/// </summary>
		private void EndComputerTurn()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="take_cards:action:invisible";
			lEngineCore.gameControlEvents(soa);
			takeCanBeShown=false;
			computerEndTurnTimer.Enabled=true;
		}
		
		/// <summary>
		/// After the pause, the table is discarded and the human becomes attacker for the next
		/// round.
		/// </summary>
		private void computerEndTurnTimer_Tick(object sender, EventArgs e)
		{
			computerEndTurnTimer.Enabled=false;
			MoveCardsAwayFromTable();
			Player1Turn=true;
			NextTurn();
		}
		
		/// <summary>
		/// Sends both cards of every pair to x -100 at half height and adds them to EndPack, then
		/// empties the table list. The card table object is cleared first.
		/// </summary>
		private void MoveCardsAwayFromTable()
		{ 
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:CLEAR";
			lEngineCore.gameControlEvents(soa);
			foreach(tableCard card in tableCards)
			{
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=card.player1+":MOVE_TO";
				soa.X=-100;
				soa.Y=lEngineCore.mainSize.Height/2;
				soa.Speed=400;
				lEngineCore.gameControlEvents(soa);
				EndPack.Add(card.player1);
				soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message=card.player2+":MOVE_TO";
				soa.X=-100;
				soa.Y=lEngineCore.mainSize.Height/2;
				soa.Speed=400;
				lEngineCore.gameControlEvents(soa);
				EndPack.Add(card.player2);
			}
			tableCards.Clear();
		}

		/// <summary>
		/// The computer's card is raised to zorder 1, turned face up because it comes from a hidden
		/// hand, put on the table's computer side and removed from the top pool.
		/// </summary>
		private void MoveComputerCardToTable(string turnCard)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.ZOrder;
			soa.zorder=1;
			soa.message=turnCard;
			lEngineCore.processObjectEvent(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message=turnCard+":OPEN_CARD";
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:TAKE_PLAYER2_CARD:"+turnCard;
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="top_card_pool:REMOVE_CARD:"+turnCard;
			lEngineCore.gameControlEvents(soa);
		}

		/// <summary>
		/// Same as MoveComputerCardToTable for a human card, which is already face up, placed on
		/// the table's human side.
		/// </summary>
		private void MoveHumanCardToTable(string turnCard)
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.ZOrder;
			soa.zorder=1;
			soa.message=turnCard;
			lEngineCore.processObjectEvent(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:TAKE_PLAYER1_CARD:"+turnCard;
			lEngineCore.gameControlEvents(soa);
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:REMOVE_CARD:"+turnCard;
			lEngineCore.gameControlEvents(soa);
		}

		/// <summary>
		/// Ends a single (0) or gambling (1) game once: the result is recorded only while
		/// activeGame is true, and setAcctiveGame(false) runs first. Both hands empty is a draw, an
		/// empty human hand a win, an empty computer hand a loss. With silent set, the game objects
		/// stay visible and no popup or score appears, but the result is still recorded.
		/// </summary>
		private void GameOver(bool silent)
		{						
			switch(gameType)
			{
				case 0:
					if(activeGame)
					{
						setAcctiveGame(false);
						if(!silent) EnableGameObjects(false);
						if(!silent) EnableCardObjects(false);
						lastPushedInMainMenu="new_game";
						if(Player1Pack.Count==0 && Player2Pack.Count==0)
						{
							if(!silent) PopupDrawGame();
						}
						else
						{
							if(Player1Pack.Count==0)
							{
								if(!silent) PopupYouWon();
								// A win or loss is counted at the level the game was played at,
								// not at the current option.
								switch(currentGameAILevel)
								{
									case 0:
										WonStupid++;
										break;
									case 1:
										WonNormal++;
										break;
									case 2:
										WonGenious++;
										break;
								}
							}
							else if(Player2Pack.Count==0)
							{
								if(!silent) PopupIWon();
								switch(currentGameAILevel)
								{
									case 0:
										LostStupid++;
										break;
									case 1:
										LostNormal++;
										break;
									case 2:
										LostGenious++;
										break;
								}
							}
						}
						// With tips on, the score waits for popupScoreTimer so the result popup
						// can be read first. With tips off there is no popup, so the score shows
						// at once.
						if(!silent)
						{
							if(TipsOn)
								popupScoreTimer.Enabled=true;
							else
								popupScore();
						}
					}
					break;
				case 1:
					if(activeGame)
					{
						setAcctiveGame(false);
						if(!silent) EnableGameObjects(false);
						if(!silent) EnableCardObjects(false);
						lastPushedInMainMenu="new_game";
						if(Player1Pack.Count==0 && Player2Pack.Count==0)
						{
							if(!silent) PopupDrawGame();
						}
						else if(Player1Pack.Count==0)
						{
							if(!silent) PopupYouWon();
							// Gambling games always count at the genius level.
							WonGenious++;
							// The stake was already taken at the start, so a win pays it back
							// twice: Money 90 during a game with a stake of 10 becomes 110. A loss
							// leaves Money at 90, and a draw changes nothing.
							Money+=2*Stake;
						}
						else if(Player2Pack.Count==0)
						{
							if(!silent) PopupIWon();
							LostGenious++;
						}
						// In a gambling game the money message always follows after
						// popupScoreTimer, tips or not.
						if(!silent)
						{
							popupScoreTimer.Enabled=true;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Once the result popup has had its time, shows the score for a single game or the money
		/// account for a gambling game.
		/// </summary>
		private void popupScoreTimer_Tick(object sender, EventArgs e)
		{
			popupScoreTimer.Enabled=false;
			switch(gameType)
			{
				case 0:
					popupScore();
					break;
				case 1:
					popupMoney();
					break;
			}
		}

		/// <summary>
		/// Sends every counter to the score window in one colon-separated message: the total, then
		/// won and lost at each level from stupid to genious, then money. The total is the sum of
		/// the six counters, so draws are not in it.
		/// </summary>
		private void popupScore()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			int total=WonGenious+WonNormal+WonStupid+LostGenious+LostNormal+LostStupid;
			soa.message="score_window:SHOW_SCORE:"+total.ToString()+":"+
				WonStupid.ToString()+":"+
				LostStupid.ToString()+":"+
				WonNormal.ToString()+":"+
				LostNormal.ToString()+":"+
				WonGenious.ToString()+":"+
				LostGenious.ToString()+":"+
				Money.ToString();
			lEngineCore.gameControlEvents(soa);
		}

		/// <summary>
		/// The human, defending, takes every card on the table into the hand, each made visible and
		/// movable, and the table is cleared. Player1Turn is left unchanged, so NextTurn starts
		/// another round with the computer attacking.
		/// </summary>
		private void Player1TakesCards()
		{
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="take_cards:action:invisible";
			lEngineCore.gameControlEvents(soa);
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="")
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=card.player1+":action:visible";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=card.player1+":action:movable";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:"+card.player1+":silent";
					lEngineCore.gameControlEvents(soa);
					Player1Pack.Add(card.player1);
				}
				if(card.player2!="")
				{
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=card.player2+":action:visible";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message=card.player2+":action:movable";
					lEngineCore.gameControlEvents(soa);
					soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:ADD_CARD:"+card.player2+":silent";
					lEngineCore.gameControlEvents(soa);
					Player1Pack.Add(card.player2);
				}
			}
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="bottom_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa);
			tableCards.Clear();
			soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="card_table:CLEAR";
			lEngineCore.gameControlEvents(soa);
			NextTurn();
		}

		/// <summary>
		/// In add mode, an extra card is accepted when its rank equals that of any card on the
		/// table. It is placed as a new pair on the human's side with no answer and counts down
		/// some2add, and at zero the computer takes everything. A card of another rank is sent back
		/// with a hint.
		/// </summary>
		private void TakeAdditionalCard(string up)
		{
			bool match=false;
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="")
				{
					if(card.player1[1].ToString()==up[1].ToString())
					{
						match=true;
						break;
					}
				}
				if(card.player2!="")
				{
					if(card.player2[1].ToString()==up[1].ToString())
					{
						match=true;
						break;
					}
				}
			}
			if(match)
			{
				tableCard newCard=new tableCard();
				newCard.player1=up;
				newCard.player2="";
				tableCards.Add(newCard);					
				Player1Pack.Remove(up);
				MoveHumanCardToTable(up);
				some2add--;
				if(some2add==0)
				{
					// takeAdditionalMode is still true here, so Player2TakesCards takes its else
					// branch, leaves add mode and moves the table into the computer's hand.
					Player2TakesCards();
				}
			}
			else
			{
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="bottom_card_pool:MOVE_CARDS";
				lEngineCore.gameControlEvents(soa);
				PopupWrongAdd();
			}
		}

		/// <summary>
		/// The computer gives up a defence. On the first call, if the computer holds more than one
		/// card, it counts how many extra cards the human could add, and when there are any it only
		/// enters add mode and returns. Otherwise, and on the call that ends add mode, the whole
		/// table goes to the computer's hand, face down unless openGame is set, and NextTurn starts
		/// the next round with the human still attacking.
		/// </summary>
		private void Player2TakesCards()
		{	
			if(!takeAdditionalMode && Player2Pack.Count>1)
			{

				some2add=0;
				// Every pairing of a hand card with a table card of the same rank adds one, so a
				// hand card can count more than once: "h7" against a table holding "p7" and "b7"
				// adds 2.
				foreach(string playerCard in Player1Pack)
				{
					foreach(tableCard card in tableCards)
					{
						if(card.player1!="")
						{
							if(card.player1[1].ToString()==playerCard[1].ToString())
							{
								some2add++;
							}
						}
						if(card.player2!="")
						{
							if(card.player2[1].ToString()==playerCard[1].ToString())
							{
								some2add++;
							}
						}
					}
				}				
				if(some2add>0) 
				{						
					takeAdditionalMode=true;
					ScreenObjArgs soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="popup_message:SHOW_TEXT:"+MultiLang.Item("take_cards")+":2000";
					lEngineCore.gameControlEvents(soa);
					// The count is capped at one less than the computer's hand: with 3 cards in
					// its hand the human may add at most 2.
					if(some2add>Player2Pack.Count-1) some2add=Player2Pack.Count-1;
					return;
				}
			}
			else
				takeAdditionalMode=false;
			ScreenObjArgs soa2;
			foreach(tableCard card in tableCards)
			{
				if(card.player1!="")
				{
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message=card.player1+":action:visible";
					lEngineCore.gameControlEvents(soa2);
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message=card.player1+":action:unmovable";
					lEngineCore.gameControlEvents(soa2);
					if(!openGame)
					{
						soa2=new ScreenObjArgs();
						soa2.screenEvent=screenObject.objectEvent.Message;
						soa2.message=card.player1+":CLOSE_CARD";
						lEngineCore.gameControlEvents(soa2);		
					}
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message="top_card_pool:ADD_CARD:"+card.player1+":silent";
					lEngineCore.gameControlEvents(soa2);
					Player2Pack.Add(card.player1);
				}
				if(card.player2!="")
				{
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message=card.player2+":action:visible";
					lEngineCore.gameControlEvents(soa2);
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message=card.player2+":action:unmovable";
					lEngineCore.gameControlEvents(soa2);
					if(!openGame)
					{
						soa2=new ScreenObjArgs();
						soa2.screenEvent=screenObject.objectEvent.Message;
						soa2.message=card.player2+":CLOSE_CARD";
						lEngineCore.gameControlEvents(soa2);		
					}
					soa2=new ScreenObjArgs();
					soa2.screenEvent=screenObject.objectEvent.Message;
					soa2.message="top_card_pool:ADD_CARD:"+card.player2+":silent";
					lEngineCore.gameControlEvents(soa2);
					Player2Pack.Add(card.player2);
				}
			}
			soa2=new ScreenObjArgs();
			soa2.screenEvent=screenObject.objectEvent.Message;
			soa2.message="top_card_pool:MOVE_CARDS";
			lEngineCore.gameControlEvents(soa2);
			tableCards.Clear();
			soa2=new ScreenObjArgs();
			soa2.screenEvent=screenObject.objectEvent.Message;
			soa2.message="card_table:CLEAR";
			lEngineCore.gameControlEvents(soa2);
			NextTurn();
		}
		
		/// <summary>
		/// The human is attacking. With no card pending, the computer's defence for the current
		/// level answers the newest card. The game may then end, or the round closes when the human
		/// has no cards left and the last card is answered. With a card pending, it is placed only
		/// if it passes the check below, and the recursive call lets the computer defend against it
		/// at once.
		/// </summary>
		private void HumanTurn()
		{
			if(cardPlacedByHuman=="")
			{
				switch(currentGameAILevel)
				{
					case 0:
						StupidAIDefence();
						break;
					case 1:
						NormalAIDefence();
						break;
					case 2:
						GeniousAIDefence();
						break;
				}
				if(StartPack.Count==0)
				{
					if(Player1Pack.Count==0 || Player2Pack.Count==0)
					{
						GameOver(false);
						return;
					}
				}
				// The human has nothing left to add and the last card is answered, so the round is
				// discarded.
				if(Player1Pack.Count==0 && tableCards.Count>0 && ((tableCard)tableCards[tableCards.Count-1]).player2!="")
				{
					EndHumanTurn();
				}
			}
			else
			{
				// A card is added only while the computer still holds a card to answer it.
				if(Player2Pack.Count>0 && CheckRules(cardPlacedByHuman))
				{
					tableCard newCard=new tableCard();
					newCard.player1=cardPlacedByHuman;
					newCard.player2="";
					tableCards.Add(newCard);					
					MoveHumanCardToTable(cardPlacedByHuman);
					Player1Pack.Remove(cardPlacedByHuman);
					cardPlacedByHuman="";
					HumanTurn();
				}
				else
				{
					ScreenObjArgs soa=new ScreenObjArgs();
					soa.screenEvent=screenObject.objectEvent.Message;
					soa.message="bottom_card_pool:MOVE_CARDS";
					lEngineCore.gameControlEvents(soa);
					PopupWrongMove();
				}
			}
		}
		
		#endregion
		
		#region popups
		
		/// <summary>
		/// The popup helpers below go through popup_message and show nothing when TipsOn is false;
		/// popupMoney is the exception.
		/// </summary>
		private void PopupDrawGame()
		{
			if(TipsOn)
			{
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+MultiLang.Item("draw_game")+":4000";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Shows the gambling balance as a system message over the main menu, whatever TipsOn says.
		/// </summary>
		private void popupMoney()
		{
			EnableMainMenu(true);
			ScreenObjArgs soa=new ScreenObjArgs();
			soa.screenEvent=screenObject.objectEvent.Message;
			soa.message="system_message:SHOW_TEXT:"+
				MultiLang.Item("money_account")+" "+
				Money.ToString()+"$:"+
				MultiLang.Item("information");
			lEngineCore.gameControlEvents(soa);
		}

		/// <summary>
		/// Picks one of four wrong-move texts at random, since rand.Next(4) yields 0 to 3.
		/// </summary>
		private void PopupWrongMove()
		{
			if(TipsOn)
			{
				int i;
				string sss = "";
				i=rand.Next(4);
				switch(i)
				{
					case 0:
						sss = MultiLang.Item("wrong_move1");
						break;
					case 1:
						sss = MultiLang.Item("wrong_move2");
						break;
					case 2:
						sss = MultiLang.Item("wrong_move3");
						break;
					case 3:
						sss = MultiLang.Item("wrong_move4");
						break;
					default:
						sss = MultiLang.Item("wrong_move1");
						break;
				}
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+sss+":3000";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Shown when an extra card in add mode matches no rank on the table.
		/// </summary>
		private void PopupWrongAdd()
		{
			if(TipsOn)
			{
				string sss;
				sss = MultiLang.Item("wrong_add");
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+sss+":3000";
				lEngineCore.gameControlEvents(soa);
			}
		}
		
		/// <summary>
		/// Announces that the computer attacks; PopupYourTurn below does the same for the human.
		/// </summary>
		private void PopupMyTurn()
		{
			if(TipsOn)
			{
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+MultiLang.Item("my_turn1")+":1000";
				lEngineCore.gameControlEvents(soa);
			}
		}		
		
		private void PopupYourTurn()
		{
			if(TipsOn)
			{
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+MultiLang.Item("your_turn1")+":1000";
				lEngineCore.gameControlEvents(soa);
			}
		}				
		
		/// <summary>
		/// Picks one of three texts for a computer win.
		/// </summary>
		private void PopupIWon()
		{
			if(TipsOn)
			{
				int i=rand.Next(3);			
				string sss = "";
				switch(i)
				{
					case 0:
						sss = MultiLang.Item("i_won1");
						break;
					case 1:
						sss = MultiLang.Item("i_won2");
						break;
					case 2:
						sss = MultiLang.Item("i_won3");
						break;
					default:
						sss = MultiLang.Item("i_won1");
						break;
				}
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+sss+":4000";
				lEngineCore.gameControlEvents(soa);
			}
		}

		/// <summary>
		/// Picks one of three texts for a human win.
		/// </summary>
		private void PopupYouWon()
		{
			if(TipsOn)
			{
				int i=rand.Next(3);				
				string sss = "";
				switch(i)
				{
					case 0:
						sss = MultiLang.Item("you_won1");
						break;
					case 1:
						sss = MultiLang.Item("you_won2");
						break;
					case 2:
						sss = MultiLang.Item("you_won3");
						break;
					default:
						sss = MultiLang.Item("you_won1");
						break;
				}
				ScreenObjArgs soa=new ScreenObjArgs();
				soa.screenEvent=screenObject.objectEvent.Message;
				soa.message="popup_message:SHOW_TEXT:"+sss+":4000";
				lEngineCore.gameControlEvents(soa);
			}
		}
		#endregion
		#region internal_types

		/// <summary>
		/// One position on the table: player1 is the human's side and player2 the computer's side,
		/// whichever of them attacked, and an empty string marks a side not played yet. SaveAndExit
		/// writes an empty side as "__".
		/// </summary>
		private class tableCard
		{
			public string player1 = "";
			public string player2 = "";
			public tableCard()
			{}
		}

		#endregion
	}
}
