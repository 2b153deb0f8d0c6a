/*
 * Holds seven static string-to-int dictionaries shared across the program; none is created here,
 * so each stays null until something assigns it.
 */
using System;
using System.Collections.Generic;

internal class usingDictionary
{
    internal static Dictionary<String, int> plasterdan;
    internal static Dictionary<String, int> nyaluk_ki;
    internal static Dictionary<String, int> nyaluk_fel;

    internal static Dictionary<String, int> kicsi_bal;
    internal static Dictionary<String, int> nagy_bal;
    internal static Dictionary<String, int> s_t_t;
    internal static Dictionary<String, int> extra;
}
