/*
 * Feeds a VehicleController from one of several control schemes. OnEnable picks an InputMode from
 * inputTupe. Each Update reads steering from that mode and, for modes where UsesEngine is true,
 * also throttle, brake and handbrake, then writes them to the controller according to the current
 * transmission. For other modes, the pedal values stay as other code sets them through the public
 * setters. The transmission starts in P, which holds full brake and zero throttle until
 * setCurrentTransmissionMode changes it.
 */
using System;
using UnityEngine;
using EVP;

public class VehicleMobileInput : MonoBehaviour {
    /// <summary>
    /// Base for the schemes. By default there is no steering, no engine input and zero pedals, so
    /// each subclass overrides only what it reads.
    /// </summary>
    public abstract class InputMode {
        public virtual float GetSteerInput() { return 0; }
        public virtual bool UsesEngine() { return false; }
        public virtual float GetAcceleratorInput() { return 0; }
        public virtual float GetBrakeInput() { return 0; }
        public virtual float GetHandbrakeInput() { return 0; }
    }

    [Serializable]
    public class AcceleromenerInputMode : InputMode {

        protected Camera mainCamera;

        public float accelerationFactor = 1;

        [Space]
        public float maxCameraRotation = 90;

        public void SetCamera(Camera camera) {
            mainCamera = camera;
        }

        public override float GetSteerInput() {
            float acceleration = Input.acceleration.x * accelerationFactor;
            if (mainCamera != null) {
                Vector3 euler = mainCamera.transform.rotation.eulerAngles;
                // Example: a tilt of 0.5 with factor 1 and maxCameraRotation 90 sets the roll to
                // -45 degrees. The roll is absolute and replaces any earlier z.
                euler.z = (-acceleration * maxCameraRotation);
                mainCamera.transform.rotation = Quaternion.Euler(euler);
            }

            return acceleration;
        }
    }

    [Serializable]
    public class EditorInputMode : InputMode {
        
        public KeyCode right = KeyCode.D;
        public KeyCode left = KeyCode.A;

        [Space]
        public float steerSpeed = 0.1f;

        [Space]
        public KeyCode accelerator = KeyCode.W;
        public KeyCode brake = KeyCode.S;
        public KeyCode handBrake = KeyCode.Space;

        private float steeringAmount = 0;

        public override float GetSteerInput() {

            float value = 0;

            if (Input.GetKey(right))
                value += 1;

            if (Input.GetKey(left))
                value -= 1;

            // Each call closes steerSpeed of the gap to the key target, so the smoothing depends
            // on frame rate. For example, holding D with a steerSpeed of 0.1 gives 0.1, 0.19,
            // 0.271 on successive calls.
            steeringAmount = Mathf.Lerp(steeringAmount, value, steerSpeed);

            return steeringAmount;
        }

        public override bool UsesEngine() {
            return true;
        }

        public override float GetAcceleratorInput() {
            return (Input.GetKey(accelerator)) ? 1 : 0;
        }

        public override float GetBrakeInput() {
            return (Input.GetKey(brake)) ? 1 : 0;
        }

        public override float GetHandbrakeInput() {
            return (Input.GetKey(handBrake)) ? 1 : 0;
        }
    }

    [Serializable]
    public class WheelInputMode : InputMode {
        public SteeringWheel wheel;

        public override float GetSteerInput() {
            // Gives 0 when no wheel is assigned.
            return (wheel) ? wheel.GetInput() : 0;
        }
    }

    [Serializable]
    public class ArrowsInputMode : InputMode {
        public ArrowsInput arrowsInput;

        public override float GetSteerInput() {
            // Gives 0 when no arrows input is assigned.
            return (arrowsInput) ? arrowsInput.GetInput() : 0;
        }
    }

    public enum Transmission {
        P, R, N, D
    }

    public VehicleController target;

    public Camera mainCamera;

