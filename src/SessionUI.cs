/*
 * Writes one scramble string into every Text of scrambleTexts, in order; an empty array changes
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The session's texts.
/// </summary>
public class SessionUI : MonoBehaviour {
    public Text[] scrambleTexts;

    public void SetScrambleTexts(string scramble) {
        for (int i = 0; i < scrambleTexts.Length; i++) {
            scrambleTexts[i].text = scramble;
        }
    }
}
