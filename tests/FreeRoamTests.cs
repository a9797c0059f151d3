using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class FreeRoamTests {
    [Fact]
    public void KeysDriveTheCarWithCameraAndNavigatorFollowing() {
        GameController3 gc = Play.Level1();
        Transform car = gc.GetPlayerCar();
        // The car spawns at the origin. One second of W moves it 2 to 3 units along z, and the
        // camera trails it by about six units.
        Assert.Equal(Vector3.zero, car.position);
        Play.Hold(KeyCode.W, 1);
        Assert.InRange(car.position.z, 2, 3);
        Assert.InRange(gc.cameraController.transform.position.z - car.position.z, -6.2, -5.9);
        Assert.Same(car, gc.navigator.selfTransform);
        Assert.False(Play.Gui.resetBtn.activeSelf);
        Assert.False(Play.Gui.gearUpButton.interactable);
    }

    [Fact]
    public void ResetIsThrottledAndDrivingSettingsApply() {
        GameController3 gc = Play.Level1();
        Transform car = gc.GetPlayerCar();
        // The first 2.1 s makes the first Reset click count. A click 1 s later is ignored and the
        // tilt stays at 40. After another 1.1 s (2.1 s since the accepted reset) a click works
        // again, so the throttle window lies between 1 and 2.1 seconds.
        Engine.Step(2.1f);
        car.eulerAngles = new Vector3(0, 0, 40);
        Scenes.Click("Reset");
        Assert.Equal(0, car.eulerAngles.z);
        car.eulerAngles = new Vector3(0, 0, 40);
        Engine.Step(1);
        Scenes.Click("Reset");
        // The third argument is the precision in decimal places, so only the tilt to three places
        // is compared.
        Assert.Equal(40, car.eulerAngles.z, 3);
        Engine.Step(1.1f);
        Scenes.Click("Reset");
        Assert.Equal(0, car.eulerAngles.z);

        // Manual transmission is switched on before the reload, so a speed of 0 after holding S
        // shows the setting carried into the new scene. After going back to automatic,
        // UpdatePlayerInput has to run before S can reverse the car.
        gc.SetManualTransmission(true);
        car = (gc = Play.Load<GameController3>("LEVEL_1")).GetPlayerCar();
        Play.Hold(KeyCode.S, 1);
        Assert.Equal(0, car.GetComponent<VehicleController>().speed);
        gc.SetManualTransmission(false);
        gc.UpdatePlayerInput();
        Play.Hold(KeyCode.S, 1);
        Assert.True(car.GetComponent<VehicleController>().speed < 0);

        Scenes.Click("ChangeCamera");
        Assert.True(gc.cameraController.transform.position.y > 3);
        // Control type 3 maps to InputType.ARROWS_LEFT.
        gc.SetControlType(3);
        Assert.Equal(InputType.ARROWS_LEFT, InputManager.CurrentInputType);
    }

    [Fact]
    public void DoorLetsThePlayerOutAndNearAnotherCarEDrivesIt() {
        GameController3 gc = Play.Level1();
        Transform first = gc.GetPlayerCar();
        // Driving 2 s and then braking with Space for 1 s stops the car. Clicking the driver door
        // then swaps the controls panel for the exit panel.
        Play.Hold(KeyCode.W, 2);
        Play.Hold(KeyCode.Space, 1);
        Play.Mouse(512, 383);
        Assert.True(Play.Gui.exitCarGUI.activeSelf);
        Assert.False(Play.Gui.controlsGUI.activeSelf);
        // Q puts the walking player at the first car's FPSPlace child. Standing next to
        // interactiveCars[0], E enters that car. Its standard input turns on, the first car's
        // Gasoline is disabled and the walker is hidden.
        Play.Tap(KeyCode.Q);
        Assert.False(gc.playerInCar);
        Assert.Equal(Play.Child(first, "FPSPlace").position, gc.fpsPlayer.transform.position);
        Assert.True(Play.Gui.enterCarGUI.activeSelf);
        Play.Tap(KeyCode.E);
        Assert.True(gc.playerInCar);
        Assert.Same(gc.interactiveCars[0].transform, gc.GetPlayerCar());
        Assert.True(gc.GetPlayerCar().GetComponent<VehicleStandardInput>().enabled);
        Assert.False(first.GetComponent<Gasoline>().enabled);
        Assert.False(gc.fpsPlayer.activeSelf);
        // The counter shows that the same screen point still reaches the first car's driver door,
        // and exactly once per click.
        int taps = 0;
        Play.Child(first, "DriverDoor").GetComponent<InteractiveObject>().interaction.AddListener(() => taps++);
        Play.Mouse(512, 383);
        Assert.Equal(1, taps);
    }

    [Fact]
    public void LightButtonsCarEventsHornAndTheSirenPickup() {
        GameController3 gc = Play.Level1();
        CarBehaviour car = gc.GetPlayerCar().GetComponent<CarBehaviour>();
        // The left-light button lights the GUI indicator together with the car's left blinkers.
        Scenes.Click("LeftLight");
        Assert.True(Play.Gui.leftLightOn.activeSelf);
        Assert.True(car.leftBlinkers[0].enabled);
        // Emergency toggles. Turning it on adds the right blinkers, and turning it off again
        // leaves the left blinker that was already on.
        car.Emergency();
        Assert.True(Play.Gui.emergencyOn.activeSelf);
        Assert.True(car.rightBlinkers[0].enabled);
        car.Emergency();
        Assert.False(Play.Gui.emergencyOn.activeSelf);
        Assert.False(car.rightBlinkers[0].enabled);
        Assert.True(car.leftBlinkers[0].enabled);

        // Pressing Horn plays the clip named "Horn", and HornUp stops it.
        Scenes.Click("Horn");
        Assert.Equal("Horn", car.hornSource.clip.name);
        Assert.True(car.hornSource.isPlaying);
        Scenes.Click("HornUp");
        Assert.False(car.hornSource.isPlaying);

        // The click at 640,482 takes the siren pickup. That shows the siren button and siren
        // object and swaps the horn clip for "PoliceHorn".
        Play.Mouse(640, 482);
        Assert.True(Play.Gui.sirenBtn.activeSelf);
        Assert.True(car.sirenGO.activeSelf);
        Scenes.Click("Horn");
        Assert.Equal("PoliceHorn", car.hornSource.clip.name);
        Scenes.Click("SirenButton");
        Assert.True(car.sirenSource.isPlaying);
    }

    [Fact]
    public void FuelDrainsShowsOnTheGaugeRefuelsAndEmptyStopsTheCar() {
        GameController3 gc = Play.Level1();
        Gasoline gas = gc.gasoline;
        // Three seconds of driving and two of braking burn between 0.1 and 1 unit of a full tank
        // of 100.
        Play.Hold(KeyCode.W, 3);
        Play.Hold(KeyCode.Space, 2);
        Assert.InRange(gas.gasoline, 99, 99.9);
        // The gauge scales x by gasoline/100 and takes its colour from the gradient at the same
        // fraction. For example, 99.5 gives a scale of 0.995.
        Assert.Equal(gas.gasoline / 100, Play.Gui.gasIndicator.localScale.x, 5);
        Assert.Equal(Play.Gui.gasolineColor.Evaluate(gas.gasoline / 100), Play.Gui.gasLevel.color);

        // With no money, Refuel at 50 changes nothing. After 60 is added it fills to 100, and
        // GetMoney(11) failing shows that the fill left less than 11.
        gas.gasoline = 50;
        Scenes.Click("Refuel");
        Assert.Equal(50, gas.gasoline);
        gc.GetComponent<PlayerMoney>().AddMoney(60);
        Scenes.Click("Refuel");
        Assert.Equal(100, gas.gasoline);
        Assert.False(gc.GetComponent<PlayerMoney>().GetMoney(11));

        // With one can, the first click adds 25 (50 to 75) and the second finds no can left.
        gas.gasoline = 50;
        gas.cans = 1;
        Scenes.Click("RefuelWithCans");
        Scenes.Click("RefuelWithCans");
        Assert.Equal(75, gas.gasoline);

        // With an empty tank, holding W does not move the car.
        gas.gasoline = 0;
        Play.Hold(KeyCode.W, 1);
        Assert.Equal(0, gc.GetPlayerCar().GetComponent<VehicleController>().speed);
    }

    [Fact]
    public void RewardVideosPayOnceRefuelAndWithoutVideoTellWhy() {
        GameController3 gc = Play.Level1();
        PlayerMoney money = gc.GetComponent<PlayerMoney>();
        AdsManager ads = Object.FindObjectOfType<AdsManager>();
        // With a video marked ready, VideoMoney followed by the reward callback pays exactly 100.
        // GetMoney withdraws, so the follow-up GetMoney(1) fails.
        ads.rewardedVideoReady = true;
        Scenes.Click("VideoMoney");
        ads.ShowAdsReward();
        Assert.True(money.GetMoney(100));
        Assert.False(money.GetMoney(1));
        gc.gasoline.gasoline = 20;
        // The video refuel adds 50: 20 becomes 70.
        Scenes.Click("VideoRefuel");
        Assert.Equal(70, gc.gasoline.gasoline);

        ads.rewardedVideoReady = false;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        try {
            WWW.host = "127.0.0.1:" + port;
            Scenes.Click("VideoMoney");
            Assert.True(Play.Gui.noConnectionDialog.activeSelf);
            Assert.False(Play.Gui.noVideoDialog.activeSelf);
            // An HttpListener now answers on that port. The connection check therefore succeeds,
            // and with no video ready the no-video dialog shows instead.
            using (HttpListener server = new HttpListener()) {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // A background task serves the single request while the click waits for the reply.
                Task.Run(() => server.GetContext().Response.Close());
                Scenes.Click("VideoMoney");
            }
            Assert.True(Play.Gui.noVideoDialog.activeSelf);
        } finally {
            // The host is restored even when an assertion fails, so later tests reach the default
            // address.
            WWW.host = "127.0.0.1";
        }
    }

    [Fact]
    public void PauseHelpAndMenusLoadWithTimeRunning() {
        Play.Level1();
        // Escape pauses by setting timeScale to 0 and pausing audio, and Continue undoes both.
        Play.Tap(KeyCode.Escape);
        Assert.True(Play.Gui.pausePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Scenes.Click("Continue");
        Assert.False(Play.Gui.pausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);

        // Help shows its overlay and hides the help button for less than five seconds.
        Scenes.Click("Help");
        Assert.True(Play.Gui.helpMat.enabled);
        Assert.False(Play.Gui.helpBtn.activeSelf);
        Engine.Step(5);
        Assert.False(Play.Gui.helpMat.enabled);
        Assert.True(Play.Gui.helpBtn.activeSelf);

        // Leaving for the garage from the pause menu loads MENU with timeScale back at 1, so the
        // menu does not start frozen.
        Play.Tap(KeyCode.Escape);
        Scenes.Click("Garage");
        Assert.Equal("MENU", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StoppedCarIsHeldUntilPaidFor() {
        GameController3 gc = Play.Level1();
        // A PaymentButton is built at runtime. Success calls ReleaseByMoney and failure sets a
        // flag.
        PaymentButton fine = gc.gameObject.AddComponent<PaymentButton>();
        fine.money = gc.GetComponent<PlayerMoney>();
        fine.success.AddListener(gc.ReleaseByMoney);
        bool failed = false;
        fine.fail.AddListener(() => failed = true);
        VehicleController car = gc.GetPlayerCar().GetComponent<VehicleController>();

        // OnPlayerStopped holds the car. Paying with no money fails and W cannot move it, and
        // after 100 is added the payment releases it.
        gc.OnPlayerStopped();
        fine.OnClick();
        Play.Hold(KeyCode.W, 1);
        Assert.True(failed);
        Assert.Equal(0, car.speed);
        fine.money.AddMoney(100);
        fine.OnClick();
        Play.Hold(KeyCode.W, 1);
        Assert.True(car.speed > 0);
    }

    [Fact]
    public void RaceZoneShowsItsInfoAndTheRaceReturnsToItsPose() {
        GameController3 gc = Play.Level1();
        // The point (-3.8, 0, 40) is inside the race zone, so one frame shows its name and lap
        // count. Returning to the origin hides the panel again.
        gc.GetPlayerCar().position = new Vector3(-3.8f, 0, 40);
        Engine.Frame();
        Assert.True(Play.Gui.raceInfoHolder.gameObject.activeSelf);
        Assert.Equal("Harbour sprint", Play.Gui.raceInfoHolder.raceNameText.text);
        Assert.Equal("1", Play.Gui.raceInfoHolder.lapsText.text);
        gc.GetPlayerCar().position = Vector3.zero;
        Engine.Frame();
        Assert.False(Play.Gui.raceInfoHolder.gameObject.activeSelf);

        gc.GetPlayerCar().position = new Vector3(-3.8f, 0, 40);
        Engine.Frame();
        // Starting the race loads RACE. Exiting it brings the car back to LEVEL_1 at (-3.8, 0,
        // 55), 15 units further along z than the trigger point.
        Scenes.Click("StartRace");
        Assert.Equal("RACE", SceneManager.GetActiveScene().name);
        Object.FindObjectOfType<GameController>().OnExitButtonClick();
        gc = Play.Load<GameController3>("LEVEL_1");
        Assert.Equal(new Vector3(-3.8f, 0, 55), gc.GetPlayerCar().position);
    }

    [Fact]
    public void QuestStagesCompleteOnlyInOrderAndCompletionIsSaved() {
        Play.Level1();
        Quest quest = Object.FindObjectOfType<Quest>();
        // Parts are sorted by partId, so parts[0] is stage 0 and parts[1] is stage 1.
        // onStageCompleteFail is indexed by stage.
        QuestPart[] parts = Object.FindObjectsOfType<QuestPart>().OrderBy(p => p.partId).ToArray();
        int failed = 0, completed = 0;
        quest.onStageCompleteFail[1].AddListener(() => failed++);
        quest.onQuestComplete.AddListener(() => completed++);
        // Completing stage 1 before stage 0 fires that stage's fail event and does not complete
        // the quest. Done in order, the quest completes once.
        parts[1].OnQuestPartComplete();
        Assert.Equal((1, 0), (failed, completed));
        parts[0].OnQuestPartComplete();
        parts[1].OnQuestPartComplete();
        Assert.Equal((1, 1), (failed, completed));

        // After a reload the completion is saved, so completing stage 1 again fires its fail event
        // a second time.
        quest = Play.Load<Quest>("LEVEL_1");
        quest.onStageCompleteFail[1].AddListener(() => failed++);
        quest.OnQuestStageComplete(1);
        Assert.Equal(2, failed);
    }

    [Fact]
    public void SavedQuestAndPickupShowAgainWithShowImmediately() {
        Engine.Reset();
        // Quest 4's completion is stored under the key "quest:<id>_complete", and the can pickup's
        // flag is stored under its PrefsTag. Both are saved before the scene is built.
        PlayerPrefs.SetInt("quest:4_complete", 1);
        ExtendedPrefs.SetBool("can", true);
        Quest quest = null;
        PickupObject can = null;
        int initialized = 0;
        Engine.Build(() => {
            quest = new GameObject("Quest").AddComponent<Quest>();
            quest.questId = 4;
            // With showImmediately, the already-completed quest still raises onInitialize once,
            // and the saved pickup stays active.
            quest.showImmediately = true;
            quest.onInitialize.AddListener(() => initialized++);
            can = new GameObject("Can").AddComponent<PickupObject>();
            can.PrefsTag = "can";
            can.showImmediately = true;
        });
        Assert.Equal(1, initialized);
        Assert.True(can.gameObject.activeSelf);
    }

    [Fact]
    public void ReachingTheWarehouseCompletesTheFreightMissionOnce() {
        GameController3 gc = Play.Level1();
        int completed = 0;
        Object.FindObjectOfType<Mission>().onComplete.AddListener(() => completed++);
        // (27, 0, 0) is the warehouse. Reaching it completes the freight mission once and fills
        // the tank to 100.
        gc.gasoline.gasoline = 10;
        gc.GetPlayerCar().position = new Vector3(27, 0, 0);
        Engine.Frame();
        Assert.Equal(1, completed);
        Assert.Equal(100, gc.gasoline.gasoline);
        // A second frame in the same place neither completes the mission again nor refuels.
        gc.gasoline.gasoline = 10;
        Engine.Frame();
        Assert.Equal(1, completed);
        Assert.Equal(10, gc.gasoline.gasoline);
    }

    [Fact]
    public void ClickOrTapWithinReachMovesTheDoorBetweenItsPoses() {
        GameController3 gc = Play.Level1();
        InteractiveTransform door = Play.Child(gc.GetPlayerCar(), "DriverDoor").GetComponent<InteractiveTransform>();
        // Clicking the driver door swings it to a local y of 290 within a second.
        Play.Mouse(512, 383);
        Engine.Step(1);
        Assert.Equal(290, door.transform.localEulerAngles.y, 3);
        // The touch lasts one frame before the list is cleared, so it counts as a single tap. It
        // swings the door back to 0.
        Input.touches = new[] { new Touch { position = new Vector2(512, 383), phase = TouchPhase.Began } };
        Engine.Frame();
        Input.touches = new Touch[0];
        Engine.Step(1);
        Assert.Equal(0, door.transform.localEulerAngles.y, 3);
        // ForceTranslate(false) moves the door out of its default pose.
        door.ForceTranslate(false);
        Engine.Step(1);
        Assert.False(door.IsInDefaultPosition);

        // With rayWidth at 3, the same click no longer brings the door back to its default pose.
        gc.cameraController.GetComponent<InteractiveObjectsActivator>().rayWidth = 3;
        Play.Mouse(512, 383);
        Engine.Step(1);
        Assert.False(door.IsInDefaultPosition);
    }

    [Fact]
    public void PickupIsTakenOnceAndStaysGoneAfterAReload() {
        Play.Level1();
        Assert.NotNull(GameObject.Find("SirenPickup"));
        // Taking the pickup destroys it. The reload keeps it gone, which shows the taking is
        // saved.
        Play.Mouse(640, 482);
        Assert.Null(GameObject.Find("SirenPickup"));
        Play.Load<GameController3>("LEVEL_1");
        Assert.Null(GameObject.Find("SirenPickup"));
    }

    [Fact]
    public void UnlockerEnablesAnOptionalPartOnThePlayersCarAndKeepsIt() {
        GameController3 gc = Play.Level1();
        OptionalObjectUnlocker unlocker = new GameObject("Unlocker").AddComponent<OptionalObjectUnlocker>();
        unlocker.gameController = gc;
        // Index 1 does not enable the spoiler, but index 0 does, and the spoiler stays active
        // after a reload.
        unlocker.Unlock(1);
        Assert.False(Play.Child(gc.GetPlayerCar(), "Spoiler").gameObject.activeSelf);
        unlocker.Unlock(0);
        Assert.True(Play.Child(gc.GetPlayerCar(), "Spoiler").gameObject.activeSelf);
        gc = Play.Load<GameController3>("LEVEL_1");
        Assert.True(Play.Child(gc.GetPlayerCar(), "Spoiler").gameObject.activeSelf);
    }
}
