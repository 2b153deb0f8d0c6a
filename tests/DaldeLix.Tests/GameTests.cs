/*
 * Plays whole games through the harness with a simple scripted human. HumanMove reads the private
 * hand, table and turn fields and answers the way the screen objects would: it reports a
 * double-clicked card or pushes Pass or Take. PlayUntil alternates that move with pumping the
 * WinForms timers, which Quick has cut to 20 ms, until a wanted state comes up or the game ends.
 * The tests then check the deal, the statistics and score window, the gambling account, the demo
 * script, saving on exit and continuing, and playing a card by double-click, keys and drag.
 */
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Each table entry holds the human's card in player1 and the computer's in player2. An
        /// empty string marks a side that has not played yet.
        /// </summary>
        static string Side(object tableCard, string player)
        {
            return (string)tableCard.GetType().GetField(player).GetValue(tableCard);
        }

        /// <summary>
        /// Asks the game's private compareCards whether card up beats card down; the scripted
        /// defender relies on this rule.
        /// </summary>
        static bool Beats(GameHarness game, string up, string down)
        {
            return (bool)game.Call("compareCards", up, down);
        }

        /// <summary>Turn delays shortened so a whole game runs in a test.</summary>
        static void Quick(GameHarness game)
        {
            foreach (string t in new[] { "startGameTimer", "computerEndTurnTimer", "popupScoreTimer" })
                game.Get<Timer>(t).Interval = 20;
        }

        /// <summary>
        /// While either timer runs, the game is between its own steps, so the scripted human waits.
        /// </summary>
        static bool Busy(GameHarness game)
        {
            return game.Get<Timer>("startGameTimer").Enabled || game.Get<Timer>("computerEndTurnTimer").Enabled;
        }

        /// <summary>
        /// One move of a simple human player, made as the screen objects report it: a card
        /// double-clicked, or the Take or Pass button.
        /// </summary>
        static void HumanMove(GameHarness game)
        {
            ArrayList hand = game.Get<ArrayList>("Player1Pack");
            ArrayList table = game.Get<ArrayList>("tableCards");
            if (game.Get<bool>("takeAdditionalMode")) { game.Push("pass_turn"); return; }
            if (game.Get<bool>("Player1Turn"))
            {
                // When attacking, the human opens with the first card on an empty table, or
                // presses Pass once the computer has answered the last card; otherwise it waits.
                if (table.Count == 0 && hand.Count > 0)
                    game.Report("GAMECONTROL:DOUBLECLICK:" + hand[0]);
                else if (table.Count > 0 && Side(table[table.Count - 1], "player2") != "")
                    game.Push("pass_turn");
                return;
            }
            // When defending, the human plays the first card, in hand order, that beats the open
            // attack, or takes the cards if none does. With no open attack there is nothing to do.
            string attack = OpenAttack(game);
            if (attack == null) return;
            foreach (string card in hand)
                if (Beats(game, card, attack))
                {
                    game.Report("GAMECONTROL:DOUBLECLICK:" + card);
                    return;
                }
            game.Push("take_cards");
        }

        static void PlayToTheEnd(GameHarness game)
        {
            PlayUntil(game, () => !game.Get<bool>("activeGame"));
        }

        /// <summary>The computer's attacking card that the human has yet to answer, or null.</summary>
        static string OpenAttack(GameHarness game)
        {
            ArrayList table = game.Get<ArrayList>("tableCards");
            // Returns null when the human is the attacker, the table is empty, or the last pair
            // already holds the human's answer.
            if (game.Get<bool>("Player1Turn") || table.Count == 0 || Side(table[table.Count - 1], "player1") != "") return null;
            return Side(table[table.Count - 1], "player2");
        }

        /// <summary>
        /// Returns the first card of before that is gone from now, or null. Cards added to now do
        /// not count, so a refilled hand still shows which card left it.
        /// </summary>
        static string Missing(ArrayList before, ArrayList now)
        {
            foreach (string card in before) if (!now.Contains(card)) return card;
            return null;
        }

        /// <summary>Plays on as HumanMove does until the state comes up.</summary>
        static void PlayUntil(GameHarness game, System.Func<bool> state)
        {
            // Makes at most 2000 moves. Each one waits up to 5 seconds for the game's timers to
            // stop, then checks the state before moving. It stops looping as soon as the game ends
            // without the state.
            for (int step = 0; step < 2000; step++)
            {
                GameHarness.PumpUntil(() => !Busy(game), 5000);
                if (state()) return;
                if (!game.Get<bool>("activeGame")) break;
                HumanMove(game);
                GameHarness.Pump(5);
            }
            Assert.Fail("the state did not come up");
        }

        /// <summary>
        /// Sums the won and lost counters over the three computer levels.
        /// </summary>
        static int Played(GameHarness game)
        {
            int total = 0;
            foreach (string p in new[] { "WonStupid", "WonNormal", "WonGenious", "LostStupid", "LostNormal", "LostGenious" })
                total += game.Stat(p);
            return total;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void SingleGamePlaysToAResultThatTheStatisticsCount(int aiLevel)
        {
            GameHarness game = new GameHarness();
            // AILevel is a private property. It is set before the game starts, and
            // currentGameAILevel then shows that the new game took it up.
            typeof(DurakGameControl).GetProperty("AILevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game.Control, aiLevel, null);
            StartSingle(game);
            Assert.Equal(aiLevel, game.Get<int>("currentGameAILevel"));
            Assert.Equal(6, game.Get<ArrayList>("Player1Pack").Count);
            Assert.Equal(6, game.Get<ArrayList>("Player2Pack").Count);
            Assert.True(game.Shown("trump"));
            // the trump card lay sideways while still closed: its back was turned too
            screenObject trumpCard = game.Find(game.Get<string>("trump"));
            System.Drawing.Bitmap back = (System.Drawing.Bitmap)GameHarness.Field(trumpCard, "verticalClosed");
            System.Drawing.Bitmap sideways = (System.Drawing.Bitmap)GameHarness.Field(trumpCard, "horizontalClosed");
            // A quarter turn takes the upright back's top-left corner to the bottom-left of the
            // sideways image, so both corners must hold the same colour.
            Assert.Equal(back.GetPixel(0, 0), sideways.GetPixel(0, sideways.Height - 1));

            PlayToTheEnd(game);

            Assert.False(game.Get<bool>("activeGame"));
            ArrayList human = game.Get<ArrayList>("Player1Pack"), computer = game.Get<ArrayList>("Player2Pack");
            Assert.True(human.Count == 0 || computer.Count == 0);
            Assert.True(GameHarness.PumpUntil(() => game.Shown("score_window"), 3000));
            // A draw, with both hands empty, is expected to add nothing to the counters; any other
            // ending counts one game.
            int expected = human.Count == 0 && computer.Count == 0 ? 0 : 1;
            Assert.Equal(expected, Played(game));
            // the score window counts the game under the computer's level
            string level = new[] { "Stupid", "Normal", "Genious" }[aiLevel];
            object score = game.Find("score_window");
            Assert.Equal(expected.ToString(), GameHarness.Field(score, "playedGames"));
            // For aiLevel 1 this reads wonAgainstNormal and lostAgainstNormal, which together must
            // equal the games counted.
            Assert.Equal(expected, int.Parse((string)GameHarness.Field(score, "wonAgainst" + level)) + int.Parse((string)GameHarness.Field(score, "lostAgainst" + level)));
            Assert.False(game.Find("continue_game").Enabled);
        }

        static void StartSingle(GameHarness game)
        {
            // Quick runs first, so the deal and the first turns already use the short delays.
            Quick(game);
            game.CloseAbout();
            game.Push("new_game");
            game.Push("single_game");
        }

        [Fact]
        public void AWrongDefenceIsRefusedWithItsPopupAndTheCardStaysInTheHand()
        {
            GameHarness game = new GameHarness();
            StartSingle(game);
            ArrayList hand = game.Get<ArrayList>("Player1Pack"), table = game.Get<ArrayList>("tableCards");
            string wrong = null;
            PlayUntil(game, () =>
            {
                // Scans the whole hand on each check and keeps the last card that fails to beat
                // the open attack.
                foreach (string card in hand)
                    if (OpenAttack(game) != null && !Beats(game, card, OpenAttack(game))) wrong = card;
                return wrong != null;
            });
            game.Report("GAMECONTROL:DOUBLECLICK:" + wrong);
            // The refused card is still in hand, the attack stays unanswered, and a popup message
            // is shown.
            Assert.True(hand.Contains(wrong));
            Assert.Equal("", Side(table[table.Count - 1], "player1"));
            Assert.True(game.Shown("popup_message"));
        }

        [Fact]
        public void GamblingGameTakesTheStakeAndPaysAWin()
        {
            GameHarness game = new GameHarness();
            Quick(game);
            game.CloseAbout();
            game.Push("new_game");
            game.Push("gambling_game");
            Assert.True(game.Shown("gamble_on"));
            Assert.False(game.Shown("single_game"));
            // up arrow: the stake goes from 10 to 20, within the 100 on the account
            game.Key(Keys.Up);
            GameHarness.Pump(400);
            // After this click at (45, 211) the game becomes active with the chosen stake.
            game.Click(20 + 20 + 5, 80 + 126 + 5);
            GameHarness.PumpUntil(() => game.Get<bool>("activeGame"), 3000);
            Assert.False(game.Shown("gamble_on"));
            Assert.Equal(20, game.Get<int>("stake"));
            // The stake comes off the account of 100 when the game starts: 100 - 20 = 80.
            Assert.Equal(80, game.Get<int>("money"));

            PlayToTheEnd(game);

            bool humanWon = game.Get<ArrayList>("Player1Pack").Count == 0 && game.Get<ArrayList>("Player2Pack").Count > 0;
            // A win pays back twice the stake, 80 + 2 * 20 = 120. A loss, or a draw with both
            // hands empty, leaves 80.
            Assert.Equal(humanWon ? 120 : 80, game.Get<int>("money"));
            // A system message announces the result, and the menu returns.
            Assert.True(GameHarness.PumpUntil(() => game.Shown("system_message"), 3000));
            Assert.True(game.Shown("new_game"));
        }

        [Fact]
        public void DemoPlaysItselfAndTheMenuButtonStopsIt()
        {
            GameHarness game = new GameHarness();
            game.CloseAbout();
            game.Push("new_game");
            game.Push("demo_game");
            Timer demo = game.Get<Timer>("demoGameTimer");
            Assert.True(game.Shown("demo_message"));
            Assert.True(demo.Enabled);
            // the script's steps, without their reading pauses
            while (game.Get<int>("demoCycle") < 5) { demo.Interval = 10; GameHarness.Pump(30); }
            game.Push("open_menu");
            // The menu button stops the demo timer at once and brings back the game-type menu.
            Assert.False(demo.Enabled);
            Assert.True(game.Shown("single_game"));
            Assert.False(game.Shown("open_menu"));

            game.Push("demo_game");
            // Starting the demo again restarts the script from its first step.
            Assert.Equal(0, game.Get<int>("demoCycle"));
            // Left alone, the script ends within 200 short rounds: it shows the menu and stops its
            // own timer.
            for (int i = 0; i < 200 && !game.Shown("single_game"); i++) { demo.Interval = 10; GameHarness.Pump(30); }
            Assert.True(game.Shown("single_game"));
            Assert.False(demo.Enabled);
        }

        [Fact]
        public void ExitFromTheRunningWindowSavesTheGameAndContinueMakesTheComputersPendingMove()
        {
            GameHarness game = new GameHarness();
            StartSingle(game);
            ArrayList table = game.Get<ArrayList>("tableCards");
            // the human's attack is beaten: Pass leaves the computer to attack next
            PlayUntil(game, () => game.Get<bool>("Player1Turn") && table.Count > 0 && Side(table[table.Count - 1], "player2") != "");
            string hand = null, deck = null;
            bool exitPushed = false;
            // The moves run from a timer tick, so they happen inside Application.Run's message
            // loop. The tick disables itself first so that it runs only once.
            Timer user = new Timer { Interval = 100, Enabled = true };
            user.Tick += (sender, e) =>
            {
                user.Enabled = false;
                game.Push("pass_turn");
                // The hand and deck are recorded after Pass and before Exit; the saved game must
                // restore this state.
                hand = string.Join("", game.Get<ArrayList>("Player1Pack").ToArray());
                deck = string.Join("", game.Get<ArrayList>("StartPack").ToArray());
                game.Push("open_menu");
                exitPushed = true;
                game.Push("exit");
            };
            // as Program runs the window; Exit must end the message loop at once
            System.Diagnostics.Stopwatch running = System.Diagnostics.Stopwatch.StartNew();
            Application.Run(game.Form);
            // An enabled continue_game after Exit shows that the game was saved.
            Assert.True(exitPushed && game.Find("continue_game").Enabled);
            Assert.True(running.Elapsed.TotalSeconds < 5, "Exit took " + running.Elapsed);

            // The next start keeps the settings file. It must load the same hand, deck and trump,
            // with the computer to move and an empty table.
            GameHarness next = new GameHarness(freshSettings: false);
            Assert.True(next.Find("continue_game").Enabled);
            Assert.Equal(hand, string.Join("", next.Get<ArrayList>("Player1Pack").ToArray()));
            Assert.Equal(deck, string.Join("", next.Get<ArrayList>("StartPack").ToArray()));
            Assert.Equal(game.Get<string>("trump"), next.Get<string>("trump"));
            Assert.False(next.Get<bool>("Player1Turn"));
            Assert.Empty(next.Get<ArrayList>("tableCards"));
            next.CloseAbout();
            Quick(next);
            next.Push("continue_game");
            Assert.True(next.Shown("bottom_card_pool"));
            Assert.False(next.Shown("new_game"));
            // After Continue, the computer makes its pending attack, or the turn has already come
            // back to the human.
            Assert.True(GameHarness.PumpUntil(() => OpenAttack(next) != null || next.Get<bool>("Player1Turn"), 3000), "the computer's move");
            PlayToTheEnd(next);
            Assert.False(next.Get<bool>("activeGame"));
        }

        /// <summary>
        /// A single game played on until the human is to open an attack with two cards or more;
        /// input reaches the hand once the turn's popup has gone.
        /// </summary>
        static GameHarness HumanToAttack()
        {
            GameHarness game = new GameHarness();
            StartSingle(game);
            ArrayList hand = game.Get<ArrayList>("Player1Pack"), table = game.Get<ArrayList>("tableCards");
            PlayUntil(game, () => game.Get<bool>("Player1Turn") && table.Count == 0 && hand.Count > 1);
            Assert.True(GameHarness.PumpUntil(() => !game.Shown("popup_message"), 3000), "turn popup");
            return game;
        }

        [Fact]
        public void ACardDoubleClickedWithTheMouseIsPlayedAndThenStaysWhereTheTablePutIt()
        {
            GameHarness game = HumanToAttack();
            ArrayList hand = game.Get<ArrayList>("Player1Pack");
            string card = (string)hand[0];
            Timer moving = (Timer)GameHarness.Field(game.Find(card), "moveTimer");
            // The card must stop sliding first, or the click point taken from its bounds could
            // miss it.
            Assert.True(GameHarness.PumpUntil(() => !moving.Enabled, 3000), "card at rest");
            System.Drawing.Rectangle at = game.Find(card).getBounds();
            // Two clicks at the same point make the double click. x + 2 stays on the card's left
            // edge, which the next card does not cover.
            game.Click(at.X + 2, at.Y + 5);
            game.Click(at.X + 2, at.Y + 5);
            Assert.False(hand.Contains(card), "double-clicked " + card);

            Assert.True(GameHarness.PumpUntil(() => !moving.Enabled, 3000), "card on the table");
            at = game.Find(card).getBounds();
            // Dragging a card already on the table by 20 pixels must leave its bounds unchanged.
            game.Drag(at.X + 5, at.Y + 5, at.X + 25, at.Y + 25);
            Assert.Equal(at, game.Find(card).getBounds());
        }

        [Fact]
        public void TheHumanPlaysACardWithTheKeyboardAndByDraggingItOntoTheTable()
        {
            GameHarness game = HumanToAttack();
            ArrayList hand = game.Get<ArrayList>("Player1Pack"), table = game.Get<ArrayList>("tableCards");
            // Keeps a copy of the hand from before the keys, for Missing to compare against.
            ArrayList before = (ArrayList)hand.Clone();
            game.Key(Keys.Right);
            game.Key(Keys.Space);
            // the card that left the hand lies on the table, or the computer has already taken it
            // (and the hand may have been refilled)
            string played = null;
            // played is assigned inside the condition, so it holds the card once the wait ends.
            Assert.True(GameHarness.PumpUntil(() => (played = Missing(before, hand)) != null, 3000), "played by keys");
            bool onTable = false;
            foreach (object tc in table) onTable |= Side(tc, "player1") == played;
            Assert.True(onTable || game.Get<ArrayList>("Player2Pack").Contains(played), "played " + played);

            string defence = null;
            PlayUntil(game, () =>
            {
                foreach (string card in hand)
                    if (OpenAttack(game) != null && Beats(game, card, OpenAttack(game))) defence = card;
                return defence != null;
            });
            Assert.True(GameHarness.PumpUntil(() => !game.Shown("popup_message"), 3000), "popup before the drag");
            // the card has come to rest in the hand; its left edge is not covered by its neighbour
            Assert.True(GameHarness.PumpUntil(() => !((Timer)GameHarness.Field(game.Find(defence), "moveTimer")).Enabled, 3000), "card at rest");
            System.Drawing.Rectangle from = game.Find(defence).getBounds(), to = game.Find("card_table").getBounds();
            // Worked example: a card at (100, 250) with height 60 is pressed at (102, 280), on its
            // uncovered left edge, and released on the centre of card_table.
            int x = from.X + 2, y = from.Y + from.Height / 2;
            int tx = to.X + to.Width / 2, ty = to.Y + to.Height / 2;
            game.Drag(x, y, tx, ty);
            // After the drag, the card has left the hand and sits on the table as the human's side
            // of a pair.
            Assert.False(hand.Contains(defence), "dragged " + defence + " from " + from);
            onTable = false;
            foreach (object tc in table) onTable |= Side(tc, "player1") == defence;
            Assert.True(onTable, defence + " on the table");
        }
    }
}
