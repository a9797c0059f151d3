/*
 * Overrides the VehicleController's inputs on every physics step while the flags are set: a
 * blocked throttle is forced to 0, and a blocked brake is forced to full (1).
 */
using UnityEngine;
using EVP;

[RequireComponent(typeof(VehicleController))]
public class MovementBlocker : MonoBehaviour {
    private VehicleController vehicleController;

    public bool throttleBlocked {
        get; set;
    }

    public bool brakeBlocked {
        get; set;
    }

    private void OnEnable() {
        vehicleController = GetComponent<VehicleController>();
    }

    private void FixedUpdate() {
        if (throttleBlocked) {
            vehicleController.throttleInput = 0;
        }

        if (brakeBlocked) {
            vehicleController.brakeInput = 1;
        }
    }
}
