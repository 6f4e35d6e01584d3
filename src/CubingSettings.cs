using UnityEngine;

/// <summary>
/// Holds user settings in memory with their defaults, loaded from and saved to Prefs under fixed
/// key names.
/// </summary>
public static class CubingSettings {
    //interface
    public static float uiScale = 1;
    public static float turnSpeed = 5f;
    public static SoundList.CubeSoundType cubeSoundType = SoundList.CubeSoundType.Crunchy;
    public static float turnVolume = 1;

    //alg presets
    public static string alg1 = "M E M' E'";
    public static string alg2 = "R U2 R' U' R U' R'";
    public static string alg3 = "L' U2 L U L' U L";
    public static string alg4 = "F U R U' R' F'";
    public static string alg5 = "R' U L' U2 R U' R' U2 R L";
    public static string alg6 = "M2 U M U2 M' U M2";
    public static string alg7 = "M2 U' M U2 M' U' M2";
    public static string alg8 = "M2 U M2 U2 M2 U M2";
    /// <summary>
    /// The alg presets are space separated move strings that the player can override through the
    /// macroAlg keys.
    /// </summary>
    public static string alg9 = "R2 U' R2 F2 U F2 D2 R' F2 U R F' L2 U F2 D2 B' D2 B U' Y";
    public static string alg10 = "R U R' U'";

    //cube
    public static bool viewReturn = true;
    public static bool reorientInputs = true;
    public static bool cornerClicksAreFaceTurns = false;
    public static bool lightBackground = true;
    public static bool maskLargeCubeInteriors = false;

    /// <summary>
    /// Resting view angle in degrees, with x and y stored under separate keys.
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

    public static void LoadSettings() {
        loading = true;
        //interface
        uiScale = Prefs.GetFloat("uiScale", uiScale);
        turnSpeed = Prefs.GetFloat("turnSpeed", turnSpeed);
        turnVolume = Prefs.GetFloat("turnVolume", turnVolume);
        cubeSoundType = (SoundList.CubeSoundType)Prefs.GetInt("cubeSoundType", (int)cubeSoundType);

        //cube
        viewReturn = Prefs.GetInt("viewReturn", 1) == 1;
        reorientInputs = Prefs.GetInt("reorientInputs", 1) == 1;
        cornerClicksAreFaceTurns = Prefs.GetInt("cornerClicksAreFaceTurns", 0) == 1;
        lightBackground = Prefs.GetInt("lightBackground", 1) == 1;
        maskLargeCubeInteriors = Prefs.GetInt("maskLargeCubeInteriors", 0) == 1;

        restingViewAngle.x = Prefs.GetFloat("restingViewAngleX", restingViewAngle.x);
        restingViewAngle.y = Prefs.GetFloat("restingViewAngleY", restingViewAngle.y);

        //timer
        timerEnabled = Prefs.GetInt("timerEnabled", 1) == 1;
        inspectionTime = Prefs.GetInt("inspectionTime", inspectionTime);
        timerDecimalPlaces = Prefs.GetInt("timerDecimalPlaces", timerDecimalPlaces);
        displayScrambles = Prefs.GetInt("displayScrambles", 0) == 1;

        //scrambling
        alg1 = Prefs.GetString("macroAlg1", alg1);
        alg2 = Prefs.GetString("macroAlg2", alg2);
        alg3 = Prefs.GetString("macroAlg3", alg3);
        alg4 = Prefs.GetString("macroAlg4", alg4);
        alg5 = Prefs.GetString("macroAlg5", alg5);
        alg6 = Prefs.GetString("macroAlg6", alg6);
        alg7 = Prefs.GetString("macroAlg7", alg7);
        alg8 = Prefs.GetString("macroAlg8", alg8);
        alg9 = Prefs.GetString("macroAlg9", alg9);
        alg10 = Prefs.GetString("macroAlg10", alg10);

        scrambleFactor = Prefs.GetInt("scrambleFactor", scrambleFactor);
        multiplyScrambleFactorByCubeSize = Prefs.GetInt("multiplyScrambleFactorByCubeSize", 1) == 1;
        outerSliceTurns = Prefs.GetInt("outerSliceTurns", 1) == 1;
        innerSliceTurns = Prefs.GetInt("innerSliceTurns", 1) == 1;
        outerBlockTurns = Prefs.GetInt("outerBlockTurns", 1) == 1;
        variableBlockSize = Prefs.GetInt("variableBlockSize", 1) == 1;

        fullCubeRotations = Prefs.GetInt("fullCubeRotations", 0) == 1;

        // Refreshing the UI can call SaveSettings, which is why loading is still true at this
        // point.
        UI_Settings.instance.UpdateUI();
        // Cleared only after the UI update; an exception before this line would leave saving
        // disabled.
        loading = false;
    }

