// Stand-in for the community script PlayerPrefsX: bools and arrays kept in PlayerPrefs under the same key.
// A missing key reads as false or as an empty array.
using System;
using System.Linq;
using UnityEngine;

public class PlayerPrefsX
{
	public static bool GetBool(string name) { return PlayerPrefs.GetInt(name) == 1; }
	public static void SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); }

	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		return s == "" ? new int[0] : s.Split('|').Select(int.Parse).ToArray();
	}
	public static void SetIntArray(string key, int[] intArray) { PlayerPrefs.SetString(key, string.Join("|", intArray)); }

	// Each entry is stored with its length in front, so entries may hold any character.
	public static string[] GetStringArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		var list = new System.Collections.Generic.List<string>();
		for (int i = 0; i < s.Length;)
		{
			int colon = s.IndexOf(':', i), n = int.Parse(s.Substring(i, colon - i));
			list.Add(s.Substring(colon + 1, n));
			i = colon + 1 + n;
		}
		return list.ToArray();
	}
	public static void SetStringArray(string key, string[] stringArray)
	{
		PlayerPrefs.SetString(key, string.Concat(stringArray.Select(e => (e ?? "").Length + ":" + e)));
	}
}
