/*
 * Thin static wrappers over PlayerPrefs: strings default to empty, and each int write is saved
 * immediately.
 */
using UnityEngine;

public class ZDatabase {

	public static int ReadInt(string key, int defaultValue){
		return PlayerPrefs.GetInt (key, defaultValue);
	}

	public static string ReadString(string key){
		return PlayerPrefs.GetString (key, string.Empty);
	}

	public static void Write(string key, int value){
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}
}
