/*
 * Formats an int as R$ money text with dot thousands separators, e.g. 1234567 gives "R$
 * 1.234.567,00".
 */
using UnityEngine;

public static class StringParse
{
    public static string ToMoney(int value)
    {
        string str = value.ToString();

        for (int i = str.Length - 3; i > 0; i = i - 3)
        {
            str = str.Substring(0, i) + "." + str.Substring(i);
        }

        return "R$ " + str + ",00";
    }
}
