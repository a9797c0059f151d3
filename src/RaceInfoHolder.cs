/*
 * Shows a RaceInfo's name and lap count in its text fields. SetRaceInfo stores the info and
 * refreshes the texts, and leaves them unchanged when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceInfoHolder : MonoBehaviour {

    public Text raceNameText;
    public Text lapsText;

    [Space]
    public RaceInfo raceInfo;

    public void SetRaceInfo(RaceInfo info) {
        raceInfo = info;

        if (raceInfo) {
            FillInfo();
        }
    }

    private void FillInfo() {
        if (raceNameText) {
            raceNameText.text = raceInfo.raceName;
        }

        if (lapsText) {
            lapsText.text = raceInfo.laps.ToString();
        }
    }

}
