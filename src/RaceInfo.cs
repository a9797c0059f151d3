/*
 * Describes a race start point. On Start it fills whichever name, laps and preview UI elements are
 * assigned. As a trigger, it raises onRaceEnter or onRaceExit with itself whenever a collider
 * tagged Player enters or leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using OG;

public class RaceInfo : MonoBehaviour {
   
    public delegate void OnRaceEnterDelegate(RaceInfo info);
    public delegate void OnRaceExitDelegate (RaceInfo info);

    public event OnRaceEnterDelegate onRaceEnter;
    public event OnRaceExitDelegate onRaceExit;

    public OGScene loadingScene;

    public bool isMultiplayer;

    [Space]
    public Sprite previewSprite;

    [Header("Holder")]
    public Text nameText;
    public Text lapsText;
    public Image previewImage;

    [Space]
    public Transform spawnPoint;

    public string raceName = "Race";
    public int laps = 3;

    [Space]
    public float blockTime = 60;

    #region unity methods

    void Start () {
        if (nameText) {
            nameText.text = raceName;
        }

        if (previewImage) {
            previewImage.sprite = previewSprite;
        }

        if (lapsText) {
            lapsText.text = laps.ToString ();
        }
    }

    /// <summary>
    /// Unity only sends these calls when this object has a trigger collider and one of the two
    /// colliding objects has a Rigidbody.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            if (onRaceEnter != null) {
                onRaceEnter(this);
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            if (onRaceExit != null) {
                onRaceExit(this);
            }
        }
    }

    #endregion

}
