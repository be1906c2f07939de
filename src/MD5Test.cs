using System.Security.Cryptography;
using System.Text;

public static class MD5Test
{
	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 bytes, as the stages server checks it.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			builder.Append(hash[i].ToString("x2"));
		}
		return builder.ToString();
	}
}
