/*
 * Drives the options screen through a GameHarness and checks that each control changes the running
 * game and writes a value that a later GameHarness, built over the same settings, reads back.
 * OpenOptions builds the harness, dismisses the about box and presses the options button, so each
 * test starts on that screen. Player and Playing reach the background music object of the
 * back_sound control through reflection. MultiLang is static and outlives a single harness, so the
 * language tests set it back to English or to the game's own lang folder before they finish.
 */
using System.Collections;
using System.IO;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class OptionsTests
    {
        // the options panel stands at (10,40); its controls' offsets are in resources.xml
        const int PanelX = 10, PanelY = 40;

        /// <summary>
        /// Passing false reuses the settings that an earlier harness saved, which the later half of
        /// each test relies on.
        /// </summary>
        static GameHarness OpenOptions(bool freshSettings = true)
        {
            GameHarness game = new GameHarness(freshSettings);
            game.CloseAbout();
            game.Push("options");
            return game;
        }

        /// <summary>
        /// With the list 10 pixels into the panel, x is 10 + 10 + 200 - 12 = 208, the middle of the
        /// arrow spanning 196 to 220; listY is the list's offset inside the panel and 12 is added
        /// to it.
        /// </summary>
        static void ClickListRight(GameHarness game, int listY)
        {
            // the right arrow is the last 24 pixels of the 200 wide list
            game.Click(PanelX + 10 + 200 - 12, PanelY + listY + 12);
        }

        /// <summary>
        /// Reads the settings file from disk on each call, so the assertion sees what the game
        /// actually wrote, not a cached value.
        /// </summary>
        static string Setting(string name)
        {
            string value;
            new properties(GameHarness.SettingsFile).getValue(name, out value);
            return value;
        }

        /// <summary>
        /// The player lives in the private mp3play field of the back_sound control; each call looks
        /// it up again.
        /// </summary>
        static object Player(GameHarness game) { return GameHarness.Field(game.Find("back_sound"), "mp3play"); }

        static bool Playing(GameHarness game) { return ((bool)Player(game).GetType().GetProperty("IsPlaying").GetValue(Player(game), null)); }

        [Fact]
        public void TheSoundBoxStartsAndStopsTheBackgroundLoopAndIsRemembered()
        {
            GameHarness game = OpenOptions();
            Assert.True(Playing(game));
            // the 2 s placeholder track plays through and starts again
            Assert.True(GameHarness.PumpUntil(() => (int)Player(game).GetType().GetProperty("ProcentPosition").GetValue(Player(game), null) > 50, 5000));
            Assert.True(GameHarness.PumpUntil(() => (int)Player(game).GetType().GetProperty("ProcentPosition").GetValue(Player(game), null) < 20, 5000));
            Assert.True(Playing(game));
            // a jump within the track keeps it playing
            ((MP3Play)Player(game)).SetPosition(50);
            Assert.True(Playing(game));

            // Clicks 5 pixels inside the sound box at offset (10,140), that is at screen point
            // (25,185).
            game.Click(PanelX + 10 + 5, PanelY + 140 + 5);
            Assert.Equal("false", Setting("sound_on").ToLower());
            Assert.False(Playing(game));

            // A harness that keeps the saved settings must start silent with the box cleared.
            GameHarness next = new GameHarness(freshSettings: false);
            Assert.False(Playing(next));
            Assert.False((bool)GameHarness.Field(next.Find("sound_on"), "oChecked"));
        }

        [Fact]
        public void TheTipsBoxSilencesTheGamePopupsAndIsRemembered()
        {
            GameHarness game = OpenOptions();
            // The tips box sits 30 pixels below the sound box, at offset (10,170).
            game.Click(PanelX + 10 + 5, PanelY + 170 + 5);
            Assert.Equal("false", Setting("tips_on").ToLower());
            game.Push("options_back");
            // Starting a single game is where a tip popup would appear if tips were still on.
            game.Push("new_game");
            game.Push("single_game");
            Assert.False(game.Shown("popup_message"));

            GameHarness next = new GameHarness(freshSettings: false);
            Assert.False((bool)GameHarness.Field(next.Find("tips_on"), "oChecked"));
        }

        [Fact]
        public void TheComputerLevelIsRememberedAndUsedByTheNextGame()
        {
            GameHarness game = OpenOptions();
            // One step right on the level list at offset 52 moves aiLevel from its starting value
            // to 1; the change is polled because it may land after the click.
            ClickListRight(game, 52);
            Assert.True(GameHarness.PumpUntil(() => game.Get<int>("aiLevel") == 1, 3000));

            GameHarness next = new GameHarness(freshSettings: false);
            next.CloseAbout();
            next.Push("new_game");
            next.Push("single_game");
            // The new harness reads the saved level, and the game it starts copies it into
            // currentGameAILevel.
            Assert.Equal(1, next.Get<int>("currentGameAILevel"));
        }

        [Fact]
        public void ASecondLanguageFromTheLangFolderSwitchesTheTextsAndIsRemembered()
        {
            GameHarness game = OpenOptions();
            // The language list is filled from the lang folder; its order here is English, then
            // Russian.
            ArrayList languages = (ArrayList)GameHarness.Field(game.Find("language"), "list");
            Assert.Equal(new object[] { "English", "Russian" }, languages.ToArray());

            ClickListRight(game, 104);
            Assert.True(GameHarness.PumpUntil(() => MultiLang.GetLanguage() == "Russian", 3000));
            Assert.Equal("Назад", MultiLang.Item("back"));
            Assert.Equal("Russian", Setting("language"));
            game.Push("options_back");
            // Changing the language causes a system message when the screen is left.
            Assert.True(game.Shown("system_message"));

            new GameHarness(freshSettings: false);
            Assert.Equal("Russian", MultiLang.GetLanguage());
            // Resets the static language so later tests read English texts.
            MultiLang.SetLanguage("English");
        }

        [Fact]
        public void ALanguageLoadedAfterAnotherReplacesItsTextsAndLeavesTheRestToEnglish()
        {
            new GameHarness();
            string english = MultiLang.Item("exit");
            string lang = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(lang);
            // Alpha defines back and exit, Beta only back, so exit reveals whether Alpha's text
            // survives Beta's load.
            File.WriteAllText(Path.Combine(lang, "a.lng"), "<language lang=\"Alpha\" appl=\"DaldeLix\"><back>A back</back><exit>A exit</exit></language>");
            File.WriteAllText(Path.Combine(lang, "b.lng"), "<language lang=\"Beta\" appl=\"DaldeLix\"><back>B back</back></language>");
            // the text files that MultiLang.start and ChangeLanguageFile read
            string texts = Path.Combine(Directory.GetCurrentDirectory(), "DaldeLix_ext_data");
            Directory.CreateDirectory(Path.Combine(texts, "language"));
            // Builds a texts document with one text item, greet, and one numerical name, n,
            // holding a single indexed entry.
            string Texts(string greeting) => "<texts><textitem><id>greet</id><text>" + greeting + "</text></textitem>" +
                "<numerical_name><id>n</id><count>1</count></numerical_name><numerical_texitem><index>0</index><text>one</text></numerical_texitem></texts>";
            File.WriteAllText(Path.Combine(texts, "language", "english-obrolix.lng"), Texts("Hello"));
            File.WriteAllText(Path.Combine(texts, "language", "other.lng"), Texts("Hallo"));
            try
            {
                MultiLang.InitLanguageEngine("DaldeLix", lang);
                Assert.True(MultiLang.SetLanguage("Alpha") && MultiLang.SetLanguage("Beta"));
                Assert.Equal("B back", MultiLang.Item("back"));
                // Exit falls back to the English text read before the swap, not to Alpha's, so
                // loading Beta replaced Alpha's texts rather than adding to them.
                Assert.Equal(english, MultiLang.Item("exit"));

                MultiLang.start();
                // Swapping the text file reloads MultiLang.lang, so greet now carries the second
                // file's greeting.
                MultiLang.ChangeLanguageFile("other.lng");
                Assert.Equal("Hallo", ((XmlLangElement)MultiLang.lang["greet"]).Text);
            }
            finally
            {
                Directory.Delete(lang, true);
                Directory.Delete(texts, true);
                // Points the engine back at the game's own lang folder so tests that run
                // afterwards see the real languages.
                MultiLang.InitLanguageEngine("DaldeLix", Path.Combine(GameHarness.Folder, "lang"));
            }
        }
    }
}
