namespace CybeNex {
	/// <summary>
	/// Base class for all card games.
	/// </summary>
	internal class CardGameControl : GameControl
	{
		/// <summary>
		/// The current game's trump.
		/// </summary>
		protected string trump;
		/// <summary>
		/// Constructor it initializes with another constructors. See GameControl constructor for more information about parameters.
		/// </summary>
		/// <param name="ec"></param>
		/// <param name="fn"></param>
		public CardGameControl(ref EngineCore ec, string fn) : base(ref ec, fn)
		{
			// Starts empty. compareCards reads trump[0] whenever the two suits differ, so trump
			// must hold at least one character before such a comparison.
			trump = "";
		}
		/// <summary>
		/// Compares card values: 1 if first greater, -1 otherwise.
		/// </summary>
		/// <param name="c1">First value.</param>
		/// <param name="c2">Second value.</param>
		/// <returns></returns>
		protected static int compareValue(char c1, char c2)
		{
			// Ranks low to high are 6, 7, 8, 9, 0, J, Q, K, A, and letters match in either case.
			// Equal values return -1, so a card never beats its own value.
			switch(c1)
			{
				case 'A' : case 'a' :
					if (c2 == 'A' || c2 == 'a') return -1;
					return 1;
				case 'K' : case 'k' :
					if (c2 == 'A' || c2 == 'a' || c2 == 'K' || c2 == 'k') return -1;
					return 1;
				case 'Q' : case 'q' :
					if (c2 == 'A' || c2 == 'a' || c2 == 'K' || c2 == 'k' || c2 == 'Q' || c2 == 'q') return -1;
					return 1;
				case 'J' : case 'j' :
					if (c2 == 'A' || c2 == 'a' || c2 == 'J' || c2 == 'j' || c2 == 'K' || c2 == 'k' || c2 == 'Q' || c2 == 'q') return -1;
					return 1;
				case '0' :
					if (c2 == 'A' || c2 == 'a' || c2 == 'J' || c2 == 'j' || c2 == '0' || c2 == 'K' || c2 == 'k' || c2 == 'Q' || c2 == 'q') return -1;
					return 1;
				case '9' :
					if (c2 == '6' || c2 == '7' || c2 == '8') return 1;
					return -1;
				case '8' :
					if (c2 == '7' || c2 == '6') return 1;
					return -1;
				case '7' :
					if (c2 == '6') return 1;
					return -1;
				case '6' :
					return -1;
			}
			// Any character outside the rank set, as c1, also returns -1.
			return -1;
		}
		/// <summary>
		/// Compares cards. First must be up and second down.
		/// </summary>
		/// <param name="up">First card. The up one.</param>
		/// <param name="down">Second card. The down one.</param>
		/// <returns>true if the up one type and value is greater the second one, false otherwise.</returns>
		protected bool compareCards(string up, string down)
		{
			// Each card needs at least two characters: index 0 is the suit, index 1 the value.
			// With the same suit the higher value wins, and a tie loses for the up card.
			if (up[0] == down[0])
			{
				if (compareValue(up[1], down[1]) > 0) return true;
				else return false;
			}
			else if (up[0] != down[0] && up[0] != trump[0]) return false;
			else if (up[0] != down[0] && up[0] == trump[0]) return true;
			else return false;
		}
	}
}
