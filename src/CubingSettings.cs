/*
 * Keeps every user setting in static fields that start at their defaults. LoadSettings overwrites
 * each field from PlayerPrefs, then refreshes the settings UI. SaveSettings writes every field
 * back under the same key names. Booleans are stored as the ints 0 and 1, and the view angle is
 * stored as two floats. The loading flag turns any SaveSettings call made during a load into a
 * no-op. This includes a save set off by the UI refresh, so half-loaded values never overwrite
 * stored ones.
 */
using UnityEngine;

/// <summary>
/// Holds user settings in memory with their defaults, loaded from and saved to PlayerPrefs under
/// fixed key names.
/// </summary>
public static class CubingSettings {
    //interface
    public static float uiScale = 1;
    public static float turnSpeed = 5f;
    /// <summary>
    /// Persisted as the enum's underlying integer under the key cubeSoundType.
    /// </summary>
    public static SoundList.CubeSoundType cubeSoundType = SoundList.CubeSoundType.Crunchy;
    public static float turnVolume = 1;

    //alg presets
    public static string alg1 = "M E M' E'";
    /// <summary>
    /// Each preset is a space-separated move string, stored under the keys macroAlg1 to macroAlg10
    /// in the same order.
    /// </summary>
    public static string alg2 = "R U2 R' U' R U' R'";
    public static string alg3 = "L' U2 L U L' U L";
    public static string alg4 = "F U R U' R' F'";
    public static string alg5 = "R' U L' U2 R U' R' U2 R L";
    public static string alg6 = "M2 U M U2 M' U M2";
    public static string alg7 = "M2 U' M U2 M' U' M2";
    public static string alg8 = "M2 U M2 U2 M2 U M2";
    public static string alg9 = "R2 U' R2 F2 U F2 D2 R' F2 U R F' L2 U F2 D2 B' D2 B U' Y";
    public static string alg10 = "R U R' U'";

    //cube
    public static bool viewReturn = true;
    public static bool reorientInputs = true;
    public static bool cornerClicksAreFaceTurns = false;
    public static bool lightBackground = true;
    public static bool maskLargeCubeInteriors = false;

    /// <summary>
    /// The x and y parts are saved under separate float keys, restingViewAngleX and
    /// restingViewAngleY.
    /// </summary>
    public static Vector2 restingViewAngle = new Vector2(25, -30);

    //timer
    public static bool timerEnabled = true;
    public static int inspectionTime = 15;
    public static int timerDecimalPlaces = 2;
    public static bool displayScrambles = false;

    //scrambling
    public static int scrambleFactor = 10;
    public static bool multiplyScrambleFactorByCubeSize = true;
    public static bool outerSliceTurns = true;
    public static bool innerSliceTurns = true;
    public static bool outerBlockTurns = true;
    public static bool variableBlockSize = true;

    public static bool fullCubeRotations = false;

    //storage
    static bool loading = false;

    /// <summary>
    /// Float, int, enum and string settings fall back to the field's current value when their key
    /// is missing, so a first run keeps the declared defaults. Boolean settings instead fall back
    /// to a fixed 1 or 0 that matches their declared default, whatever the field currently holds.
    /// </summary>
    public static void LoadSettings() {
        loading = true;
        //interface
        uiScale = PlayerPrefs.GetFloat("uiScale", uiScale);
        turnSpeed = PlayerPrefs.GetFloat("turnSpeed", turnSpeed);
        turnVolume = PlayerPrefs.GetFloat("turnVolume", turnVolume);
        // The stored int is cast straight back to the enum, so whatever number is saved becomes
        // the sound type.
        cubeSoundType = (SoundList.CubeSoundType)PlayerPrefs.GetInt("cubeSoundType", (int)cubeSoundType);

        //cube
        viewReturn = PlayerPrefs.GetInt("viewReturn", 1) == 1;
        reorientInputs = PlayerPrefs.GetInt("reorientInputs", 1) == 1;
        cornerClicksAreFaceTurns = PlayerPrefs.GetInt("cornerClicksAreFaceTurns", 0) == 1;
        lightBackground = PlayerPrefs.GetInt("lightBackground", 1) == 1;
        maskLargeCubeInteriors = PlayerPrefs.GetInt("maskLargeCubeInteriors", 0) == 1;

        // Each component is read on its own, so a missing Y key keeps the current y while X still
        // loads.
        restingViewAngle.x = PlayerPrefs.GetFloat("restingViewAngleX", restingViewAngle.x);
        restingViewAngle.y = PlayerPrefs.GetFloat("restingViewAngleY", restingViewAngle.y);

        //timer
        timerEnabled = PlayerPrefs.GetInt("timerEnabled", 1) == 1;
        inspectionTime = PlayerPrefs.GetInt("inspectionTime", inspectionTime);
        timerDecimalPlaces = PlayerPrefs.GetInt("timerDecimalPlaces", timerDecimalPlaces);
        displayScrambles = PlayerPrefs.GetInt("displayScrambles", 0) == 1;

        //scrambling
        alg1 = PlayerPrefs.GetString("macroAlg1", alg1);
        alg2 = PlayerPrefs.GetString("macroAlg2", alg2);
        alg3 = PlayerPrefs.GetString("macroAlg3", alg3);
        alg4 = PlayerPrefs.GetString("macroAlg4", alg4);
        alg5 = PlayerPrefs.GetString("macroAlg5", alg5);
        alg6 = PlayerPrefs.GetString("macroAlg6", alg6);
        alg7 = PlayerPrefs.GetString("macroAlg7", alg7);
        alg8 = PlayerPrefs.GetString("macroAlg8", alg8);
        alg9 = PlayerPrefs.GetString("macroAlg9", alg9);
        alg10 = PlayerPrefs.GetString("macroAlg10", alg10);

        scrambleFactor = PlayerPrefs.GetInt("scrambleFactor", scrambleFactor);
        multiplyScrambleFactorByCubeSize = PlayerPrefs.GetInt("multiplyScrambleFactorByCubeSize", 1) == 1;
        outerSliceTurns = PlayerPrefs.GetInt("outerSliceTurns", 1) == 1;
        innerSliceTurns = PlayerPrefs.GetInt("innerSliceTurns", 1) == 1;
        outerBlockTurns = PlayerPrefs.GetInt("outerBlockTurns", 1) == 1;
        variableBlockSize = PlayerPrefs.GetInt("variableBlockSize", 1) == 1;

        fullCubeRotations = PlayerPrefs.GetInt("fullCubeRotations", 0) == 1;

        // Needs UI_Settings.instance to exist. Any SaveSettings call this triggers is ignored
        // because loading is still true.
        UI_Settings.instance.UpdateUI();
        // If UpdateUI throws, this line is never reached, and later saves keep returning early.
        loading = false;
    }

