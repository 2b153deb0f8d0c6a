/*
 * Checks the first screens of the game: the about box shown when no registration is found, the
 * main menu it leads to, each menu entry with its back action, and moving around the menu with the
 * keyboard. The tests work only through GameHarness, pressing named screen objects and sending
 * keys, and then read which objects are shown, enabled or focused.
 */
using System.Windows.Forms;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class StartTests
    {
        [Fact]
        public void UnregisteredStartShowsTheAboutBoxAndItsOkLeadsToTheMainMenu()
        {
            GameHarness game = new GameHarness();
            Assert.True(game.Shown("about"));
            Assert.False(game.Shown("new_game"));
            game.CloseAbout();
            Assert.False(game.Shown("about"));
            Assert.True(game.Shown("new_game"));
            // Continue is disabled on a fresh start because no saved game exists.
            Assert.False(game.Find("continue_game").Enabled);
            // a text button takes a new label
            ScreenObjArgs relabel = new ScreenObjArgs();
            relabel.screenEvent = screenObject.objectEvent.Message;
            // The message takes the form object name, NEW_TEXT, new label, separated by colons,
            // and is passed straight to the engine's event handler.
            relabel.message = "new_game:NEW_TEXT:Play";
            game.Engine.gameControlEvents(relabel);
            Assert.Equal("Play", GameHarness.Field(game.Find("new_game"), "ButtonText"));
        }

        [Fact]
        public void EachMenuEntryShowsItsScreenAndBackReturns()
        {
            GameHarness game = new GameHarness();
            game.CloseAbout();

            game.Push("new_game");
            Assert.False(game.Shown("new_game"));
            Assert.True(game.Shown("single_game") && game.Shown("demo_game"));
            // Network and Bluetooth games are shown but cannot be chosen.
            Assert.False(game.Find("network_game").Enabled);
            Assert.False(game.Find("bluetooth_game").Enabled);
            game.Push("new_game_back");
            Assert.False(game.Shown("single_game"));
            Assert.True(game.Shown("new_game"));

            game.Push("options");
            Assert.True(game.Shown("ai") && game.Shown("sound_on") && game.Shown("language"));
            Assert.False(game.Shown("new_game"));
            game.Push("options_back");
            Assert.False(game.Shown("ai"));
            Assert.True(game.Shown("new_game"));

            game.Push("score");
            Assert.True(game.Shown("score_window"));
            Assert.False(game.Shown("new_game"));
            // The score window has no back button; a space key press closes it and shows the main
            // menu again.
            game.Key(Keys.Space);
            Assert.False(game.Shown("score_window"));
            Assert.True(game.Shown("new_game"));

            game.Push("help");
            // Help shows the same about box that appears at start.
            Assert.True(game.Shown("about"));
            Assert.False(game.Shown("new_game"));
        }

        [Fact]
        public void ArrowKeysMoveTheMenuHighlightAndSpacePresses()
        {
            GameHarness game = new GameHarness();
            game.CloseAbout();
            Assert.True(game.Find("new_game").KeyFocused);
            // Continue is skipped while there is no saved game
            game.Key(Keys.Down);
            Assert.True(game.Find("options").KeyFocused);
            Assert.False(game.Find("new_game").KeyFocused);
            game.Key(Keys.Space);
            // The press may take effect only after queued events run, so the test pumps until the
            // options controls appear.
            GameHarness.PumpUntil(() => game.Shown("ai"), 3000);
            Assert.True(game.Shown("ai"));
        }
    }
}
