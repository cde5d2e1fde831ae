/*
 * Splits a string at its last space into an IdTokenPair, returning null when ct.a(value) is true.
 */
using IdParser.Core;
using System;

internal static class IdPairParser
{
    internal static IdTokenPair Parse(string value)
    {
        if (ct.a(value))
            return null;

        int i = value.LastIndexOf(' ');
        // With no space, the untrimmed value becomes First and Second stays null.
        if (i < 0)
            return new IdTokenPair(value, null);

        string first = IdParserExtensions.a(value.Substring(0, i).Trim());
        string second = IdParserExtensions.a(value.Substring(i + 1).Trim());
        return new IdTokenPair(first, second);
    }
}
