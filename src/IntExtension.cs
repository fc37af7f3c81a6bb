/*
 * Formats an integer count of hundredths as rich-text money, coloured green or red by sign. The
 * last two digits follow a comma in 70% size, and dots group the thousands.
 */
using UnityEngine;

public static class IntExtension
{
    private static string colorRed   = "<color=#d70b3b>";
    private static string colorGreen = "<color=#7ceb23>";
    
    // Some hardcore string manipulation...
    public static string ToMoney(this int balance) {
        
        // Zero counts as non-negative and is shown green.
        string str = balance >= 0 ? colorGreen : colorRed;

        string balanceStr = Mathf.Abs(balance).ToString();

        // Pads the digits to at least three, so 5 shows as 0,05 and -5 as -0,05.
        while (balanceStr.Length < 3) {
            balanceStr = "0" + balanceStr;
        }
        if (balance < 0) balanceStr = "-" + balanceStr;

        // Here i is the number of characters still to come after the current one. For example,
        // 123456 gives 1.234,56. For -12345 the dot check sees the minus before the first digit,
        // so it gives -123,45 with no dot after the sign.
        for (int i = balanceStr.Length - 1; i >= 0; i--) {
            if (i == 1) {
                str += ",<size=70%>";
            } else if ((i - 1) % 3 == 0 && i != balanceStr.Length - 1 && balanceStr[balanceStr.Length - i - 2] != '-') {
                str += ".";
            }
            str += balanceStr[balanceStr.Length - i - 1];
        }

        return str;
    }
}
