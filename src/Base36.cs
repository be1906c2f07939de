/// <summary>
/// Writes stage ids as short upper-case codes (0-9, A-Z) and reads them back.
/// </summary>
public static class Base36
{
	private const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	public static string Encode(int value)
	{
		if (value == 0)
			return "0";

		string result = string.Empty;
		while (value > 0)
		{
			result = digits[value % 36] + result;
			value /= 36;
		}
		return result;
	}

	/// <summary>
	/// Lower-case letters are read as upper-case; leading zeros are allowed.
	/// </summary>
	public static int Decode(string value)
	{
		int result = 0;
		foreach (char c in value.ToUpperInvariant())
		{
			result = result * 36 + digits.IndexOf(c);
		}
		return result;
	}
}
