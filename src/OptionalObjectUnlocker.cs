/*
 * Enables one optional object on the player car's CarTuningController and applies the tuning. The
 * call does nothing when the controller reference, the car or the component is missing, or when
 * the index is outside optionalObjects.
 */
using UnityEngine;
using OG;

public class OptionalObjectUnlocker : MonoBehaviour {
    public GameController3 gameController;

    public void Unlock (int index) {
        if (gameController && gameController.GetPlayerCar ()) {
            CarTuningController controller = gameController.GetPlayerCar ().GetComponent<CarTuningController> ();

            if (controller && controller.hasOptionalObjects && index >= 0 && index < controller.optionalObjects.Length) {
                controller.SetOptionalObjectEnabled (index, true);
                controller.Apply ();
            }
        }
    }
}
