/*
 * Holds application-wide state shared across scripts, plus platform checks.
 */
using UnityEngine;

public static class GlobalStuff {
    public static GlobalState state;
    public static bool isIOS;
    private static bool isMobile;

    public static bool IsMobile() {
        return isMobile;
       
    }

    /// <summary>
    /// Returns true only on the Android or iPhone player runtime, and false in the editor and
    /// everywhere else.
    /// </summary>
    public static bool IsMobileRuntime() {
        if (Application.platform == RuntimePlatform.Android)
            return true;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return true;
        
        return false;
    }

   


}
/// <summary>
/// The demo cuber runs only in MainMenu and SettingsScreen.
/// </summary>
public enum GlobalState { MainMenu, SessionSelect, Cubing, CubeEdit, SettingsScreen }
