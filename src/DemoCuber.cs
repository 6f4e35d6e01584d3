/*
 * When the app is not in CubeEdit, Cubing or SessionSelect, this drives the cube in demo mode
 * after a 3-second pause. It picks a random entry from algorithms and splits it on spaces. It then
 * queues its tokens up to and including the next token that starts with WAIT, and waits until the
 * cube stops turning before queuing the next group. When the tokens run out, the cube is reset and
 * another algorithm is chosen.
 */
using System;
using UnityEngine;

public class DemoCuber : MonoBehaviour {

    public MagicCube cube;

    string[] currentAlgo = new string[0];
    /// <summary>
    /// The value -1 means no algorithm has been loaded yet, which forces a pick on the first
    /// playing frame.
    /// </summary>
    int currentAlgoindex = -1;
    float demoWait =3;

    public string[] algorithms;


    // Start is called before the first frame update
    void Start() {
        
    }

    void AddAlgorithm(string algo) {
        currentAlgo = algo.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        currentAlgoindex = 0;
    }

   
    // Update is called once per frame
    void Update() {
        if (GlobalStuff.state==GlobalState.CubeEdit ||
            GlobalStuff.state==GlobalState.Cubing||
            GlobalStuff.state==GlobalState.SessionSelect) {
            // Re-arms the 3-second delay, so the demo pauses again each time those states are
            // left.
            demoWait = 3;
            return;
        }

        cube.demoMode = true;
        if (demoWait > 0) {
            demoWait -= Time.deltaTime;
            return;
        }

        if (!cube.IsTurning ()) {

            // Picks a new algorithm at the start, or once every token has been queued. The
            // algorithms array must not be empty.
            if (currentAlgoindex==-1||currentAlgoindex>=currentAlgo.Length) {
                cube.ResetCube();
                AddAlgorithm(algorithms[UnityEngine.Random.Range(0,algorithms.Length)]);
            }

            // Needs a WAIT token at or after the current index, or the index runs past the end of
            // currentAlgo.
            while (!IsWait (currentAlgo[currentAlgoindex])) {
                cube.AddTurn(currentAlgo[currentAlgoindex], false, false);
                currentAlgoindex++;
            }

            // The WAIT token itself is passed to AddTurn too, ending this frame's group.
            cube.AddTurn(currentAlgo[currentAlgoindex], false, false);
            currentAlgoindex++;
        }
    }

    /// <summary>
    /// Returns true for tokens of four or more characters that begin with WAIT, such as WAIT or
    /// WAIT2. Shorter tokens are rejected before Substring can throw.
    /// </summary>
    bool IsWait (string s) {
        if (s.Length < 4) {
            return false;
        }
        if (s.Substring(0, 4) == "WAIT") {
            return true;
        }
        return false;
    }
}
