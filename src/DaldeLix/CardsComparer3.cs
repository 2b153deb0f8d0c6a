/*
 * Orders card code strings by their second character alone, using the low-to-high sequence 6, 7,
 * 8, 9, 0, J, Q, K, A, with letters matched in either case. Both items must be strings of at least
 * two characters, or the cast or the indexing throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DaldeLix
{
    /// <summary>
    /// Sorts card codes by rank only, so cards of the same rank but different first characters
    /// compare as equal.
    /// </summary>
    public class CardsComparer3 : IComparer
    {
        // card suit is ignored, only the rank is compared
        int IComparer.Compare(Object x, Object y)
        {
            string cS = ((string)x);
            string cT = ((string)y);

            if (cS == cT)
                return 0;

            string cardNumS, cardNumT;
            int ret;
            cardNumS = cS[1].ToString();
            cardNumT = cT[1].ToString();
            // For example, "H9" and "S9" give 0 here. Because Array and ArrayList sorting is not
            // stable, a sort may leave such cards in any order relative to each other.
            if (cardNumS == cardNumT)
                return 0;
            ret = 0;
            switch (cardNumS)
            {
                // An ace returns 1 against every other second character that reaches this switch,
                // including ones outside the rank list.
                case "A":
                case "a":
                    ret = 1;
                    break;
                case "K":
                case "k":
                    if ((cardNumT != "A") && (cardNumT != "a"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "Q":
                case "q":
                    if ((cardNumT != "A") && (cardNumT != "a") && (cardNumT != "K") && (cardNumT != "k"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "J":
                case "j":
                    if ((cardNumT != "A") && (cardNumT != "a") && (cardNumT != "K") && (cardNumT != "k") && (cardNumT != "Q") && (cardNumT != "q"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                // For example, "H0" against "S9" gives 1, and "H0" against "SJ" gives -1.
                case "0":
                    if ((cardNumT == "8") ||
                         (cardNumT == "7") ||
                         (cardNumT == "6") ||
                         (cardNumT == "9"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "9":
                    if ((cardNumT == "8") ||
                         (cardNumT == "7") ||
                         (cardNumT == "6"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "8":
                    if ((cardNumT == "7") ||
                         (cardNumT == "6"))
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "7":
                    if (cardNumT == "6")
                        ret = 1;
                    else
                        ret = -1;
                    break;
                case "6":
                    ret = -1;
                    break;
            }
            // Unknown rank characters give 0.
            return ret;
        }
    }
}
