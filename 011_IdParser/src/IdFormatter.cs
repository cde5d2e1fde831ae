/// <summary>
/// Inserts a looked-up separator into postal codes: after character five for the default country
/// when longer than five, or after character three for six-character Canadian codes.
/// </summary>
internal static class IdFormatter
{
	internal static string FormatId(string postalCode, IdParser.Core.Country country)
	{
		// Null and empty input come back unchanged, before any length check or substring call.
		if (string.IsNullOrEmpty(postalCode))
		{
			return postalCode;
		}
		if (country == default(IdParser.Core.Country) && postalCode.Length > 5)
		{
			return postalCode.Substring(0, 5) + StringResolver.Lookup(34622) + postalCode.Substring(5);
		}
		if (country == IdParser.Core.Country.Canada && postalCode.Length == 6)
		{
			return postalCode.Substring(0, 3) + StringResolver.Lookup(34341) + postalCode.Substring(3);
		}
		return postalCode;
	}
}
