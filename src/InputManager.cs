/*
 * Stores the chosen control scheme in PlayerPrefs and mirrors it in a settings UI. OnEnable
 * selects the matching radio button, OnInputTypeChanged writes a new type, and
 * OnInputOptionChanged switches between the left and right variants of the arrows or wheel scheme
 * before hiding the options panel. The radio button index is used directly as the InputType value,
 * so the buttons must be in enum order.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key under which the InputType is stored as an integer.
    /// </summary>
    private const string INPUT_TYPE_TAG = "input_type";

    public GameObject inputOptionsGraphic;

    [Space]
    public RadioGroup controlTypeRadioGroup;

    /// <summary>
    /// The type is persisted in PlayerPrefs on every set; with nothing stored it reads as
    /// ACCELEROMETER.
    /// </summary>
    public static InputType CurrentInputType {
        get { return (InputType)PlayerPrefs.GetInt(INPUT_TYPE_TAG, (int)InputType.ACCELEROMETER); }
        set { PlayerPrefs.SetInt(INPUT_TYPE_TAG, (int)value); }
    }

    private void OnEnable() {
        if (controlTypeRadioGroup) {
            // The stored enum value doubles as the button index. When it falls past the last
            // button, a stored ARROWS_LEFT or VISUAL_WHEEL_LEFT is shown as its right counterpart.
            // Any other out-of-range value reaches SelectItem, which ignores it.
            int index = (int)CurrentInputType;
            if (index >= controlTypeRadioGroup.Count) {
                if (index == (int)InputType.ARROWS_LEFT) {
                    index = (int)InputType.ARROWS_RIGHT;
                }

                if (index == (int)InputType.VISUAL_WHEEL_LEFT) {
                    index = (int)InputType.VISUAL_WHEEL_RIGHT;
                }
            }

            controlTypeRadioGroup.SelectItem(index);
        }
    }

    /// <summary>
    /// The int is cast without a range check, so any value is stored.
    /// </summary>
    public void OnInputTypeChanged(int type) {
        CurrentInputType = (InputType)type;
    }

    /// <summary>
    /// type is the option picked: 0 means the left variant and 1 the right. It only changes
    /// anything when the current scheme is the opposite variant of arrows or wheel. For example,
    /// ARROWS_LEFT with type 1 becomes ARROWS_RIGHT. For any other scheme the call only hides the
    /// panel.
    /// </summary>
    public void OnInputOptionChanged(int type) {
        switch (CurrentInputType) {
            case InputType.ARROWS_LEFT:
                if (type == 1) {
                    OnInputTypeChanged((int)InputType.ARROWS_RIGHT);
                }
                break;

            case InputType.ARROWS_RIGHT:
                if (type == 0) {
                    OnInputTypeChanged((int)InputType.ARROWS_LEFT);
                }
                break;

            case InputType.VISUAL_WHEEL_LEFT:
                if (type == 1) {
                    OnInputTypeChanged((int)InputType.VISUAL_WHEEL_RIGHT);
                }
                break;

            case InputType.VISUAL_WHEEL_RIGHT:
                if (type == 0) {
                    OnInputTypeChanged((int)InputType.VISUAL_WHEEL_LEFT);
                }
                break;
        }

        inputOptionsGraphic.SetActive(false);
    }

    public void ShowControlTypeOptions() {
        inputOptionsGraphic.SetActive(true);
    }
}
