using UnityEngine;

/// <summary>
/// Stored settings, handed on to PlayerPrefs. Each getter gives the default for a missing key.
/// </summary>
public static class Prefs {
    public static float GetFloat(string key, float defaultValue) {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static int GetInt(string key, int defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue) {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }
}
