/*
 * Drives the control-type choice and the car's mobile input through the headless engine, then
 * asserts on the stored input type or the car's throttle, brake and steer inputs. Each test resets
 * the engine, builds inside Engine.Build, and uses frames, fixed steps, simulated mouse input and
 * button clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControlsTests {
    /// <summary>
    /// The group is built inside Engine.Build because AddComponent wakes a MonoBehaviour at once
    /// only while Engine.building is zero; this way the callback and the manager's fields are set
    /// before anything wakes. selected gives the index announced during the build, or -1 if none
    /// was announced.
    /// </summary>
    static RadioGroup ThreeButtonGroup(out InputManager manager, out int selected) {
        RadioGroup group = null;
        InputManager made = null;
        int chosen = -1;
        Engine.Build(() => {
            group = new GameObject("ControlType").AddComponent<RadioGroup>();
            for (int i = 0; i < 3; i++) new GameObject("Type" + i, typeof(Button), typeof(Image)).transform.SetParent(group.transform);
            group.onSelectedItemChanged = index => chosen = index;
            made = new GameObject("Input").AddComponent<InputManager>();
            made.controlTypeRadioGroup = group;
            made.inputOptionsGraphic = new GameObject("Options");
        });
        manager = made;
        selected = chosen;
        group.onSelectedItemChanged += index => chosen = index;
        return group;
    }

    [Fact]
    public void TheChosenControlTypeIsShownStoredAndMadeIntoControls() {
        Engine.Reset();
        RadioGroup group = ThreeButtonGroup(out InputManager manager, out int selected);
        // The group starts on item 2 here, and the first button's image is grey.
        Assert.Equal(2, selected);
        Assert.Equal(Color.grey, group.transform.GetChild(0).GetComponent<Image>().color);
        group.onSelectedItemChanged += manager.OnInputTypeChanged;
        // Clicking index 1 must store VISUAL_WHEEL_RIGHT through the handler added just above.
        group.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(InputType.VISUAL_WHEEL_RIGHT, InputManager.CurrentInputType);

        InputContainer container = null;
        Engine.Build(() => {
            container = new GameObject("Controls").AddComponent<InputContainer>();
            container.prefabs = new[] {
                new InputContainer.TypedPrefab { type = InputType.ARROWS_RIGHT, prefab = new GameObject("Arrows") },
                new InputContainer.TypedPrefab { type = InputType.VISUAL_WHEEL_RIGHT, prefab = new GameObject("Wheel") }
            };
        });
        // The container's first child is a clone of the prefab typed VISUAL_WHEEL_RIGHT, which is
        // the type stored above.
        Assert.Equal("Wheel(Clone)", container.transform.GetChild(0).name);
    }

    [Fact]
    public void LeftSideTypesFallBackOnAThreeButtonGroupAndOptionsPairThem() {
        Engine.Reset();
        // A stored input_type of 3 makes the group start on item 0.
        PlayerPrefs.SetInt("input_type", 3);
        RadioGroup group = ThreeButtonGroup(out InputManager manager, out int selected);
        Assert.Equal(0, selected);
        InputManager.CurrentInputType = InputType.VISUAL_WHEEL_RIGHT;
        manager.OnInputOptionChanged(0);
        Assert.Equal(InputType.VISUAL_WHEEL_LEFT, InputManager.CurrentInputType);
        // Toggling enabled sends OnDisable then OnEnable, because the manager is awake and active.
        // Option 0 must still give the left wheel afterwards, and option 1 gives the right one.
        manager.enabled = false;
        manager.enabled = true;
        manager.OnInputOptionChanged(0);
        Assert.Equal(InputType.VISUAL_WHEEL_LEFT, InputManager.CurrentInputType);
        manager.OnInputOptionChanged(1);
        Assert.Equal(InputType.VISUAL_WHEEL_RIGHT, InputManager.CurrentInputType);
        Assert.False(manager.inputOptionsGraphic.activeSelf);
    }

    [Fact]
    public void MobileInputDrivesItsCarThroughTheGears() {
        Engine.Reset();
        EVP.VehicleController car = null;
        VehicleMobileInput input = null;
        Engine.Build(() => {
            car = new GameObject("Car").AddComponent<EVP.VehicleController>();
            ArrowsInput arrows = new GameObject("Arrows").AddComponent<ArrowsInput>();
            arrows.rightArrow = (RectTransform)new GameObject("Right", typeof(RectTransform)).transform;
            arrows.rightArrow.position = new Vector3(1200, 100, 0);
            input = new GameObject("Mobile").AddComponent<VehicleMobileInput>();
            input.inputTupe = InputType.ARROWS_RIGHT;
            input.arrowsInput.arrowsInput = arrows;
        });
        // Throttle 1 with no gear chosen yields throttle 0 and brake 1 after a frame. D then
        // passes the throttle through, R makes it -1 and N makes it 0, each without another frame.
        input.ThrottleInput = 1;
        Engine.Frame();
        Assert.Equal((0f, 1f), (car.throttleInput, car.brakeInput));
        input.setCurrentTransmissionMode(VehicleMobileInput.Transmission.D);
        Assert.Equal((1f, 0f), (car.throttleInput, car.brakeInput));
        input.setCurrentTransmissionMode(VehicleMobileInput.Transmission.R);
        Assert.Equal(-1, car.throttleInput);
        input.setCurrentTransmissionMode(VehicleMobileInput.Transmission.N);
        Assert.Equal(0, car.throttleInput);

        // The press is 10 px left of and 10 px above the right arrow at (1200, 100), and must read
        // as full right steer.
        Input.mousePosition = new Vector3(1190, 110, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Assert.Equal(1, car.steerInput);
    }

    [Fact]
    public void WheelModeSteersWhileTheWheelIsDraggedAndLetsGo() {
        Engine.Reset();
        EVP.VehicleController car = null;
        Engine.Build(() => {
            car = new GameObject("Car").AddComponent<EVP.VehicleController>();
            VehicleMobileInput input = new GameObject("Mobile").AddComponent<VehicleMobileInput>();
            input.inputTupe = InputType.VISUAL_WHEEL_LEFT;
            input.wheelInput.wheel = new GameObject("Wheel", typeof(RectTransform)).AddComponent<SteeringWheel>();
            input.wheelInput.wheel.transform.position = new Vector3(200, 200, 0);
        });
        // The drag goes from 80 px above the wheel at (200, 200) to 80 px right of it, a quarter
        // turn clockwise. That turn must give steer 0.5 after one 0.04 s step, and steer returns
        // to 0 after release and one more step.
        Input.mousePosition = new Vector3(200, 280, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.mousePosition = new Vector3(280, 200, 0);
        Engine.Step(0.04f);
        Assert.Equal(0.5f, car.steerInput, 3);
        Input.SetMouseButton(0, false);
        Engine.Step(0.04f);
        Assert.Equal(0, car.steerInput);
    }
}
