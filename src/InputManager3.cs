using UnityEngine;

/// <summary>
/// The free-roam driving settings, kept in PlayerPrefs.
/// </summary>
public class InputManager3 : MonoBehaviour {
    private const string MANUAL_TRANSMISSION_TAG = "manual_transmission";

    public bool ManualTransmission {
        get { return ExtendedPrefs.GetBool(MANUAL_TRANSMISSION_TAG, false); }
        set { ExtendedPrefs.SetBool(MANUAL_TRANSMISSION_TAG, value); }
    }

    /// <summary>The same stored value as InputManager.CurrentInputType.</summary>
    public int ControlType {
        get { return (int)InputManager.CurrentInputType; }
        set { InputManager.CurrentInputType = (InputType)value; }
    }
}
