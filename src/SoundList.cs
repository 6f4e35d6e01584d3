using UnityEngine;

/// <summary>
/// Holds the cube's sound clips: a single and a double turn clip for each sound type, and the
/// solve clip, which plays on this object's AudioSource.
/// </summary>
public class SoundList : MonoBehaviour {
    private static SoundList _instance;
    public static SoundList instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<SoundList>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public AudioClip crunchyTurn;
    public AudioClip crunchyDoubleTurn;
    public AudioClip standardTurn;
    public AudioClip standardDoubleTurn;
    public AudioClip solveSound;
    private AudioSource audioSource;

    void Awake() {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The single or double turn clip of the sound type chosen in the settings.
    /// </summary>
    public static AudioClip GetTurnSFX(bool doubleTurn) {
        if (CubingSettings.cubeSoundType == CubeSoundType.Standard_90s_Cube) {
            return doubleTurn ? instance.standardDoubleTurn : instance.standardTurn;
        }
        return doubleTurn ? instance.crunchyDoubleTurn : instance.crunchyTurn;
    }

    public void PlaySolveSound() {
        audioSource.clip = solveSound;
        audioSource.Play();
    }

    public enum CubeSoundType { Crunchy, Standard_90s_Cube }
}
