/*
 * Extension helpers for flag tests, string repetition and lenient number parsing.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public static class CommonDataExtensions
{
    public static bool CheckBit(this int baseValue, int checkValue)
    {
        // True when every bit of checkValue is set: 6 with 2 is true and 6 with 1 is false.
        return (baseValue & checkValue) == checkValue;
    }

    public static string Repeat(this string text, int repeatCount)
    {
        string _temp = string.Empty;

        for (int index = 0; index < repeatCount; index++)
        {
            _temp += text;
        }

        return _temp;
    }

    public static int ToInt(this string text)
    {
        int result = 0;

        // Text that fails to parse, including null, yields 0.
        int.TryParse(text, out result);

        return result;
    }

}
