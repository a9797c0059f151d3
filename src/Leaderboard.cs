/*
 * Ranks cars by EVPSmartAICarController.Progress, highest first. It writes each car's 1-based rank
 * into a PositionHolder that SetCars adds, and shows the player's rank over the car count. SetCars
 * must run before UpdateUI.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranks the race's cars by how far along the route each one is.
/// </summary>
public class Leaderboard : MonoBehaviour {
    public class PositionHolder : MonoBehaviour {
        /// <summary>1 is first.</summary>
        public int Position { get; set; }
    }

    public Text positionText;

    private GameObject[] cars = new GameObject[0];

    public void SetCars(GameObject[] cars) {
        this.cars = cars;
        foreach (GameObject car in cars) {
            if (!car.GetComponent<PositionHolder>()) {
                car.AddComponent<PositionHolder>();
            }
        }
    }

    public void UpdateUI(GameObject player) {
        // For progress 7.3 and 6.9, the cars get positions 1 and 2, and a leading player sees
        // "1/2". OrderByDescending is stable, so ties keep SetCars order.
        GameObject[] ranked = cars.OrderByDescending(c => c.GetComponent<EVPSmartAICarController>().Progress).ToArray();
        for (int i = 0; i < ranked.Length; i++) {
            ranked[i].GetComponent<PositionHolder>().Position = i + 1;
        }

        if (positionText) {
            positionText.text = string.Format("{0}/{1}", player.GetComponent<PositionHolder>().Position, cars.Length);
        }
    }
}
