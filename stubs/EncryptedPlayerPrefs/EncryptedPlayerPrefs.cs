// Stand-in for the community script EncryptedPlayerPrefs: each value sits under the caller's key in PlayerPrefs, beside a check (MD5 of type, key, value and one of `keys`) under key + "_check"; a value without a matching check reads as the default.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	// The secrets the checks are made with (set by PlayerData.Awake).
	public static string[] keys;

	// Lower-case hex MD5 of the UTF-8 text.
	public static string Md5(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder(32);
		foreach (byte b in hash) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}

	static string CheckKey(string key) { return key + "_check"; }

	static string Check(string type, string key, string value, string secret)
	{
		return Md5(type + "|" + key + "|" + value + "|" + secret);
	}

	// The secret a key's check is made with: one of `keys`, picked from the key's own hash so the choice repeats.
	static string SecretFor(string key)
	{
		if (keys == null || keys.Length == 0) return "";
		return keys[Md5(key)[0] % keys.Length];
	}

	static void Sign(string type, string key, string value)
	{
		PlayerPrefs.SetString(CheckKey(key), Check(type, key, value, SecretFor(key)));
	}

	static bool Verified(string type, string key, string value)
	{
		string stored = PlayerPrefs.GetString(CheckKey(key));
		if (keys == null || keys.Length == 0) return stored == Check(type, key, value, "");
		foreach (string secret in keys)
			if (stored == Check(type, key, value, secret)) return true;
		return false;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(CheckKey(key));
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(CheckKey(key));
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		Sign("int", key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key) { return GetInt(key, 0); }

	public static int GetInt(string key, int defaultValue)
	{
		if (!HasKey(key)) return defaultValue;
		int value = PlayerPrefs.GetInt(key);
		return Verified("int", key, value.ToString(CultureInfo.InvariantCulture)) ? value : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		Sign("float", key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key) { return GetFloat(key, 0f); }

	public static float GetFloat(string key, float defaultValue)
	{
		if (!HasKey(key)) return defaultValue;
		float value = PlayerPrefs.GetFloat(key);
		return Verified("float", key, value.ToString("R", CultureInfo.InvariantCulture)) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		Sign("string", key, value);
	}

	public static string GetString(string key) { return GetString(key, ""); }

	public static string GetString(string key, string defaultValue)
	{
		if (!HasKey(key)) return defaultValue;
		string value = PlayerPrefs.GetString(key);
		return Verified("string", key, value) ? value : defaultValue;
	}
}