    /// <summary>
    /// Writes every setting, with booleans as 0 or 1, under the same keys LoadSettings reads.
    /// </summary>
    public static void SaveSettings() {
        if (loading)
            return;
        
        //interface
        Prefs.SetFloat("uiScale", uiScale);
        Prefs.SetFloat("turnSpeed", turnSpeed);
        Prefs.SetFloat("turnVolume", turnVolume);
        Prefs.SetInt("cubeSoundType", (int)cubeSoundType);

        //cube
        Prefs.SetInt("viewReturn", 0);
        if (viewReturn)
            Prefs.SetInt("viewReturn", 1);

        Prefs.SetInt("reorientInputs", 0);
        if (reorientInputs)
            Prefs.SetInt("reorientInputs", 1);

        Prefs.SetInt("cornerClicksAreFaceTurns", 0);
        if (cornerClicksAreFaceTurns)
            Prefs.SetInt("cornerClicksAreFaceTurns", 1);

        Prefs.SetInt("lightBackground", 0);
        if (lightBackground)
            Prefs.SetInt("lightBackground", 1);

        Prefs.SetInt("maskLargeCubeInteriors", 0);
        if (maskLargeCubeInteriors)
            Prefs.SetInt("maskLargeCubeInteriors", 1);

        Prefs.SetFloat("restingViewAngleX", restingViewAngle.x);
        Prefs.SetFloat("restingViewAngleY", restingViewAngle.y);

        //timer
        Prefs.SetInt("timerEnabled", 0);
        if (timerEnabled)
            Prefs.SetInt("timerEnabled", 1);

        Prefs.SetInt("inspectionTime", inspectionTime);
        Prefs.SetInt("timerDecimalPlaces", timerDecimalPlaces);

        Prefs.SetInt("displayScrambles", 0);
        if (displayScrambles)
            Prefs.SetInt("displayScrambles", 1);

        //scrambling
        Prefs.SetString("macroAlg1", alg1);
        Prefs.SetString("macroAlg2", alg2);
        Prefs.SetString("macroAlg3", alg3);
        Prefs.SetString("macroAlg4", alg4);
        Prefs.SetString("macroAlg5", alg5);
        Prefs.SetString("macroAlg6", alg6);
        Prefs.SetString("macroAlg7", alg7);
        Prefs.SetString("macroAlg8", alg8);
        Prefs.SetString("macroAlg9", alg9);
        Prefs.SetString("macroAlg10", alg10);

        Prefs.SetInt("scrambleFactor", scrambleFactor);

        Prefs.SetInt("multiplyScrambleFactorByCubeSize", 0);
        if (multiplyScrambleFactorByCubeSize)
            Prefs.SetInt("multiplyScrambleFactorByCubeSize", 1);

        Prefs.SetInt("outerSliceTurns", 0);
        if (outerSliceTurns)
            Prefs.SetInt("outerSliceTurns", 1);

        Prefs.SetInt("innerSliceTurns", 0);
        if (innerSliceTurns)
            Prefs.SetInt("innerSliceTurns", 1);

        Prefs.SetInt("outerBlockTurns", 0);
        if (outerBlockTurns)
            Prefs.SetInt("outerBlockTurns", 1);

        Prefs.SetInt("variableBlockSize", 0);
        if (variableBlockSize)
            Prefs.SetInt("variableBlockSize", 1);

        Prefs.SetInt("fullCubeRotations", 0);
        if (fullCubeRotations)
            Prefs.SetInt("fullCubeRotations", 1);
    }
}
