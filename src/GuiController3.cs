/*
 * Holds references to a scene's GUI objects, which Scenes.Level1 and Race fill in. Its methods
 * only switch objects on or off with SetActive: the pause panel, and the four markers that show a
 * light button's on state. Nothing here links the markers to CarBehaviour's flags; callers must
 * pass matching values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's GUI: the panels and controls that the game controllers show, hide and colour.
/// </summary>
public class GuiController3 : MonoBehaviour {
    public GameObject mainCanvas;
    public GameObject controlsGUI;
    public GameObject carControlsGUI;
    public GameObject exitCarGUI;
    public GameObject enterCarGUI;
    public GameObject pausePanel;

    [Space]
    public GameObject noConnectionDialog;
    public GameObject noVideoDialog;

    [Space]
    public GameObject helpBtn;
    public Image helpMat;
    public GameObject resetBtn;
    public GameObject sirenBtn;
    public Button enterServiceButton;
    public Button gearUpButton;
    public Button gearDownButton;

    [Header("Fuel")]
    public Transform gasIndicator;
    public Gradient gasolineColor;
    public Image gasLevelIndicator;
    public Text gasLevel;

    [Space]
    public RaceInfoHolder raceInfoHolder;

    /// <summary>
    /// Each marker is a separate object under Controls. It starts inactive and is shown while that
    /// light is on.
    /// </summary>
    [Header("Light buttons' on states")]
    public GameObject leftLightOn;
    public GameObject rightLightOn;
    public GameObject emergencyOn;
    public GameObject frontLightOn;

    /// <summary>
    /// Level1 and Race both build the pause panel inactive, so Pause(true) is what makes it appear.
    /// </summary>
    public void Pause(bool pause) {
        pausePanel.SetActive(pause);
    }

    public void SetLeftLightActive(bool value) {
        leftLightOn.SetActive(value);
    }

    public void SetRightLightActive(bool value) {
        rightLightOn.SetActive(value);
    }

    public void SetEmergencyActive(bool value) {
        emergencyOn.SetActive(value);
    }

    public void SetFrontLightActive(bool value) {
        frontLightOn.SetActive(value);
    }
}
