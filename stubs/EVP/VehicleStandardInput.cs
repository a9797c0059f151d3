// Stand-in for the EVP vehicle-physics library: the keyboard (W/S throttle and brake, A/D steer, Space
// handbrake) to the car's VehicleController while enabled.
using UnityEngine;

namespace EVP {
    [RequireComponent(typeof(VehicleController))]
    public class VehicleStandardInput : MonoBehaviour {
        /// <summary>When set, the brake key reverses once the car has stopped, and W brakes while reversing.</summary>
        public bool continuousForwardAndReverse = true;

        VehicleController target;

        void OnEnable() {
            target = GetComponent<VehicleController>();
        }

        /// <summary>Lets go of every control.</summary>
        void OnDisable() {
            target.throttleInput = target.brakeInput = target.handbrakeInput = target.steerInput = 0;
        }

        void Update() {
            float forward = Input.GetKey(KeyCode.W) ? 1 : 0, back = Input.GetKey(KeyCode.S) ? 1 : 0;
            target.steerInput = (Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0);
            target.handbrakeInput = Input.GetKey(KeyCode.Space) ? 1 : 0;
            target.throttleInput = forward;
            target.brakeInput = back;
            if (continuousForwardAndReverse && target.speed < 0.1f) {
                target.throttleInput = target.speed < -0.1f ? -back : forward - back;
                target.brakeInput = target.speed < -0.1f ? forward : 0;
            }
        }

        /// <summary>Sets the car upright where it stands, stopped.</summary>
        public void ResetCar() {
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            target.speed = 0;
        }
    }
}
