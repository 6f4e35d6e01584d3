/*
 * Queues error messages and shows all pending ones together in a single Text, one per line. Only
 * the oldest message's timer counts down. Each message therefore disappears 2 seconds after the
 * one before it, and the Text is hidden once the queue empties.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ErrorDisplay : MonoBehaviour
{
    [HideInInspector]
    public List<string> errors=new List<string>();

    [HideInInspector]
    public List<float> errorTimes = new List<float>();

    /// <summary>
    /// Set in Awake, or found lazily through FindObjectOfType. If no ErrorDisplay exists, the
    /// GetComponent call throws.
    /// </summary>
    private static ErrorDisplay _instance;
    public static ErrorDisplay instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ErrorDisplay>().GetComponent<ErrorDisplay>();
            }

            return _instance;
        }
        set { _instance = value; }
    }

    public Text errorText;

    public static void ShowError(string e) {
        instance.errors.Add(e);
        // errorTimes stays index-aligned with errors, and each entry holds that message's
        // remaining seconds.
        instance.errorTimes.Add(2);
    }

    private void Awake()
    {
        instance = this;

        errorText.enabled = false;
    }

    private void Update()
    {
        if (errors.Count > 0) {
            errorText.enabled = true;
            errorText.text = "";
            for (int x = 0; x < errors.Count; x++)
                errorText.text = errorText.text + errors[x] + "\n";

            // Only the front entry is decremented, so later messages wait their turn.
            errorTimes[0] -= Time.deltaTime;
            if (errorTimes[0]<0) {
                errors.RemoveAt (0);
                errorTimes.RemoveAt (0);

                if (errors.Count <= 0)
                    errorText.enabled = false;

            }
        }

    }
}