    /// <summary>
    /// Only OnEnable reads this, so a change takes effect on the next enable.
    /// </summary>
    public InputType inputTupe = InputType.ACCELEROMETER;

    [Space]
    public EditorInputMode editorInput = new EditorInputMode();

    public AcceleromenerInputMode accelerometerInput = new AcceleromenerInputMode();

    public WheelInputMode wheelInput = new WheelInputMode();

    public ArrowsInputMode arrowsInput = new ArrowsInputMode();

    private InputMode currentInput;

    #region additional fields

    private float lowPassValue;

    private float AccelerometerUpdateInterval = 1.0f / 60.0f;
    private float LowPassKernelWidthInSeconds = 0.1f;
    private float LowPassFilterFactor;

    /// <summary>
    /// Other code can set these but not read them. Update forwards them to the controller, and
    /// overwrites them every frame when the mode uses the engine.
    /// </summary>
    public float ThrottleInput
    {
        private get;
        set;
    }

    public float BrakeInput {
        private get;
        set;
    }

    public float HandbrakeInput
    {
        private get;
        set;
    }

    public Transmission TransInput
    {
        get;
        private set;
    }
    #endregion

    private void OnEnable() {
        if (target == null) {
            // Falls back to any VehicleController in the scene when none was assigned. Update does
            // nothing while target stays null.
            target = FindObjectOfType<VehicleController>();
        }

        // The accelerometer mode rolls this camera; with a null camera it skips the roll.
        accelerometerInput.SetCamera(mainCamera);

        currentInput = editorInput;

        // Each left/right pair shares one mode. Any other value, including unknown ones, falls to
        // the accelerometer.
        switch (inputTupe) {
            case InputType.ACCELEROMETER:
                currentInput = accelerometerInput;
                break;

            case InputType.ARROWS_LEFT:
            case InputType.ARROWS_RIGHT:
                currentInput = arrowsInput;
                break;

            case InputType.VISUAL_WHEEL_LEFT:
            case InputType.VISUAL_WHEEL_RIGHT:
                currentInput = wheelInput;
                break;

            default:
                currentInput = accelerometerInput;
                break;
        }
    }

    void Start()
    {
        TransInput = Transmission.P;
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        lowPassValue = Input.acceleration.x;
    }

    private void Update() {
        if (target == null) {
            return;
        }

        if (currentInput.UsesEngine()) {
            ThrottleInput = currentInput.GetAcceleratorInput();
            BrakeInput = currentInput.GetBrakeInput();
            HandbrakeInput = currentInput.GetHandbrakeInput();
        }

        // In R the throttle is negated, so full accelerator sends -1. P forces full brake and no
        // throttle, and N passes only the brake.
        switch (TransInput)
        {
            case Transmission.D:
                target.throttleInput = ThrottleInput;
                target.brakeInput = BrakeInput;
                break;
            case Transmission.R:
                target.throttleInput = -ThrottleInput;
                target.brakeInput = BrakeInput;
                break;
            case Transmission.P:
                target.brakeInput = 1;
                target.throttleInput = 0;
                break;
            case Transmission.N:
                target.throttleInput = 0;
                target.brakeInput = BrakeInput;
                break;
        }


        // Steering and handbrake are written in every transmission, P included.
        target.steerInput = currentInput.GetSteerInput();
        target.handbrakeInput = HandbrakeInput;
    }


    /// <summary>
    /// Zeroes the stored pedal values. Unity also calls a method with this name in the editor when
    /// the component is reset.
    /// </summary>
    public void Reset()
    {
        ThrottleInput = 0;
        BrakeInput = 0;
        HandbrakeInput = 0;
    }

    /// <summary>
    /// Applies the new mode at once by running Update immediately instead of waiting for the next
    /// frame. With no target, it only stores the mode.
    /// </summary>
    public void setCurrentTransmissionMode(Transmission mode)
    {
        TransInput = mode;
        Update();
    }
}
