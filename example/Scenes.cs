/*
 * Builds the game's content in code. Setup hands Engine.Build the car prefab and a "Reflection"
 * object as resources, and registers a builder for each OGScene name, so loading LEVEL_1, RACE or
 * MENU runs Level1, Race, or a one-object Garage scene. Level1 wires a GameController3 to a
 * camera, an on-foot player, a parked clone of the car prefab, a race trigger, a two-part quest
 * and a Canvas of panels whose buttons call the controller. Race builds a GameController,
 * Leaderboard, spawn points, a three-waypoint route and its own UI. Click drives those buttons by
 * name.
 */
using System.Linq;
using EVP;
using OG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the car prefab and the scenes LEVEL_1 (free roam), RACE and MENU, made in code.
/// Layer 2 holds the triggers that clicks pass through.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Box puts every trigger on this layer, and Level1's activator mask leaves it out. Rays from
    /// the camera therefore pass through EnterZone and RaceZone to the solid door or pickup inside.
    /// </summary>
    public const int IgnoreRaycast = 2;

    public static void Setup() {
        // Race reads the "Reflection" entry back with Resources.LoadAll, and Level1 clones the
        // first entry of OGResources.Cars.
        Engine.Build(() => {
            Resources.Add("Cars", MakeCar());
            Resources.Add("Reflection", new GameObject("Reflection"));
        });
        // Keys are the OGScene names, so both LoadScene("LEVEL_1") and RaceInfo.loadingScene =
        // OGScene.RACE reach these builders.
        SceneManager.Register(OGScene.LEVEL_1.ToString(), Level1);
        SceneManager.Register(OGScene.RACE.ToString(), Race);
        SceneManager.Register(OGScene.MENU.ToString(), () => new GameObject("Garage"));
    }

    /// <summary>Clicks the active, interactable button of that name; false when there is none.</summary>
    public static bool Click(string name) {
        // Needs a matching name, enabled and interactable. If several buttons share a name, the
        // first one found is used.
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled && b.interactable);
        if (button) button.onClick.Invoke();
        // A scene that the click loads is built at the end of the first frame and starts in the second.
        Engine.Step(2 * Time.fixedDeltaTime);
        // Unity's overloaded null test treats destroyed objects as null. ReferenceEquals still
        // counts a button that its own click destroyed as clicked.
        return !ReferenceEquals(button, null);
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) {
        // Children of a RectTransform get one too, so everything built under Canvas stays a UI
        // rect. Other objects get a plain Transform.
        GameObject g = new GameObject(name, parent is RectTransform ? new[] { typeof(RectTransform) } : new System.Type[0]);
        // worldPositionStays is false, so x, y, z are local to the parent: FPSPlace sits 2.5 m to
        // the car's left.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// centerY lifts the box off its origin. The car's 1.2 m tall box with centerY 0.6 spans y 0 to
    /// 1.2.
    /// </summary>
    static Collider Box(GameObject g, float x, float y, float z, bool trigger = false, float centerY = 0) {
        Collider c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.center = new Vector3(0, centerY, 0);
        c.isTrigger = trigger;
        if (trigger) g.layer = IgnoreRaycast;
        return c;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true) {
        Text t = Obj(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction click = null, bool active = true) {
        Button b = Obj(name, parent, active: active).AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    /// <summary>
    /// Builds the car prefab, tagged Player. Its blinkers and front light start disabled to match
    /// CarBehaviour's false flags, and its AI controller starts disabled.
    /// </summary>
    static GameObject MakeCar() {
        GameObject car = Obj("Sedan");
        car.tag = "Player";
        Box(car, 1.8f, 1.2f, 4, centerY: 0.6f);
        car.AddComponent<Rigidbody>().mass = 1200;
        car.AddComponent<VehicleStandardInput>();
        car.AddComponent<VehicleViewConfig>();
        car.AddComponent<VehicleDamage>();
        car.AddComponent<Gasoline>();
        car.AddComponent<EVPSmartAICarController>().enabled = false;
        // The 3×2×6 trigger extends 0.6 m past each side of the 1.8 m body, and 1 m past each end
        // of its 4 m length.
        Box(Obj("EnterZone", car.transform), 3, 2, 6, true);

        CarBehaviour behaviour = car.AddComponent<CarBehaviour>();
        behaviour.leftBlinkers = new[] { Obj("BlinkerLeft", car.transform).AddComponent<LightBlinker>() };
        behaviour.rightBlinkers = new[] { Obj("BlinkerRight", car.transform).AddComponent<LightBlinker>() };
        foreach (LightBlinker b in behaviour.leftBlinkers.Concat(behaviour.rightBlinkers)) b.enabled = false;
        behaviour.frontLights = new[] { Obj("FrontLight", car.transform).AddComponent<Light>() };
        behaviour.frontLights[0].enabled = false;
        behaviour.hornSource = car.AddComponent<AudioSource>();
        behaviour.hornClip = new AudioClip { name = "Horn", length = 1 };
        behaviour.policeHornClip = new AudioClip { name = "PoliceHorn", length = 1 };
        behaviour.sirenGO = Obj("Siren", car.transform, y: 1.3f, active: false);
        behaviour.sirenSource = behaviour.sirenGO.AddComponent<AudioSource>();
        behaviour.sirenSource.clip = new AudioClip { name = "Siren", length = 3 };

        GameObject door = Obj("DriverDoor", car.transform, -1.2f, 0.9f, 0.5f);
        Box(door, 0.3f, 1.2f, 1.6f);
        InteractiveTransform hinge = door.AddComponent<InteractiveTransform>();
        // The target position equals the rest position, so interacting only swings the door 70
        // degrees about y. The door's solid box is what the activator's ray hits.
        hinge.targetPosition = door.transform.localPosition;
        hinge.targetRotation = new Vector3(0, -70, 0);
        hinge.interactInDefault.AddListener(behaviour.OnDriverDoorOpen);
        hinge.interactInTarget.AddListener(behaviour.OnDriverDoorClose);
        // Interacting with the door calls hinge.Interact. Leaving the default pose raises
        // DRIVER_DOOR, and going back raises DRIVER_DOOR_CLOSE.
        door.AddComponent<InteractiveObject>().interaction.AddListener(hinge.Interact);

        car.AddComponent<SpawnPlacesHolder>().playerFPSPlace = Obj("FPSPlace", car.transform, -2.5f, 0, 0.5f).transform;
        // Yellow is locked, so its IsAvailable returns false.
        car.AddComponent<AvailableColors>().colors = new[] {
            new AvailableColors.ColorState { color = Color.red },
            new AvailableColors.ColorState { color = Color.blue },
            new AvailableColors.ColorState { color = Color.yellow, locked = true }
        };
        car.AddComponent<CarPainter>().bodyRenderers = new[] { Obj("Body", car.transform).AddComponent<Renderer>() };
        car.AddComponent<CarTuningController>().optionalObjects = new[] { Obj("Spoiler", car.transform, active: false) };
        return car;
    }

    /// <summary>
    /// Free-roam scene. The layout is along x = -3.8: the parked car at z 11.6, the race trigger at
    /// 40 and the race return point at 55. The siren pickup sits at z 5 and the warehouse at x 30.
    /// </summary>
    static void Level1() {
        GameObject game = Obj("Game");
        GuiController3 gui = game.AddComponent<GuiController3>();
        game.AddComponent<InputManager3>();
        game.AddComponent<PlayerMoney>();
        GameController3 gc = game.AddComponent<GameController3>();
        gc.spawnPoint = Obj("SpawnPoint").transform;
        gc.enableGasoline = true;
        Obj("Ads").AddComponent<AdsManager>();
        Obj("Gestures").AddComponent<GestureDetector>();

        GameObject camera = Obj("Camera", null, 0, 2, -6);
        camera.transform.eulerAngles = new Vector3(10, 0, 0);
        gc.cameraController = camera.AddComponent<VehicleCameraController>();
        InteractiveObjectsActivator activator = camera.AddComponent<InteractiveObjectsActivator>();
        activator.rayWidth = 15;
        // ~(1 << 2) sets every layer bit except layer 2.
        activator.mask = ~(1 << IgnoreRaycast);

        // Tagged Player and given a solid box, so the car's EnterZone trigger reacts to it. It
        // starts inactive.
        gc.fpsPlayer = Obj("FPSPlayer", active: false);
        gc.fpsPlayer.tag = "Player";
        Box(gc.fpsPlayer, 0.6f, 1.8f, 0.6f, centerY: 0.9f);
        GameObject parked = (GameObject)Object.Instantiate(OGResources.Cars.GetAll()[0], new Vector3(-3.8f, 0, 11.6f), Quaternion.identity);
        gc.interactiveCars = new[] { parked };

        GameObject zone = Obj("RaceZone", null, -3.8f, 0, 40);
        // A 20×5×20 trigger centred at z 40 spans z 30 to 50, so RaceReturn at z 55 lies outside
        // it.
        Box(zone, 20, 5, 20, true);
        RaceInfo race = zone.AddComponent<RaceInfo>();
        race.loadingScene = OGScene.RACE;
        race.raceName = "Harbour sprint";
        race.laps = 1;
        race.spawnPoint = Obj("RaceReturn", null, -3.8f, 0, 55).transform;

        Quest quest = Obj("Quest").AddComponent<Quest>();
        quest.questId = 1;
        quest.completePartId = 1;
        // Two stage slots, indices 0 and 1. Slot 1 marks the quest complete. The delivery part
        // sets partId 1, matching completePartId, while the pickup part leaves partId at its
        // default.
        quest.onStageComplete = new[] { new UnityEvent(), new UnityEvent() };
        quest.onStageCompleteFail = new[] { new UnityEvent(), new UnityEvent() };
        quest.onStageComplete[1].AddListener(() => quest.SetQuestComplete(true));
        GameObject pickup = Obj("SirenPickup", null, 0, 2.2f, 5);
        Box(pickup, 0.8f, 0.8f, 0.8f);
        // PickupObject is created inside the listener expression, then fetched back below for its
        // settings.
        pickup.AddComponent<InteractiveObject>().interaction.AddListener(pickup.AddComponent<PickupObject>().OnPickup);
        PickupObject sirenPickup = pickup.GetComponent<PickupObject>();
        sirenPickup.PrefsTag = "siren_pickup";
        sirenPickup.onPickup.AddListener(() => gc.SirenTaked());
        QuestPart found = pickup.AddComponent<QuestPart>();
        found.questId = 1;
        sirenPickup.onPickup.AddListener(found.OnQuestPartComplete);
        Mission freight = Obj("FreightMission").AddComponent<Mission>();
        freight.target = Obj("Warehouse", null, 30, 0, 0).transform;
        QuestPart delivered = freight.gameObject.AddComponent<QuestPart>();
        delivered.questId = 1;
        delivered.partId = 1;
        freight.onComplete.AddListener(gc.OnFreightMissionComplete);
        freight.onComplete.AddListener(delivered.OnQuestPartComplete);

        // Made with a RectTransform directly so the Obj children get RectTransforms. Program.Show
        // looks it up by the name "Canvas".
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        gui.mainCanvas = canvas.gameObject;
        gc.navigator = Obj("Navigator", canvas).AddComponent<NavigationTransform>();
        gc.navigator.navigatorRect = (RectTransform)Obj("Arrow", gc.navigator.transform).transform;
        gc.navigator.target = freight.target;

        // The assignment stores the new Controls object in gui and yields it for its transform.
        Transform controls = (gui.controlsGUI = Obj("Controls", canvas)).transform;
        gui.resetBtn = Btn("Reset", controls, gc.OnBtnResetCar).gameObject;
        Btn("LeftLight", controls, gc.OnBtnLeftLight);
        Btn("RightLight", controls, gc.OnBtnRightLight);
        Btn("Emergency", controls, gc.OnBtnEmergency);
        Btn("FrontLight", controls, gc.OnBtnFrontLight);
        gui.leftLightOn = Obj("LeftLightOn", controls, active: false);
        gui.rightLightOn = Obj("RightLightOn", controls, active: false);
        gui.emergencyOn = Obj("EmergencyOn", controls, active: false);
        gui.frontLightOn = Obj("FrontLightOn", controls, active: false);
        Btn("Horn", controls, gc.OnBtnHorn);
        Btn("HornUp", controls, gc.OnBtnHornUp);
        // SirenButton and Service start inactive, so Click cannot find them until something
        // activates them.
        gui.sirenBtn = Btn("SirenButton", controls, gc.OnBtnSirene, false).gameObject;
        Btn("ChangeCamera", controls, gc.OnBtnChangeCam);
        gui.gearUpButton = Btn("GearUp", controls);
        gui.gearDownButton = Btn("GearDown", controls);
        gui.enterServiceButton = Btn("Service", controls, gc.OnBtnRefuel, false);

        Transform carControls = (gui.carControlsGUI = Obj("CarControls", canvas)).transform;
        gui.gasIndicator = Obj("FuelBar", carControls).transform;
        gui.gasLevelIndicator = Obj("FuelBarColour", carControls).AddComponent<Image>();
        gui.gasLevel = Label("Fuel", carControls, "FUEL");
        // Red at 0 and green at 1.
        gui.gasolineColor.colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) };
        Btn("Refuel", carControls, gc.OnBtnRefuel);
        Btn("RefuelWithCans", carControls, gc.RefuelWithCans);
        // The lambdas fix the amounts at 50 and 100.
        Btn("VideoRefuel", carControls, () => gc.WatchVideoAndRefuel(50));
        Btn("VideoMoney", carControls, () => gc.WatchRewardVideo(100));

        gui.exitCarGUI = Label("ExitCar", canvas, "Press Q to get out", false).gameObject;
        gui.enterCarGUI = Label("EnterCar", canvas, "Press E to drive this car", false).gameObject;
        gui.helpBtn = Btn("Help", canvas, gc.OnBtnHelp).gameObject;
        gui.helpMat = Obj("HelpImage", canvas).AddComponent<Image>();
        // Disabling the Image keeps HelpImage out of Show's open-panel list.
        gui.helpMat.enabled = false;
        gui.noConnectionDialog = Label("NoConnectionDialog", canvas, "No internet connection", false).gameObject;
        gui.noVideoDialog = Label("NoVideoDialog", canvas, "No video available now", false).gameObject;

        Transform pause = (gui.pausePanel = Obj("PausePanel", canvas, active: false)).transform;
        Btn("Continue", pause, gc.OnBtnContinue);
        Btn("Restart", pause, gc.OnBtnRestart);
        Btn("Garage", pause, gc.OnBtnGarage);
        Btn("Menu", pause, gc.OnBtnMenu);

        GameObject info = Obj("RaceInfoPanel", canvas, active: false);
        gui.raceInfoHolder = info.AddComponent<RaceInfoHolder>();
        gui.raceInfoHolder.raceNameText = Label("RaceName", info.transform);
        gui.raceInfoHolder.lapsText = Label("Laps", info.transform);
        Btn("StartRace", info.transform, gc.OnRaceStartButtonClick);
    }

    /// <summary>
    /// Race scene. The default route name "Waypoints" used by EVPSmartAICarController matches the
    /// route built here.
    /// </summary>
    static void Race() {
        GameObject game = Obj("Race");
        GameController gc = game.AddComponent<GameController>();
        Leaderboard leaderboard = game.AddComponent<Leaderboard>();
        GuiController3 gui = game.AddComponent<GuiController3>();
        // Indexing [0] throws if Setup's "Reflection" resource is absent.
        game.AddComponent<ReflectionManager>().sceneReflectionPrefab = Resources.LoadAll<GameObject>("Reflection")[0];
        gc.laps = 1;
        gc.accelerationMod = 0.6f;
        gc.randomType = AIRandomType.ONLY_PLAYER_CAR;
        gc.enableLights = true;
        gc.selfScene = OGScene.RACE;
        gc.cameraController = Obj("Camera").AddComponent<VehicleCameraController>();
        gc.spawnPointContainer = Obj("SpawnPoints").transform;
        Obj("Front", gc.spawnPointContainer, 4, 0, 10);
        Obj("Middle", gc.spawnPointContainer, -4, 0, 5);
        Obj("Back", gc.spawnPointContainer);
        Transform route = Obj("Waypoints").transform;
        // Waypoints sit at z 40, 80 and 120, and the finish plane at z 120, on the last waypoint.
        for (int i = 1; i <= 3; i++) Obj("Waypoint" + i, route, 0, 0, 40 * i);
        gc.finishPlane = Obj("FinishPlane", null, 0, 0, 120);

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        gc.commonUI = Obj("CommonUI", canvas);
        gc.speedText = Label("Speed", gc.commonUI.transform);
        gc.countDownText = Label("CountDown", gc.commonUI.transform);
        gc.raceTimerText = Label("Timer", gc.commonUI.transform);
        leaderboard.positionText = Label("Position", gc.commonUI.transform);
        gc.gameUI = Obj("GameUI", canvas);
        Btn("Ready", gc.gameUI.transform, gc.StartCountDown);
        Btn("Pause", gc.gameUI.transform, gc.Pause);
        gc.finishedUI = Obj("FinishedUI", canvas);
        gc.winUI = Label("Win", gc.finishedUI.transform, "You win!").gameObject;
        gc.looseUI = Label("Lose", gc.finishedUI.transform, "You lose").gameObject;
        Btn("Restart", gc.finishedUI.transform, gc.OnRestartButtonClick);
        Btn("Garage", gc.finishedUI.transform, gc.OnGarageButtonClick);
        Btn("Exit", gc.finishedUI.transform, gc.OnExitButtonClick);
        gui.pausePanel = Obj("PausePanel", canvas, active: false);
        Btn("Continue", gui.pausePanel.transform, gc.Pause);
    }
}
