/*
 * Encrypt turns the text into UTF-8 bytes, runs them through Apply and Base64-encodes the result,
 * and Decrypt reverses these steps. Apply is its own inverse, since it XORs the data with a
 * keystream that depends only on the key.
 */
using System;
using System.Text;

// The save format's encoding: Base64 of the RC4 stream over the UTF-8 text.
// An empty key means no cipher, Base64 only.
public class RC4
{
	/// <summary>
	/// Throws on invalid UTF-8 instead of inserting replacement characters, so decoding with a
	/// wrong key fails.
	/// </summary>
	static readonly UTF8Encoding strictUtf8 = new UTF8Encoding(false, true);

	public static string Encrypt(string key, string data)
	{
		// null data encrypts like empty text.
		byte[] bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
		return Convert.ToBase64String(Apply(key, bytes));
	}

	public static string Decrypt(string key, string data)
	{
		if (string.IsNullOrEmpty(data))
			return string.Empty;
		try
		{
			string text = strictUtf8.GetString(Apply(key, Convert.FromBase64String(data)));
			foreach (char c in text)
			{
				// Control characters other than tab and line breaks mark the result as no valid
				// save, so empty is returned.
				if (char.IsControl(c) && c != '\t' && c != '\r' && c != '\n')
					return string.Empty;
			}
			return text;
		}
		catch (Exception)
		{
			// Bad Base64 and bad UTF-8 also give empty, so callers see a single failure value.
			return string.Empty;
		}
	}

	static byte[] Apply(string key, byte[] data)
	{
		byte[] k = Encoding.UTF8.GetBytes(key ?? string.Empty);
		if (k.Length == 0)
			return data;

		byte[] s = new byte[256];
		for (int i = 0; i < 256; i++)
			s[i] = (byte)i;
		// Key schedule: the key bytes repeat cyclically over the 256 swaps.
		for (int i = 0, j = 0; i < 256; i++)
		{
			j = (j + s[i] + k[i % k.Length]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}

		byte[] result = new byte[data.Length];
		for (int n = 0, i = 0, j = 0; n < data.Length; n++)
		{
			i = (i + 1) & 255;
			j = (j + s[i]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
			// Each output byte is the input byte XOR the next keystream byte.
			result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
		}
		return result;
	}
}
