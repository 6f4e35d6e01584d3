/*
 * Keeps the settings controls and the static CubingSettings values in step, in both directions.
 * Awake records this object as the instance. Start attaches one listener to each control and only
 * loads the settings after all of them are attached. In Unity UI, assigning a value that differs
 * from the current one raises onValueChanged, so the values UpdateUI assigns also pass through
 * those listeners and call SaveSettings.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The settings screen: one control for each setting that CubingSettings.LoadSettings reads. A
/// control's change writes its setting and saves; UpdateUI sets every control to the current
/// value. Settings load when this starts.
/// </summary>
public class UI_Settings : MonoBehaviour {
    private static UI_Settings _instance;
    /// <summary>
    /// Awake assigns this. Before Awake, the getter searches the scene with FindObjectOfType and
    /// caches a hit; a miss leaves it null, so the next read searches again.
    /// </summary>
    public static UI_Settings instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<UI_Settings>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    //interface
    public Slider uiScale;
    public Slider turnSpeed;
    public Slider turnVolume;
    public Dropdown cubeSoundType;

    //cube
    public Toggle viewReturn;
    public Toggle reorientInputs;
    public Toggle cornerClicksAreFaceTurns;
    public Toggle lightBackground;
    public Toggle maskLargeCubeInteriors;
    public Slider restingViewAngleX;
    public Slider restingViewAngleY;

    //timer
    public Toggle timerEnabled;
    public Slider inspectionTime;
    public Dropdown timerDecimalPlaces;
    public Toggle displayScrambles;

    //scrambling
    public InputField macroAlg1;
    public InputField macroAlg2;
    public InputField macroAlg3;
    public InputField macroAlg4;
    public InputField macroAlg5;
    public InputField macroAlg6;
    public InputField macroAlg7;
    public InputField macroAlg8;
    public InputField macroAlg9;
    public InputField macroAlg10;
    public Slider scrambleFactor;
    public Toggle multiplyScrambleFactorByCubeSize;
    public Toggle outerSliceTurns;
    public Toggle innerSliceTurns;
    public Toggle outerBlockTurns;
    public Toggle variableBlockSize;
    public Toggle fullCubeRotations;

    void Awake() {
        instance = this;
    }

    void Start() {
        // T comes from each event: float for a Slider, bool for a Toggle, int for a Dropdown,
        // string for an InputField.
        Bind(uiScale.onValueChanged, v => CubingSettings.uiScale = v);
        Bind(turnSpeed.onValueChanged, v => CubingSettings.turnSpeed = v);
        Bind(turnVolume.onValueChanged, v => CubingSettings.turnVolume = v);
        // The dropdown's index is cast to the enum, so option 0 must be Crunchy and option 1
        // Standard_90s_Cube.
        Bind(cubeSoundType.onValueChanged, v => CubingSettings.cubeSoundType = (SoundList.CubeSoundType)v);

        Bind(viewReturn.onValueChanged, v => CubingSettings.viewReturn = v);
        Bind(reorientInputs.onValueChanged, v => CubingSettings.reorientInputs = v);
        Bind(cornerClicksAreFaceTurns.onValueChanged, v => CubingSettings.cornerClicksAreFaceTurns = v);
        Bind(lightBackground.onValueChanged, v => CubingSettings.lightBackground = v);
        Bind(maskLargeCubeInteriors.onValueChanged, v => CubingSettings.maskLargeCubeInteriors = v);
        Bind(restingViewAngleX.onValueChanged, v => CubingSettings.restingViewAngle.x = v);
        Bind(restingViewAngleY.onValueChanged, v => CubingSettings.restingViewAngle.y = v);

        Bind(timerEnabled.onValueChanged, v => CubingSettings.timerEnabled = v);
        // The slider gives a float, and RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5
        // becomes 4.
        Bind(inspectionTime.onValueChanged, v => CubingSettings.inspectionTime = Mathf.RoundToInt(v));
        Bind(timerDecimalPlaces.onValueChanged, v => CubingSettings.timerDecimalPlaces = v);
        Bind(displayScrambles.onValueChanged, v => CubingSettings.displayScrambles = v);

        Bind(macroAlg1.onValueChanged, v => CubingSettings.alg1 = v);
        Bind(macroAlg2.onValueChanged, v => CubingSettings.alg2 = v);
        Bind(macroAlg3.onValueChanged, v => CubingSettings.alg3 = v);
        Bind(macroAlg4.onValueChanged, v => CubingSettings.alg4 = v);
        Bind(macroAlg5.onValueChanged, v => CubingSettings.alg5 = v);
        Bind(macroAlg6.onValueChanged, v => CubingSettings.alg6 = v);
        Bind(macroAlg7.onValueChanged, v => CubingSettings.alg7 = v);
        Bind(macroAlg8.onValueChanged, v => CubingSettings.alg8 = v);
        Bind(macroAlg9.onValueChanged, v => CubingSettings.alg9 = v);
        Bind(macroAlg10.onValueChanged, v => CubingSettings.alg10 = v);
        // Rounded the same way as inspectionTime.
        Bind(scrambleFactor.onValueChanged, v => CubingSettings.scrambleFactor = Mathf.RoundToInt(v));
        Bind(multiplyScrambleFactorByCubeSize.onValueChanged, v => CubingSettings.multiplyScrambleFactorByCubeSize = v);
        Bind(outerSliceTurns.onValueChanged, v => CubingSettings.outerSliceTurns = v);
        Bind(innerSliceTurns.onValueChanged, v => CubingSettings.innerSliceTurns = v);
        Bind(outerBlockTurns.onValueChanged, v => CubingSettings.outerBlockTurns = v);
        Bind(variableBlockSize.onValueChanged, v => CubingSettings.variableBlockSize = v);
        Bind(fullCubeRotations.onValueChanged, v => CubingSettings.fullCubeRotations = v);

        // This runs after the listeners exist, and after the Awake of every object started in the
        // same frame.
        CubingSettings.LoadSettings();
    }

    /// <summary>
    /// Each change writes its setting, then saves. Saving does nothing while the settings load.
    /// </summary>
    static void Bind<T>(UnityEvent<T> changed, UnityAction<T> writeSetting) {
        // The setting is written before SaveSettings runs, so the save holds the new value.
        changed.AddListener(v => {
            writeSetting(v);
            CubingSettings.SaveSettings();
        });
    }

    public void UpdateUI() {
        uiScale.value = CubingSettings.uiScale;
        turnSpeed.value = CubingSettings.turnSpeed;
        turnVolume.value = CubingSettings.turnVolume;
        // The enum's value becomes the dropdown index, the inverse of the cast in Start.
        cubeSoundType.value = (int)CubingSettings.cubeSoundType;

        viewReturn.isOn = CubingSettings.viewReturn;
        reorientInputs.isOn = CubingSettings.reorientInputs;
        cornerClicksAreFaceTurns.isOn = CubingSettings.cornerClicksAreFaceTurns;
        lightBackground.isOn = CubingSettings.lightBackground;
        maskLargeCubeInteriors.isOn = CubingSettings.maskLargeCubeInteriors;
        restingViewAngleX.value = CubingSettings.restingViewAngle.x;
        restingViewAngleY.value = CubingSettings.restingViewAngle.y;

        timerEnabled.isOn = CubingSettings.timerEnabled;
        // inspectionTime and scrambleFactor are ints, widened back to the sliders' floats.
        inspectionTime.value = CubingSettings.inspectionTime;
        timerDecimalPlaces.value = CubingSettings.timerDecimalPlaces;
        displayScrambles.isOn = CubingSettings.displayScrambles;

        macroAlg1.text = CubingSettings.alg1;
        macroAlg2.text = CubingSettings.alg2;
        macroAlg3.text = CubingSettings.alg3;
        macroAlg4.text = CubingSettings.alg4;
        macroAlg5.text = CubingSettings.alg5;
        macroAlg6.text = CubingSettings.alg6;
        macroAlg7.text = CubingSettings.alg7;
        macroAlg8.text = CubingSettings.alg8;
        macroAlg9.text = CubingSettings.alg9;
        macroAlg10.text = CubingSettings.alg10;
        scrambleFactor.value = CubingSettings.scrambleFactor;
        multiplyScrambleFactorByCubeSize.isOn = CubingSettings.multiplyScrambleFactorByCubeSize;
        outerSliceTurns.isOn = CubingSettings.outerSliceTurns;
        innerSliceTurns.isOn = CubingSettings.innerSliceTurns;
        outerBlockTurns.isOn = CubingSettings.outerBlockTurns;
        variableBlockSize.isOn = CubingSettings.variableBlockSize;
        fullCubeRotations.isOn = CubingSettings.fullCubeRotations;
    }
}
