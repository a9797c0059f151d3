// Stand-in for the EVP vehicle-physics library, with no solver: speed (m/s) grows with throttle, falls
// with brake, handbrake and drag; the car turns with steer while it moves.
using UnityEngine;

namespace EVP {
    [RequireComponent(typeof(Rigidbody)), DefaultExecutionOrder(100)]
    public class VehicleController : MonoBehaviour {
        const float MaxSpeed = 40, MaxReverse = 10, Acceleration = 5, Braking = 15, Drag = 0.5f, TurnRate = 60;

        public float throttleInput, brakeInput, handbrakeInput, steerInput;

        public float speed { get; internal set; }

        /// <summary>Runs after the other scripts' FixedUpdate, as a physics step would.</summary>
        void FixedUpdate() {
            float dt = Time.fixedDeltaTime;
            speed = Mathf.Clamp(speed + Mathf.Clamp(throttleInput, -1, 1) * Acceleration * dt, -MaxReverse, MaxSpeed);
            float slowing = (Mathf.Max(brakeInput, handbrakeInput) * Braking + Drag) * dt;
            speed = Mathf.Abs(speed) <= slowing ? 0 : speed - Mathf.Sign(speed) * slowing;
            float turn = Mathf.Clamp(steerInput, -1, 1) * TurnRate * dt * Mathf.Clamp(speed / 5, -1, 1);
            transform.rotation = transform.rotation * Quaternion.Euler(0, turn, 0);
            transform.position = transform.position + transform.forward * speed * dt;
        }
    }
}
