/*
 * Drives the free-roam scene. Start spawns the selected car at a position carried over through
 * SceneTransaction (or at spawnPoint), binds camera, navigator and input to it through
 * SetPlayerCar, and subscribes to race zones, quest parts, interactive cars and the ad reward
 * event. Car events switch GUI panels, and SetPlayerInCar moves the player between the active car,
 * the FPS character and another car announced by CAN_ENTER. Reward-video requests park a pending
 * cost or refuel amount that OnPlayerWatchedVideo pays out once. Update maps keys to on-screen
 * prompts and drives the reset, gear and fuel widgets; the remaining public methods are UI
 * handlers forwarding to car components, pause or scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OG;
using UnityEngine.UI;

public class GameController3 : MonoBehaviour {

	[Space] public Transform spawnPoint;

	public RaceInfo[] raceInfo = new RaceInfo[0];

	[Space] public GameObject fpsPlayer;
	public GameObject[] interactiveCars = new GameObject[0];
	public Quest[] quests = new Quest[0];

	public EVP.VehicleCameraController cameraController;
	public NavigationTransform navigator;

	public float resetCarDelaySeconds = 2;
	[Space] public bool enableGasoline = false;
	[Space] public bool dynamicMass;
	[Space]
	[Range(0, 60)]
	public float helpDuration = 5;	

	public float massValue = 1500;


	[Space]
	public UnityEngine.Events.UnityEvent onRewardVideoWatched;

	bool isPause;

	GuiController3 guiCtrl;
	PlayerMoney money;

	EVP.VehicleController vehicleController;
	CarBehaviour carBehaviour;

	Transform car;
	public bool playerInCar { get; internal set; }

	InputManager3 inputManager;

	float lastResetTime;

	public Gasoline gasoline { get; internal set; }
	int tempCost = TEMP_UNDEFINED;

	CarBehaviour tempBehaviour;

	int tempRefuelValue = TEMP_UNDEFINED;

	void Start () {		
		playerInCar = true;
		Time.timeScale = 1;
		// These keys match OnRaceStartButtonClick, which stores a race's spawn point before
		// loading another scene; when nothing is stored, the defaults from spawnPoint apply.
		Vector3 spawnPosition = SceneTransaction.Instance.Pop<Vector3>(SPAWN_POSITION_TAG, spawnPoint.position);
		Quaternion spawnRotation = SceneTransaction.Instance.Pop<Quaternion>(SPAWN_ROTATION_TAG, spawnPoint.rotation);
		GameObject prefab = OGResources.Cars.GetAll() [PlayerInfo.CurrentCarIndex];
		GameObject spawnedCar = (GameObject)Instantiate (prefab, spawnPosition, spawnRotation);

		guiCtrl = GetComponent<GuiController3> ();		
		inputManager = GetComponent<InputManager3>();
		// inputManager must be fetched first, because SetPlayerCar reads it through
		// UpdatePlayerInput.
		SetPlayerCar (spawnedCar);		

		var missions = FindObjectsOfType<Mission>();
		foreach (var m in missions) {
			m.SetPlayer(car);
		}

		raceInfo = FindObjectsOfType<RaceInfo> ();
		foreach (var info in raceInfo) {
			info.onRaceEnter += new RaceInfo.OnRaceEnterDelegate (Info_onRaceEnter);
			info.onRaceExit += new RaceInfo.OnRaceExitDelegate (Info_onRaceExit);
		}

		money = GetComponent<PlayerMoney> ();


		if (AdsManager.Instance) {
			// Reward payouts for WatchRewardVideo and WatchVideoAndRefuel arrive through this
			// event.
			AdsManager.Instance.OnPlayerReward += OnPlayerWatchedVideo;
		}	
		foreach (var c in interactiveCars) {
			var cb = c.GetComponent<CarBehaviour> ();
			// Interactive cars report CAN_ENTER and CANNOT_ENTER here, and their input is switched
			// off so only the player's current car answers controls.
			cb.onBehaviourEvent += new BehaviourEventDelegate (CarBehaviour_onBehaviourEvent);
			c.GetComponent<EVP.VehicleStandardInput> ().enabled = false;
		}
			

		quests = FindObjectsOfType<Quest> ();

		var qparts = FindObjectsOfType<QuestPart>();
		foreach (var q in qparts) {
			q.onQuestPartComplete += new QuestPartDelegate (Qp_onQuestPartComplete);
		}
	}

	void Qp_onQuestPartComplete (int id, int partId)
	{		
		// Only the first quest with a matching id is advanced.
		foreach (var q in quests) {
			if (q.questId == id) {				
				q.OnQuestStageComplete (partId);
				break;
			}
		}
	}

	public void UpdatePlayerInput() {
		var carInput = car.GetComponent<EVP.VehicleStandardInput>();
		carInput.enabled = true;
		// Forward and reverse share one control unless a manual transmission is set; with no
		// InputManager3 they always share it.
		carInput.continuousForwardAndReverse = inputManager != null ? !inputManager.ManualTransmission : true;
	}

	public void SetPlayerCar (GameObject newCar) {
		car = newCar.transform;						
		gasoline = car.GetComponent<Gasoline> ();		
		gasoline.enabled = enableGasoline;

		if (dynamicMass) {
			car.GetComponent<Rigidbody> ().mass = massValue;
		}

		vehicleController = car.GetComponent<EVP.VehicleController> ();
		carBehaviour = car.GetComponent<CarBehaviour>();

		cameraController.target = car;
		cameraController.SetViewConfig(car.GetComponent<EVP.VehicleViewConfig>());
		navigator.selfTransform = car;
		UpdatePlayerInput();

		// Removing before adding leaves exactly one subscription, even for an interactive car
		// already subscribed in Start. Removing a handler that is not attached does nothing.
		carBehaviour.onBehaviourEvent -= new BehaviourEventDelegate (CarBehaviour_onBehaviourEvent);
		carBehaviour.onBehaviourEvent += new BehaviourEventDelegate (CarBehaviour_onBehaviourEvent);
	}

	public void DisablePlayerCar() {
		// Only fuel use is stopped on the car being left; its input is changed elsewhere.
		gasoline.enabled = false;
	}

	void OnPlayerWatchedVideo() {
		onRewardVideoWatched.Invoke ();
		// TEMP_UNDEFINED marks no pending reward; both pending values are cleared after every
		// reward so one video pays only once.
		if (tempCost != TEMP_UNDEFINED) {
			money.AddMoney (tempCost);
		}
		// The refuel is skipped when the fuel system is switched off.
		if (tempRefuelValue != TEMP_UNDEFINED && gasoline != null && gasoline.enabled) {
			gasoline.RefuelBy (tempRefuelValue);
		}
		tempRefuelValue = TEMP_UNDEFINED;
		tempCost = TEMP_UNDEFINED;
	}

	void CarBehaviour_onBehaviourEvent (BehaviourEvent e, CarBehaviour c)
	{		
		// Door events swap the exit prompt and controls only while the player is in the car.
		// CAN_ENTER and CANNOT_ENTER act only on foot and remember the car the player may take
		// over. Light events reflect the current player car's state, not the sender's.
		switch (e) {
		case BehaviourEvent.DRIVER_DOOR:
			if (guiCtrl && playerInCar) {
				guiCtrl.exitCarGUI.SetActive (true);
				guiCtrl.controlsGUI.SetActive (false);
			}
			break;
		case BehaviourEvent.DRIVER_DOOR_CLOSE:
			if (guiCtrl && playerInCar) {
				guiCtrl.exitCarGUI.SetActive (false);
				guiCtrl.controlsGUI.SetActive (true);
			}
			break;
		case BehaviourEvent.CAN_ENTER:
			if (guiCtrl && !playerInCar) {
				guiCtrl.enterCarGUI.SetActive (true);
				tempBehaviour = c;
			}	
			break;
		case BehaviourEvent.CANNOT_ENTER:
			if (guiCtrl && !playerInCar) {
				guiCtrl.enterCarGUI.SetActive (false);
				tempBehaviour = null;
			}
			break;
		case BehaviourEvent.LEFT_BLINKER:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetLeftLightActive (carBehaviour.LeftLightActive);
			}
			break;
		case BehaviourEvent.LEFT_BLINKER_OFF:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetLeftLightActive (carBehaviour.LeftLightActive);
			}
			break;
		case BehaviourEvent.RIGHT_BLINKER:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetRightLightActive (carBehaviour.RightLightActive);
			}
			break;
		case BehaviourEvent.RIGHT_BLINKER_OFF:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetRightLightActive (carBehaviour.RightLightActive);
			}
			break;
		case BehaviourEvent.EMERGENCY:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetEmergencyActive (carBehaviour.EmergencyActive);
			}
			break;
		case BehaviourEvent.EMERGENCY_OFF:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetEmergencyActive (carBehaviour.EmergencyActive);
			}
			break;
		case BehaviourEvent.FRONT_LIGHT:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetFrontLightActive (carBehaviour.FrontLightActive);
			}
			break;
		case BehaviourEvent.FRONT_LIGHT_OFF:
			if (guiCtrl && playerInCar) {
				guiCtrl.SetFrontLightActive (carBehaviour.FrontLightActive);
			}
			break;
		}
	}

	/// <summary>
	/// Unlike the GameObject overload, this updates only car and carBehaviour; camera, navigator,
	/// input and fuel keep their previous targets.
	/// </summary>
	public void SetPlayerCar(Transform car) {
		this.car = car;		
		this.carBehaviour = car.GetComponent<CarBehaviour>();
	}

	public void SetPlayerInCar(bool value) {
		// Entering while a car is remembered switches to that car; entering without one re-enters
		// the current car.
		if (tempBehaviour != null && value) {
			DisablePlayerCar ();
			SetPlayerCar (tempBehaviour.gameObject);
		}
		playerInCar = value;

		// This runs after the swap, so the FPS spawn place and controls come from the new car.
		SetFPSActive(!playerInCar);
		SetCarControlsActive(playerInCar);
	}

	void SetFPSActive(bool value) {
		fpsPlayer.SetActive(value);
		if (value) {
			var sph = car.GetComponent<SpawnPlacesHolder> ();
			fpsPlayer.transform.position = sph.playerFPSPlace.position;
			Vector3 angles = sph.playerFPSPlace.eulerAngles;
			// Only the yaw is kept, so the FPS character stands upright even if the car is tilted.
			angles.x = angles.z = 0;
			fpsPlayer.transform.eulerAngles = angles;
		}
	}

	void SetCarControlsActive(bool value) {
		cameraController.gameObject.SetActive(value);				
		inputManager.enabled = value;
		car.GetComponent<EVP.VehicleStandardInput>().enabled = value;
		guiCtrl.carControlsGUI.SetActive(value);
		if (value) {
			guiCtrl.exitCarGUI.SetActive (true);
		}
		// Fuel burns only while the player is in the car and enableGasoline is set.
		car.GetComponent<Gasoline>().enabled = value && enableGasoline;
	}

	void Info_onRaceExit (RaceInfo info)
	{
		guiCtrl.raceInfoHolder.gameObject.SetActive(false);
	}	

	void Info_onRaceEnter (RaceInfo info)
	{
		guiCtrl.raceInfoHolder.SetRaceInfo(info);
		guiCtrl.raceInfoHolder.gameObject.SetActive(true);
	}

	void Update() {
		// Escape toggles pause only while the main canvas is visible.
		if (Input.GetKeyDown(KeyCode.Escape) && guiCtrl.mainCanvas.activeSelf) {
			SetPause();
		}

		// The E and Q keys act only while their on-screen prompts are visible, and each prompt is
		// hidden before the switch.
		if (Input.GetKeyUp(KeyCode.E) && guiCtrl.enterCarGUI.activeSelf) {
			guiCtrl.enterCarGUI.SetActive(false);
			SetPlayerInCar(true);			
		}

		if (Input.GetKeyUp(KeyCode.Q) && guiCtrl.exitCarGUI.activeSelf) {
			guiCtrl.exitCarGUI.SetActive(false);
			SetPlayerInCar(false);
		}

		if (Input.GetKeyUp(KeyCode.C) && guiCtrl.enterServiceButton.gameObject.activeSelf) {
			guiCtrl.enterServiceButton.onClick.Invoke ();
		}

		// Below 1 of speed the reset button appears and gear changes are allowed; with no vehicle,
		// speed counts as 0.
		float speed = vehicleController != null ?  vehicleController.speed : 0;
		guiCtrl.resetBtn.SetActive (speed < 1f);
		guiCtrl.gearUpButton.interactable = speed < 1f;
		guiCtrl.gearDownButton.interactable = speed < 1f;
		if (gasoline != null && gasoline.enabled) {
			Vector3 scale = guiCtrl.gasIndicator.localScale;
			// The fuel amount is divided by 100, so 40 sets the bar width to 0.4 and picks the
			// gradient color at 0.4.
			scale.x = gasoline.gasoline / 100;
			guiCtrl.gasIndicator.localScale = scale;

			Color fuelColor = guiCtrl.gasolineColor.Evaluate(gasoline.gasoline / 100);
			guiCtrl.gasLevelIndicator.color = fuelColor;
			guiCtrl.gasLevel.color = fuelColor;
		}
	}

	void FixedUpdate() {
		// The camera is told about movement only while speed is above zero.
		if (cameraController && vehicleController && vehicleController.speed > 0) {
			cameraController.OnCarMoved();
		}
	}

	public void SetPause() {
		isPause = !isPause;
		guiCtrl.Pause(isPause);
		if (isPause)
			PauseTime ();
		else
			UnpauseTime ();
	}

	void PauseTime() {
		Time.timeScale = Constants.FREEZE_TIME;
		AudioListener.pause = true;
	}

	void UnpauseTime() {
		Time.timeScale = 1;
		AudioListener.pause = false;
	}

	/// <summary>
	/// Runs when a reward ad cannot be shown: a failed web request opens the no-connection dialog,
	/// and a successful one opens the no-video dialog.
	/// </summary>
	IEnumerator CheckInternetConnection() {
		WWW www = new WWW ("http://google.com");
		yield return www;
		if (www.error != null) {
			guiCtrl.noConnectionDialog.SetActive (true);
		} else {
			guiCtrl.noVideoDialog.SetActive (true);
		}
	}

	public void WatchRewardVideo(int cost) {
		// Setting a cost clears any pending refuel, so at most one kind of reward waits for the
		// video.
		tempCost = cost;
		tempRefuelValue = TEMP_UNDEFINED;
		if (AdsManager.Instance) {
			if (!AdsManager.Instance.ShowAdsReward()) {
				StartCoroutine (CheckInternetConnection());
			}
		}
	}

	public void WatchVideoAndRefuel(int value) {		
		tempRefuelValue = value;			
		tempCost = TEMP_UNDEFINED;
		if (AdsManager.Instance) {
			if (!AdsManager.Instance.ShowAdsReward()) {
				StartCoroutine (CheckInternetConnection());
			}
		}
	}
		

	/// <summary>
	/// Takes control away and holds full brake with zero throttle and steering; OnPlayerReleased
	/// reverses it.
	/// </summary>
	public void OnPlayerStopped() {
		inputManager.enabled = false;
		car.GetComponent<EVP.VehicleStandardInput>().enabled = false;
		vehicleController.throttleInput = 0;
		vehicleController.brakeInput = 1;
		vehicleController.steerInput = 0;
	}

	public void ReleaseByVideo() {						
		OnPlayerReleased();
	}

	public void OnPlayerReleased() {
		inputManager.enabled = true;
		car.GetComponent<EVP.VehicleStandardInput>().enabled = true;
		vehicleController.throttleInput = 0;
		vehicleController.brakeInput = 0;
		vehicleController.steerInput = 0;
	}

	public void ReleaseByMoney() {		
		OnPlayerReleased();
	}

	public void OnBtnHelp() {
		guiCtrl.helpMat.enabled = true;
		guiCtrl.helpBtn.SetActive (false);

		// WaitForSeconds uses scaled time, so pausing extends how long help stays visible.
		StartCoroutine (DisableHelp (helpDuration));
	}

	IEnumerator DisableHelp(float duration) {
		yield return new WaitForSeconds (duration);
		guiCtrl.helpMat.enabled = false;
		guiCtrl.helpBtn.SetActive(true);
	}

	public void OnBtnRestart() {
		// Time is unpaused before loading, because timeScale would otherwise carry into the next
		// scene.
		UnpauseTime ();
		SceneLoader.LoadScene(OGScene.LEVEL_1);
	}

	public void OnBtnGarage() {
		UnpauseTime ();
		SceneLoader.LoadScene(OGScene.MENU);
	}	

	public void OnBtnMenu() {
		UnpauseTime ();
		SceneLoader.LoadScene (OGScene.MENU);
	}

	public void OnBtnContinue() {
		SetPause ();
	}

	public void SetCarDamage (bool damage) {
		// Meshes are reset only when damage is turned off and a car exists.
		if (!damage && car) {
			car.GetComponent<EVP.VehicleDamage>().ResetMeshes();
		}
	}

	public void SetManualTransmission (bool manualTransmission) {
		inputManager.ManualTransmission = manualTransmission;
	}

	public void SetControlType (int controlType) {
		inputManager.ControlType = controlType;
	}

	public void OnBtnResetCar() {
		// Real time ignores timeScale. With a 2 s delay and the last reset at 10.0, the next reset
		// is allowed only after 12.0; lastResetTime starts at 0.
		if (lastResetTime + resetCarDelaySeconds < Time.realtimeSinceStartup) {
			car.GetComponent<EVP.VehicleStandardInput>().ResetCar();
			lastResetTime = Time.realtimeSinceStartup;
		}
	}

	public void OnBtnChangeCam() {
		cameraController.NextCameraMode();		
	}

	public void OnBtnEmergency() {
		carBehaviour.Emergency();
		guiCtrl.SetEmergencyActive (carBehaviour.EmergencyActive);
	}

	public void OnBtnLeftLight() {
		carBehaviour.LeftLight();
		guiCtrl.SetLeftLightActive (carBehaviour.LeftLightActive);
	}

	public void OnBtnRightLight() {
		carBehaviour.RightLight();
		guiCtrl.SetRightLightActive (carBehaviour.RightLightActive);
	}

	public void OnBtnFrontLight() {
		carBehaviour.FrontLight();
		guiCtrl.SetFrontLightActive (carBehaviour.FrontLightActive);
	}

	public void OnBtnHorn() {
		carBehaviour.Horn();
	}

	public void OnBtnHornUp() {
		carBehaviour.HornStop();
	}

	public void OnBtnSirene()
	{
		carBehaviour.Siren ();
	}

	public void OnRaceStartButtonClick() {
		// Both the holder and its race info must exist before the spawn point is stored and the
		// race scene loads.
		if (guiCtrl.raceInfoHolder && guiCtrl.raceInfoHolder.raceInfo) {
			SceneTransaction.Instance.Put(SPAWN_POSITION_TAG, guiCtrl.raceInfoHolder.raceInfo.spawnPoint.position);
			SceneTransaction.Instance.Put(SPAWN_ROTATION_TAG, guiCtrl.raceInfoHolder.raceInfo.spawnPoint.rotation);
			SceneLoader.LoadScene(guiCtrl.raceInfoHolder.raceInfo.loadingScene);
		}
	}

	public void RefuelCar() {
		// Tolerates a missing car or Gasoline component, unlike the other refuel methods.
		if (car) {
			var gasoline = car.GetComponent<Gasoline>();
			if (gasoline) {
				gasoline.SetGasolineFull ();
			}
		}
	}

	public void OnBtnRefuel() {
		car.GetComponent<Gasoline>().OnBtnRefuel();
	}

	public void RefuelWithCans() {
		car.GetComponent<Gasoline>().RefuelWithCans();
	}

	public void OnFreightMissionComplete() {
		car.GetComponent<Gasoline>().SetGasolineFull();
	}

	/// <summary>
	/// -1 marks "no pending reward", so a real cost of -1 would be treated as none.
	/// </summary>
	private const int TEMP_UNDEFINED = -1;
	private const string SPAWN_POSITION_TAG = "spawn_pos";
	private const string SPAWN_ROTATION_TAG = "spawn_rotation";
		
	/// <summary>
	/// Shows the siren button, passes time (0 by default) to SetPoliceHorn, and shows the car's
	/// siren object if it has one.
	/// </summary>
	public void SirenTaked(float time=0)
	{
		guiCtrl.sirenBtn.SetActive (true);
		carBehaviour.SetPoliceHorn (time);
		if (carBehaviour.sirenGO) {
			carBehaviour.sirenGO.SetActive (true);
		}
	}

	public Transform GetPlayerCar() {
		return this.car;
	}

}
