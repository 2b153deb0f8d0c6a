/*
 * Draws a score panel: a background image with labelled statistics for games played, wins and
 * losses against three computer levels, and money earned against a human. The constructor reads
 * every label from MultiLang and every position, size, font and colour from resourceCollector,
 * placing each text rectangle relative to the panel's own origin. A SHOW_SCORE message fills in
 * the value strings, makes the panel visible, asks the engine to redraw it and takes exclusive
 * focus. A mouse click or key press then hides it, releases focus, redraws the area and sends a
 * BUTTON_PUSHED message carrying this object's id, the message type that GameControl's event
 * handler routes to ButtonPushed.
 */
namespace DaldeLix {
	using System.Drawing;
	using System.Drawing.Imaging;
	using System;
	using System.Windows.Forms;
	using CybeNex;

	/// <summary>
	/// For showing score results.
	/// </summary>
	public class Score : screenObject
	{
		/// <summary>
		/// Background image.
		/// </summary>
		Bitmap background;
		/// <summary>
		/// Border rectangle.
		/// </summary>
		Rectangle borderRect;
		/// <summary>
		/// Header.
		/// </summary>
		string header;
		/// <summary>
		/// All games.
		/// </summary>
		string allGames;
		/// <summary>
		/// Won/lost.
		/// </summary>
		string won_lost;
		/// <summary>
		/// Against computer.
		/// </summary>
		string againstComputer;
		/// <summary>
		/// Stupid/Normal/Genious.
		/// </summary>
		string sComp, nComp, gComp;
		/// <summary>
		/// Against human.
		/// </summary>
		string againstHuman;
		/// <summary>
		/// Dimensions.
		/// </summary>
		RectangleF headerRect, allGamesRect, won_lostRect, againstComputerRect, sCompRect, nCompRect, gCompRect, againstHumanRect, humanScoreRect;
		/// <summary>
		/// Fonts.
		/// </summary>
		Font headerFont, allGamesFont, won_lostFont, againstComputerFont, sCompFont, nCompFont, gCompFont, againstHumanFont, humanScoreFont;
		/// <summary>
		/// Colors.
		/// </summary>
		Color headerColor, allGamesColor, won_lostColor, againstComputerColor, sCompColor, nCompColor, gCompColor, againstHumanColor, humanScoreColor;
		/// <summary>
		/// Brushes.
		/// </summary>
		SolidBrush headerBrush, allGamesBrush, won_lostBrush, againstComputerBrush, sCompBrush, nCompBrush, gCompBrush, againstHumanBrush, humanScoreBrush;
		/// <summary>
		/// Various string formats.
		/// </summary>
		StringFormat sFormCenter, sFormLeft, sFormRight;
		/// <summary>
		/// Played games.
		/// </summary>
		string playedGames;
		/// <summary>
		/// Values about wins and losts.
		/// </summary>
		string wonAgainstStupid, lostAgainstStupid, wonAgainstNormal, lostAgainstNormal, wonAgainstGenious, lostAgainstGenious;
		/// <summary>
		/// Amount of played money.
		/// </summary>
		string earnedMoney;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">ID of score objects.</param>
		/// <param name="gid">ID of game object.</param>
		/// <param name="ec">Engine core.</param>
		/// <param name="lv">Recovering object's level.</param>
		public Score(string id, string gid, ref EngineCore ec, int lv) : base(id, gid, ref ec)
		{
			// The level passed in is stored in the inherited field before any layout is read.
			level = lv;
			background = resourceCollector.getImage("score");
			// The panel takes its width and height from the "score" image, so the background is
			// always drawn at its natural pixel size.
			borderRect = new Rectangle();
			borderRect.Width = background.Width;
			borderRect.Height = background.Height;
			// Only the panel origin comes from absolute coordinates; every other rectangle adds
			// its own offset to this origin. For example, with the panel at (100, 50) and a
			// "score_header" offset of (10, 5), the header rectangle starts at (110, 55). Moving
			// the panel therefore only needs the "score" position changed.
			borderRect.X = resourceCollector.getX("score");
			borderRect.Y = resourceCollector.getY("score");
			header = MultiLang.Item("score_header");
			headerRect = new RectangleF();
			headerRect.X = borderRect.X + resourceCollector.getX("score_header");
			headerRect.Y = borderRect.Y + resourceCollector.getY("score_header");
			headerRect.Width = resourceCollector.getSize("score_header").Width;
			headerRect.Height = resourceCollector.getSize("score_header").Height;
			headerFont = new Font(resourceCollector.getFont("score_header"), resourceCollector.getFontSize("score_header"), FontStyle.Bold);
			headerColor = resourceCollector.getColor("score_header");
			headerBrush = new SolidBrush(headerColor);
			// Centered in both directions; used for the header, the won/lost caption, both
			// "against" captions and the money value.
			sFormCenter = new StringFormat();
			sFormCenter.Alignment = StringAlignment.Center;
			sFormCenter.LineAlignment = StringAlignment.Center;

			allGames = MultiLang.Item("score_all_games");
			allGamesRect = new RectangleF();
			allGamesRect.X = borderRect.X + resourceCollector.getX("score_all_games");
			allGamesRect.Y = borderRect.Y + resourceCollector.getY("score_all_games");
			allGamesRect.Width = resourceCollector.getSize("score_all_games").Width;
			allGamesRect.Height = resourceCollector.getSize("score_all_games").Height;
			allGamesFont = new Font(resourceCollector.getFont("score_all_games"), resourceCollector.getFontSize("score_all_games"), FontStyle.Bold);
			allGamesColor = resourceCollector.getColor("score_all_games");
			allGamesBrush = new SolidBrush(allGamesColor);
			// The left and right formats let a label and its value share one rectangle: the label
			// is drawn near the left edge and the value near the right edge on the same row.
			sFormLeft = new StringFormat();
			sFormLeft.Alignment = StringAlignment.Near;
			sFormLeft.LineAlignment = StringAlignment.Center;
			sFormRight = new StringFormat();
			sFormRight.Alignment = StringAlignment.Far;
			sFormRight.LineAlignment = StringAlignment.Center;
			// Only playedGames starts as an empty string; the six win and loss strings and
			// earnedMoney stay null until ShowScore runs. Before that, their concatenations in
			// drawing produce just " / " and "$", because C# treats a null string as empty in
			// concatenation.
			playedGames = "";

			won_lost = MultiLang.Item("score_won_lost");
			won_lostRect = new RectangleF();
			won_lostRect.X = borderRect.X + resourceCollector.getX("score_won_lost");
			won_lostRect.Y = borderRect.Y + resourceCollector.getY("score_won_lost");
			won_lostRect.Width = resourceCollector.getSize("score_won_lost").Width;
			won_lostRect.Height = resourceCollector.getSize("score_won_lost").Height;
			won_lostFont = new Font(resourceCollector.getFont("score_won_lost"), resourceCollector.getFontSize("score_won_lost"), FontStyle.Bold);
			won_lostColor = resourceCollector.getColor("score_won_lost");
			won_lostBrush = new SolidBrush(won_lostColor);

			againstComputer = MultiLang.Item("score_against_computer");
			againstComputerRect = new RectangleF();
			againstComputerRect.X = borderRect.X + resourceCollector.getX("score_against_computer");
			againstComputerRect.Y = borderRect.Y + resourceCollector.getY("score_against_computer");
			againstComputerRect.Width = resourceCollector.getSize("score_against_computer").Width;
			againstComputerRect.Height = resourceCollector.getSize("score_against_computer").Height;

			againstComputerFont = new Font(resourceCollector.getFont("score_against_computer"), resourceCollector.getFontSize("score_against_computer"), FontStyle.Bold);
			againstComputerColor = resourceCollector.getColor("score_against_computer");
			againstComputerBrush = new SolidBrush(againstComputerColor);

			sComp = MultiLang.Item("stupid");
			sCompRect = new RectangleF();
			sCompRect.X = borderRect.X + resourceCollector.getX("score_computer_stupid");
			sCompRect.Y = borderRect.Y + resourceCollector.getY("score_computer_stupid");
			sCompRect.Width = resourceCollector.getSize("score_computer_stupid").Width;
			sCompRect.Height = resourceCollector.getSize("score_computer_stupid").Height;

			sCompFont = new Font(resourceCollector.getFont("score_computer_stupid"), resourceCollector.getFontSize("score_computer_stupid"), FontStyle.Bold);
			sCompColor = resourceCollector.getColor("score_computer_stupid");
			sCompBrush = new SolidBrush(sCompColor);

			nComp = MultiLang.Item("normal");
			nCompRect = new RectangleF();
			nCompRect.X = borderRect.X + resourceCollector.getX("score_computer_normal");
			nCompRect.Y = borderRect.Y + resourceCollector.getY("score_computer_normal");
			nCompRect.Width = resourceCollector.getSize("score_computer_normal").Width;
			nCompRect.Height = resourceCollector.getSize("score_computer_normal").Height;

			nCompFont = new Font(resourceCollector.getFont("score_computer_normal"), resourceCollector.getFontSize("score_computer_normal"), FontStyle.Bold);
			nCompColor = resourceCollector.getColor("score_computer_normal");
			nCompBrush = new SolidBrush(nCompColor);

			gComp = MultiLang.Item("genious");
			gCompRect = new RectangleF();
			gCompRect.X = borderRect.X + resourceCollector.getX("score_computer_genious");
			gCompRect.Y = borderRect.Y + resourceCollector.getY("score_computer_genious");
			gCompRect.Width = resourceCollector.getSize("score_computer_genious").Width;
			gCompRect.Height = resourceCollector.getSize("score_computer_genious").Height;

			gCompFont = new Font(resourceCollector.getFont("score_computer_genious"), resourceCollector.getFontSize("score_computer_genious"), FontStyle.Bold);
			gCompColor = resourceCollector.getColor("score_computer_genious");
			gCompBrush = new SolidBrush(gCompColor);
	
			// human score
			againstHuman = MultiLang.Item("score_against_human");
			againstHumanRect = new RectangleF();
			againstHumanRect.X = borderRect.X + resourceCollector.getX("score_against_human");
			againstHumanRect.Y = borderRect.Y + resourceCollector.getY("score_against_human");
			againstHumanRect.Width = resourceCollector.getSize("score_against_human").Width;
			againstHumanRect.Height = resourceCollector.getSize("score_against_human").Height;

			againstHumanFont = new Font(resourceCollector.getFont("score_against_human"), resourceCollector.getFontSize("score_against_human"), FontStyle.Bold);
			againstHumanColor = resourceCollector.getColor("score_against_human");
			againstHumanBrush = new SolidBrush(againstHumanColor);
			
			// This rectangle has no label of its own; it only holds the earned money value.
			humanScoreRect = new RectangleF();
			humanScoreRect.X = borderRect.X + resourceCollector.getX("score_human");
			humanScoreRect.Y = borderRect.Y + resourceCollector.getY("score_human");
			humanScoreRect.Width = resourceCollector.getSize("score_human").Width;
			humanScoreRect.Height = resourceCollector.getSize("score_human").Height;

			humanScoreFont = new Font(resourceCollector.getFont("score_human"), resourceCollector.getFontSize("score_human"), FontStyle.Bold);
			humanScoreColor = resourceCollector.getColor("score_human");
			humanScoreBrush = new SolidBrush(humanScoreColor);
		}
		/// <summary>
		/// Implementation of drawing.
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="redrawRect">A redraw rectangle.</param>
		public override void drawScreenObject(ref Graphics graph, Rectangle redrawRect)
		{
			// The whole panel is repainted whenever it overlaps the redraw rectangle at all, not
			// just the overlapping part.
			if (borderRect.IntersectsWith(redrawRect))
			{
				// draw background
				graph.DrawImage(background, borderRect, 0, 0, borderRect.Width, borderRect.Height, GraphicsUnit.Pixel, ia);
				graph.DrawString(header, headerFont, headerBrush, headerRect, sFormCenter);
				// game statistics
				graph.DrawString(allGames, allGamesFont, allGamesBrush, allGamesRect, sFormLeft);
				// Drawn into the same rectangle as the "all games" label, but right aligned, so
				// the count sits at the end of that row.
				graph.DrawString(playedGames, allGamesFont, allGamesBrush, allGamesRect, sFormRight);
				graph.DrawString(won_lost, won_lostFont, won_lostBrush, won_lostRect, sFormCenter);
				// against computer - stupid
				graph.DrawString(againstComputer, againstComputerFont, againstComputerBrush, againstComputerRect, sFormCenter);
				graph.DrawString(sComp, sCompFont, sCompBrush, sCompRect, sFormLeft);
				// Values appear as "won / lost"; for example, parameters 1 and 2 of "3" and "5"
				// show "3 / 5".
				graph.DrawString(wonAgainstStupid + " / " + lostAgainstStupid, sCompFont, sCompBrush, sCompRect, sFormRight);
				// against normal computer
				graph.DrawString(nComp, nCompFont, nCompBrush, nCompRect, sFormLeft);
				graph.DrawString(wonAgainstNormal + " / " + lostAgainstNormal, nCompFont, nCompBrush, nCompRect, sFormRight);
				// against genious computer
				graph.DrawString(gComp, gCompFont, gCompBrush, gCompRect, sFormLeft);
				graph.DrawString(wonAgainstGenious + " / " + lostAgainstGenious, gCompFont, gCompBrush, gCompRect, sFormRight);
				// against human
				graph.DrawString(againstHuman, againstHumanFont, againstHumanBrush, againstHumanRect, sFormCenter);
				// score human
				graph.DrawString(earnedMoney + "$", humanScoreFont, humanScoreBrush, humanScoreRect, sFormCenter);
			}
		}
		/// <summary>
		/// Event handler.
		/// </summary>
		/// <param name="ev"></param>
		public override void handleEvent(ScreenObjArgs ev)
		{
			// The base class handles the event first; the score-specific handling follows.
			base.handleEvent(ev);
			switch (ev.screenEvent)
			{
				case screenObject.objectEvent.MouseDown : HideScore(); break; // clicking mouse on score object's area means close it
				// Any key press that reaches this object closes the panel, just as a click does.
				case screenObject.objectEvent.KeyDown : HideScore(); break;
				case screenObject.objectEvent.Message :
					messageProcessor mp = new messageProcessor(ev.message);
					if (mp.ok)
					{
						switch(mp.Type)
						{
							// SHOW_SCORE is the only message type acted on; every other message
							// type is ignored here.
							case "SHOW_SCORE" : ShowScore(ref mp); break;
						}
					}
					break;
			}
		}
		/// <summary>
		/// Show score. For proper parameter names see private implementation earlier.
		/// </summary>
		/// <param name="mp"></param>
		private void ShowScore(ref messageProcessor mp)
		{
			// set data on the object
			playedGames = mp.getParm(0);
			// Parameter order is fixed: 0 is games played, 1 and 2 are won and lost against the
			// stupid level, 3 and 4 against normal, 5 and 6 against genious, and 7 is the money
			// amount. A sender must keep this order or the values land on the wrong rows.
			wonAgainstStupid = mp.getParm(1);
			lostAgainstStupid = mp.getParm(2);
			wonAgainstNormal = mp.getParm(3);
			lostAgainstNormal = mp.getParm(4);
			wonAgainstGenious = mp.getParm(5);
			lostAgainstGenious = mp.getParm(6);
			earnedMoney = mp.getParm(7);
			// screen object stuff
			visible = true;
			// The redraw covers the whole panel rectangle and is requested after visible is set,
			// so the repaint includes the panel.
			ScreenObjArgs sc;
			gameObjectInterface add = this;
			sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.Redraw;
			sc.X = borderRect.X;
			sc.Y = borderRect.Y;
			sc.Width = borderRect.Width;
			sc.Height = borderRect.Height;
			engineCore.processScreenObjectEvent(ref add, sc);
			// Exclusive focus with the message "focus" routes later input to this panel so the
			// next click or key hides it. HideScore sends the same event with an empty message to
			// end it.
			sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.ExclusiveFocus;
			sc.message = "focus";
			engineCore.processScreenObjectEvent(ref add, sc);
		}
		/// <summary>
		/// Hide score.
		/// </summary>
		private void HideScore()
		{
			// Hiding mirrors ShowScore in reverse order: focus is released first, then the object
			// turns invisible, then the area is redrawn so what lies beneath shows again.
			ScreenObjArgs sc;
			gameObjectInterface add = this;
			sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.ExclusiveFocus;
			sc.message = "";
			engineCore.processScreenObjectEvent(ref add, sc);
			visible = false;
			sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.Redraw;
			sc.X = borderRect.X;
			sc.Y = borderRect.Y;
			sc.Width = borderRect.Width;
			sc.Height = borderRect.Height;
			engineCore.processScreenObjectEvent(ref add, sc);
			// send message that is done
			sc = new ScreenObjArgs();
			sc.screenEvent = screenObject.objectEvent.Message;
			// The id is appended as the message parameter, so a game control can tell from the
			// button id that this panel was closed.
			sc.message = "GAMECONTROL:BUTTON_PUSHED:" + id;
			engineCore.processScreenObjectEvent(ref add, sc);
		}
		/// <summary>
		/// Returns borderRect.
		/// </summary>
		/// <returns></returns>
		public override Rectangle getBounds()
		{
			// Bounds and hit testing both use the full panel rectangle, which matches the redraw
			// area used when showing and hiding.
			return borderRect;
		}
		/// <summary>
		/// Returns true if specified point is inside borderRect.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public override bool isPointInside(int x, int y)
		{
			return borderRect.Contains(x, y);
		}
		/// <summary>
		/// Drawable property.
		/// </summary>
		public override bool Drawable
		{
			// Constant; whether the panel actually shows depends on the inherited visible flag
			// that ShowScore and HideScore switch.
			get {return true;}
		}
		/// <summary>
		/// HasEvents propety.
		/// </summary>
		public override bool HasEvents
		{
			// Constant, so the object always takes part in event handling; the click and key
			// handling above closes it.
			get {return true;}
		}
	}
}
