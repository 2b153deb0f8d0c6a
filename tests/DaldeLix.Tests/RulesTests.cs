/*
 * Checks the card game rules of DurakGameControl by calling its private methods directly and
 * setting its private fields, without going through the screens. Each test gets a new harness,
 * since xUnit builds a new class instance per test, and then lays out the trump, the hands, the
 * deck and the table pairs before calling a single rule. Cards are written as a suit letter
 * followed by a rank character, and the tests show the rank order 6 below 0, 0 below j, k below a.
 * Table pairs hold the human's card in player1 and the computer's in player2, with an empty string
 * where no card has been played.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DaldeLix.Tests
{
    /// <summary>The rules of DurakGameControl that the game jobs rest on.</summary>
    public class RulesTests
    {
        /// <summary>
        /// The game's fields and methods are private instance members, so every reflection lookup
        /// here needs these flags.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        readonly GameHarness game = new GameHarness();

        object Call(string method, params object[] args) { return game.Call(method, args); }

        void Set(string field, object value) { typeof(DurakGameControl).GetField(field, Private).SetValue(game.Control, value); }

        /// <summary>
        /// The trump card is a field of the control's base class, so it is looked up on BaseType
        /// rather than on DurakGameControl.
        /// </summary>
        void SetTrump(string card) { game.Control.GetType().BaseType.GetField("trump", Private).SetValue(game.Control, card); }

        /// <summary>
        /// Refills the control's own list in place, so the game sees the new cards without any
        /// field being replaced.
        /// </summary>
        ArrayList Pack(string field, params string[] cards)
        {
            ArrayList pack = game.Get<ArrayList>(field);
            pack.Clear();
            pack.AddRange(cards);
            return pack;
        }

        /// <summary>
        /// tableCard is a private nested type with a non-public constructor, hence CreateInstance
        /// with nonPublic set to true.
        /// </summary>
        void Table(string human, string computer)
        {
            Type t = typeof(DurakGameControl).GetNestedType("tableCard", BindingFlags.NonPublic);
            object card = Activator.CreateInstance(t, true);
            t.GetField("player1").SetValue(card, human);
            t.GetField("player2").SetValue(card, computer);
            game.Get<ArrayList>("tableCards").Add(card);
        }

        [Fact]
        public void AHigherCardOfTheSuitOrATrumpBeats()
        {
            SetTrump("h6");
            Func<string, string, bool> beats = (up, down) => (bool)Call("compareCards", up, down);
            Assert.True(beats("c9", "c7"));
            Assert.False(beats("c7", "c9"));
            Assert.True(beats("cj", "c0"));
            Assert.False(beats("c0", "cj"));
            Assert.True(beats("ca", "ck"));
            // An equal card does not beat, and a card of another non-trump suit does not beat
            // whatever its rank, as pa against c6 shows.
            Assert.False(beats("c8", "c8"));
            Assert.True(beats("h6", "ca"));
            Assert.False(beats("pa", "c6"));
            Assert.True(beats("h7", "h6"));
            // Against a trump only a higher trump wins, so c6 cannot beat h6 while h7 can.
            Assert.False(beats("c6", "h6"));
        }

        [Fact]
        public void TheLightComparerOrdersByRankAlone()
        {
            IComparer light = new CardsComparer3();
            Assert.Equal(0, light.Compare("pk", "bk"));
            Assert.Equal(0, light.Compare("ca", "ha"));
            Assert.True(light.Compare("p6", "b7") < 0 && light.Compare("b7", "p6") > 0);
            ArrayList hand = new ArrayList { "pk", "c6", "bk", "ha", "c0", "pa" };
            hand.Sort(light);
            string ranks = "";
            foreach (string card in hand) ranks += card[1];
            // Sorting by rank alone puts 6 first, then 0, the two kings, and the two aces, with
            // cards of equal rank compared as 0.
            Assert.Equal("60kkaa", ranks);
        }

        [Fact]
        public void ThrowInNeedsARankOnTheTableAndADefenceMustBeat()
        {
            SetTrump("h6");
            // On an empty table any card may be thrown in.
            Assert.True((bool)Call("CheckRules", "p8"));
            Table("c7", "c9");
            Assert.True((bool)Call("CheckRules", "p7"));
            Assert.True((bool)Call("CheckRules", "b9"));
            // After the pair c7 and c9, only ranks 7 and 9 may be added, so p8 is refused.
            Assert.False((bool)Call("CheckRules", "p8"));

            game.Get<ArrayList>("tableCards").Clear();
            Table("", "c7");
            Assert.False((bool)Call("CheckRules", "c6"));
            // A pair with an empty player1 is an attack still to be beaten; c6 is too low, while
            // the trump h6 beats it and is stored in that slot.
            Assert.True((bool)Call("CheckRules", "h6"));
            object defended = game.Get<ArrayList>("tableCards")[0];
            Assert.Equal("h6", defended.GetType().GetField("player1").GetValue(defended));
        }

        [Fact]
        public void WhileTheComputerAttacksACardIsRefusedWhenNoAttackWaitsToBeBeaten()
        {
            SetTrump("h6");
            // Game type 0 with Player1Turn false puts the computer in the attacking role, with the
            // human defending.
            Call("setAcctiveGame", true);
            Set("gameType", 0);
            Set("Player1Turn", false);
            ArrayList hand = Pack("Player1Pack", "p7", "b8");
            Pack("Player2Pack", "b6", "ba");
            ArrayList table = game.Get<ArrayList>("tableCards");
            // before the computer's first attack
            game.Report("GAMECONTROL:DOUBLECLICK:p7");
            Assert.True(hand.Contains("p7"));
            // With nothing on the table there is no attack to beat, so the card stays in the hand
            // and the table stays empty.
            Assert.Empty(table);
            // every attack beaten; p7's rank is on the table
            Table("c9", "c7");
            game.Report("GAMECONTROL:DOUBLECLICK:p7");
            Assert.True(hand.Contains("p7"));
            Assert.Single(table);
            // Even though p7's rank lies on the table, the defender may not add it; the refusal is
            // reported with a popup.
            Assert.True(game.Shown("popup_message"));
        }

        [Fact]
        public void NoCardIsAddedWhileTheComputerHasNoneLeftAndTheDeckHasMore()
        {
            SetTrump("h6");
            Call("setAcctiveGame", true);
            Set("gameType", 0);
            Set("Player1Turn", true);
            Pack("StartPack", "c6", "c8");
            ArrayList hand = Pack("Player1Pack", "p7", "b8");
            // The computer's hand is empty while the deck still holds two cards.
            Pack("Player2Pack");
            Table("c7", "c9");
            game.Report("GAMECONTROL:DOUBLECLICK:p7");
            Assert.True(game.Get<bool>("activeGame"));
            Assert.True(hand.Contains("p7"));
            // The card is refused and the game stays active, so an empty hand with cards left in
            // the deck does not end the game.
            Assert.Single(game.Get<ArrayList>("tableCards"));
        }

        [Fact]
        public void TheLastAttackerRefillsFirstFromTheTopOfTheDeck()
        {
            Pack("StartPack", "h6", "c6", "c7", "c8");
            ArrayList human = Pack("Player1Pack", "p6", "p7", "p8", "p9");
            ArrayList computer = Pack("Player2Pack", "b6", "b7", "b8", "b9");
            // LastPlayer1Turn false names the computer as the last attacker, so it draws before
            // the human.
            Set("LastPlayer1Turn", false);
            Set("Player1Turn", true);
            Call("NextTurn");
            // Stops the start timer that NextTurn switched on, so it cannot fire during the
            // assertions.
            game.Get<Timer>("startGameTimer").Enabled = false;
            Assert.Equal(new object[] { "b6", "b7", "b8", "b9", "c8", "c7" }, computer.ToArray());
            // Cards come from the end of StartPack: the computer takes c8 then c7 to reach six,
            // and the human takes c6 then h6, emptying the deck.
            Assert.Equal(new object[] { "p6", "p7", "p8", "p9", "c6", "h6" }, human.ToArray());
            Assert.Empty(game.Get<ArrayList>("StartPack"));
            // LastPlayer1Turn takes the value Player1Turn held when NextTurn was called.
            Assert.True(game.Get<bool>("LastPlayer1Turn"));
        }

        [Fact]
        public void AnEmptyHandWithAnEmptyDeckEndsTheGameAndADrawCountsForNobody()
        {
            Call("setAcctiveGame", true);
            Set("gameType", 0);
            Set("currentGameAILevel", 1);
            Pack("StartPack");
            Pack("Player1Pack");
            Pack("Player2Pack", "c6", "c7");
            Call("MakeTurn");
            // Empty deck and empty human hand while the computer still holds cards: MakeTurn ends
            // the game and counts a win at level 1.
            Assert.False(game.Get<bool>("activeGame"));
            Assert.Equal(1, game.Stat("WonNormal"));
            Assert.Equal(0, game.Stat("LostNormal"));

            Call("setAcctiveGame", true);
            Pack("Player2Pack");
            // Both hands and the deck are empty, so the game ends as a draw and neither count
            // moves.
            Call("GameOver", false);
            Assert.False(game.Get<bool>("activeGame"));
            Assert.Equal(1, game.Stat("WonNormal"));
            Assert.Equal(0, game.Stat("LostNormal"));
            Assert.True(game.Shown("popup_message"));
            // Stops the popup timer that the game-over popup started, so it does not fire after
            // the test.
            game.Get<Timer>("popupScoreTimer").Enabled = false;
        }
    }
}
