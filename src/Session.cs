using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cubing session: its cube, its UI and its record. The session that wakes last is the active
/// one, and its cube reports to it.
/// </summary>
public class Session : MonoBehaviour {
    public static Session activeSession;
    public MagicCube cube;
    public SessionUI sessionUI;
    public SessionData sessionData = new SessionData();
    // True while the player drags the view; the input code sets it.
    [HideInInspector]
    public bool viewDragging;

    void Awake() {
        activeSession = this;
        cube.session = this;
    }

    public enum TimerState { Stopped, Timing }
}

[System.Serializable]
public class SessionData {
    public Vector3 cubeAngle = Vector3.zero;
    public List<string> movesMade = new List<string>();
    public Session.TimerState timerState;
}
