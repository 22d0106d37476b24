using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Saved progress on top of PlayerPrefs. Each value is stored with a check made from the value and
/// keys, so a value whose check fails (edited by hand, or saved under other keys) reads as missing:
/// HasKey is false and the getters give 0, the default or "". keys must be set before any read.
/// </summary>
public class PlayerPref
{
	public static string[] keys;

	public static bool HasKey(string key)
	{
		return Read(key) != null;
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(Read(key), out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static string GetString(string key)
	{
		return Read(key) ?? string.Empty;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value + "|" + Check(value));
	}

	private static string Read(string key)
	{
		string stored = PlayerPrefs.GetString(key, string.Empty);
		int bar = stored.LastIndexOf('|');
		if (bar < 0)
		{
			return null;
		}
		string value = stored.Substring(0, bar);
		return stored.Substring(bar + 1) == Check(value) ? value : null;
	}

	private static string Check(string value)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(value + "|" + string.Join("|", keys)));
		return Convert.ToHexString(hash, 0, 8);
	}
}
