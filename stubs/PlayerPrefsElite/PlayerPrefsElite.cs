// Stand-in for the PlayerPrefsElite plug-in (protected PlayerPrefs): writes through to PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsElite
{
	public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}
