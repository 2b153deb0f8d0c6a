/*
 * Drives the about box and its register box through the harness: arrow keys with Space or Enter
 * press their buttons, keypad digits are clicked at computed points, and the typed code is read
 * from the register object's actCode field. The web button is checked through the log file that
 * the started browser program writes. Each test starts a game on a fresh settings file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class AboutTests
    {
        // the about and register boxes are 220x200, centred on the 240x320 screen
        const int BoxX = 10, BoxY = 60;

        /// <summary>
        /// Worked example: key 3 gives x = 10 + 15 + 26 * 1 = 51 and row 3 % 2 = 1, so the click
        /// lands at (56, 201). Erase (10) lands at (196, 175) and clear (11) at (196, 201). The
        /// added 5 puts each point just inside the button's corner.
        /// </summary>
        static void Keypad(GameHarness game, int key)
        {
            // keys 0-9 stand in five columns of two, erase (10) and clear (11) in the right column
            int x = key < 10 ? BoxX + 15 + 26 * (key / 2) : BoxX + 220 - 15 - 24;
            game.Click(x + 5, BoxY + 110 + 26 * (key % 2) + 5);
        }

        static string Typed(GameHarness game) { return (string)GameHarness.Field(game.Find("register"), "actCode"); }

        [Fact]
        public void ArrowKeysMoveBetweenTheAboutButtonsAndSpacePresses()
        {
            GameHarness game = new GameHarness();
            game.Key(Keys.Right);
            game.Key(Keys.Space);
            // The register box appears only after pumping, so the test waits for it.
            Assert.True(GameHarness.PumpUntil(() => game.Shown("register"), 3000));

            // Cancel returns to the about box
            game.Click(BoxX + 85 + 5, BoxY + 163 + 5);
            Assert.False(game.Shown("register"));
            Assert.True(game.Shown("about"));
            game.Key(Keys.Left);
            game.Key(Keys.Enter);
            Assert.True(GameHarness.PumpUntil(() => game.Shown("new_game"), 3000));
            Assert.False(game.Shown("about"));
        }

        [Fact]
        public void AWrongActivationCodeTypedOnTheKeypadIsRefused()
        {
            GameHarness game = new GameHarness();
            game.Click(BoxX + 85 + 5, BoxY + 163 + 5);
            Assert.True(game.Shown("register"));
            string regCode;
            Assert.True(new properties(GameHarness.SettingsFile).getSecureValue("registration_code", out regCode));
            Assert.Equal(4, regCode.Length);

            Keypad(game, 1); Keypad(game, 2); Keypad(game, 3);
            // Empty slots show as underscores. Erase (10) drops the last digit and clear (11)
            // empties all four slots.
            Assert.Equal("123_", Typed(game));
            Keypad(game, 10);
            Assert.Equal("12__", Typed(game));
            Keypad(game, 11);
            Assert.Equal("____", Typed(game));
            // a full code of zeros, which is not this copy's code
            for (int i = 0; i < 5; i++) Keypad(game, 0);
            // Five zeros are pressed but there are only four slots, so the fifth press changes
            // nothing.
            Assert.Equal("0000", Typed(game));

            game.Click(BoxX + 15 + 5, BoxY + 163 + 5);
            Assert.True(game.Shown("system_message"));
            Assert.True(game.Shown("about"));
            Assert.False(game.Shown("register"));
            string actCode;
            Assert.True(new properties(GameHarness.SettingsFile).getSecureValue("activation_code", out actCode));
            // After the refusal, the saved activation code is still empty.
            Assert.Equal("", actCode);

            // the next start is still unregistered
            Assert.True(new GameHarness(freshSettings: false).Shown("about"));
        }

        [Fact]
        public void TheWebButtonStartsTheBrowserWithTheGamesAddress()
        {
            GameHarness game = new GameHarness();
            string log = Path.Combine(GameHarness.Folder, "IExplore.log");
            File.Delete(log);
            // The log is expected in the test folder, and the browser is started by its bare file
            // name, so the current directory points there first.
            Environment.CurrentDirectory = GameHarness.Folder;
            game.Click(BoxX + 25 + 5, BoxY + 61 + 5);
            // The browser runs as a separate process, so the test waits up to 15 seconds for its
            // log line.
            Assert.True(GameHarness.PumpUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("http://www.gamesite.example"), 15000));
        }
    }
}