    /// <summary>
    /// Only calls PlayerPrefs.Set methods. Nothing here calls PlayerPrefs.Save, so writing to disk
    /// is left to Unity's own flushing.
    /// </summary>
    public static void SaveSettings() {
        if (loading)
            return;
        
        //interface
        PlayerPrefs.SetFloat("uiScale", uiScale);
        PlayerPrefs.SetFloat("turnSpeed", turnSpeed);
        PlayerPrefs.SetFloat("turnVolume", turnVolume);
        PlayerPrefs.SetInt("cubeSoundType", (int)cubeSoundType);

        //cube
        PlayerPrefs.SetInt("viewReturn", 0);
        if (viewReturn)
            PlayerPrefs.SetInt("viewReturn", 1);

        PlayerPrefs.SetInt("reorientInputs", 0);
        if (reorientInputs)
            PlayerPrefs.SetInt("reorientInputs", 1);

        PlayerPrefs.SetInt("cornerClicksAreFaceTurns", 0);
        if (cornerClicksAreFaceTurns)
            PlayerPrefs.SetInt("cornerClicksAreFaceTurns", 1);

        PlayerPrefs.SetInt("lightBackground", 0);
        if (lightBackground)
            PlayerPrefs.SetInt("lightBackground", 1);

        PlayerPrefs.SetInt("maskLargeCubeInteriors", 0);
        if (maskLargeCubeInteriors)
            PlayerPrefs.SetInt("maskLargeCubeInteriors", 1);

        // The vector is split into two float keys, mirroring how LoadSettings reads it back.
        PlayerPrefs.SetFloat("restingViewAngleX", restingViewAngle.x);
        PlayerPrefs.SetFloat("restingViewAngleY", restingViewAngle.y);

        //timer
        PlayerPrefs.SetInt("timerEnabled", 0);
        if (timerEnabled)
            PlayerPrefs.SetInt("timerEnabled", 1);

        // Written unvalidated, as loaded.
        PlayerPrefs.SetInt("inspectionTime", inspectionTime);
        PlayerPrefs.SetInt("timerDecimalPlaces", timerDecimalPlaces);

        PlayerPrefs.SetInt("displayScrambles", 0);
        if (displayScrambles)
            PlayerPrefs.SetInt("displayScrambles", 1);

        //scrambling
        PlayerPrefs.SetString("macroAlg1", alg1);
        PlayerPrefs.SetString("macroAlg2", alg2);
        PlayerPrefs.SetString("macroAlg3", alg3);
        PlayerPrefs.SetString("macroAlg4", alg4);
        PlayerPrefs.SetString("macroAlg5", alg5);
        PlayerPrefs.SetString("macroAlg6", alg6);
        PlayerPrefs.SetString("macroAlg7", alg7);
        PlayerPrefs.SetString("macroAlg8", alg8);
        PlayerPrefs.SetString("macroAlg9", alg9);
        PlayerPrefs.SetString("macroAlg10", alg10);

        // Saved unchanged; nothing here applies the cube-size multiplier.
        PlayerPrefs.SetInt("scrambleFactor", scrambleFactor);

        PlayerPrefs.SetInt("multiplyScrambleFactorByCubeSize", 0);
        if (multiplyScrambleFactorByCubeSize)
            PlayerPrefs.SetInt("multiplyScrambleFactorByCubeSize", 1);

        PlayerPrefs.SetInt("outerSliceTurns", 0);
        if (outerSliceTurns)
            PlayerPrefs.SetInt("outerSliceTurns", 1);

        PlayerPrefs.SetInt("innerSliceTurns", 0);
        if (innerSliceTurns)
            PlayerPrefs.SetInt("innerSliceTurns", 1);

        PlayerPrefs.SetInt("outerBlockTurns", 0);
        if (outerBlockTurns)
            PlayerPrefs.SetInt("outerBlockTurns", 1);

        PlayerPrefs.SetInt("variableBlockSize", 0);
        if (variableBlockSize)
            PlayerPrefs.SetInt("variableBlockSize", 1);

        // Uses the same write-0-then-1 pattern as the other booleans, ending the save.
        PlayerPrefs.SetInt("fullCubeRotations", 0);
        if (fullCubeRotations)
            PlayerPrefs.SetInt("fullCubeRotations", 1);
    }
}
