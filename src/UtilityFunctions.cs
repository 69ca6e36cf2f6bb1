using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared helpers: the MD5 checksum that guards the stored progress, and a random number in a
/// range.
/// </summary>
public class UtilityFunctions
{
	/// <summary>
	/// The MD5 of the string's UTF-8 bytes, as lower-case hex.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hashString = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString.Append(hashBytes[i].ToString("x2"));
		}
		return hashString.ToString();
	}

	public static float randomNumber(float low, float high)
	{
		return Random.Range(low, high);
	}
}
