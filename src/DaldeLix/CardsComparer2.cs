/*
 * Compares two card code strings for sorting. Codes whose first characters differ fall back to the
 * whole-string CompareTo. Codes that share a first character are ordered by their second character
 * as rank, from low to high 6, 7, 8, 9, 0, J, Q, K, A, with the letters matched in either case. A
 * non-string item throws on the cast, and a code shorter than two characters throws on indexing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DaldeLix
{
    public class CardsComparer2 : IComparer
    {
        int IComparer.Compare(Object x, Object y)
        {
            string cS = ((string)x);
            string cT = ((string)y);

            // Only this check returns 0 for a known rank; the cases below give 1 or -1.
            if (cS == cT)
                return 0;

            string cardNumS, cardNumT;
            int ret;
            if (cS[0].ToString() != cT[0].ToString())
                return cS.CompareTo(cT);
            cardNumS = cS[1].ToString();
            cardNumT = cT[1].ToString();
            ret = 0;
            switch (cardNumS)
            {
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
                // For example, "H0" against "H9" returns 1, and "H0" against "HJ" returns -1.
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
            // A second character outside the listed ranks leaves ret at 0, so such a code compares
            // as equal.
            return ret;
        }
    }
}
