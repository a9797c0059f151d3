/*
 * Sets up and runs a single race: Start gathers spawn points from the container's children, and
 * InitScene spawns one car per point, paints each car, hands the cars to the leaderboard and
 * freezes every car until the countdown ends. StartCountDown is called from outside and runs a
 * one-second coroutine chain; when it reaches zero, StartRace enables every car's AI controller
 * and the player's input and resets the timer. Update shows the speed and, while the race runs,
 * updates the leaderboard and timer. It calls StopGame once the player car's lap counter reaches
 * laps, and StopGame shows the win or lose panel from the leaderboard position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using OG;

public class GameController : MonoBehaviour {
	public LightType mapLightType;
	[Space] public Transform spawnPointContainer;
	public EVP.VehicleCameraController cameraController;
	[Space] public int countDownSeconds = 5;
	public int laps = 1;
	[Space] public Text speedText;
	[Header("UI")] public Text countDownText;
	[Space] public Text raceTimerText;
	[Space] public GameObject commonUI;
	public GameObject gameUI;
	public GameObject finishedUI;
	[Space] public GameObject winUI;
	public GameObject looseUI;
	[Range(0, 1)]
	public float accelerationMod = 1.0f;
	[Range(0, 1)]
	public float brakeMod = 1.0f;
	[Header("AI")] public AIRandomType randomType;
	[Header("Game")] public GameObject finishPlane;
	[Space] public bool enableLights;
	[Space] public OGScene parentScene = OGScene.LEVEL_1;
	public OGScene selfScene = OGScene.MENU;
	public string goText = "GO!";

	bool isPaused;
	protected Leaderboard leaderboard;
	Leaderboard.PositionHolder playerPosition;
	GuiController3 guiController;

	protected Transform[] spawnPoints = new Transform[0];
	protected GameObject[] allCars;
	protected int startPosition;
	[HideInInspector] public GameObject[] carsInLevel = new GameObject[0];

	protected int countDownTimer;
	float raceTimer;

	protected GameObject playerCar;
	protected EVP.VehicleController vehicleController;
	protected EVPSmartAICarController smartAIController;
	protected MonoBehaviour mobileInput;

	GameState gameState;

	void Start() {
		// Time.timeScale survives scene loads, so a frozen value left by Pause is cleared here.
		Time.timeScale = 1;

		// create spawn points
		spawnPoints = new Transform[spawnPointContainer.childCount];
		// Child order is grid order; ReadPlayerConfig gives the player the last child.
		for (int i = 0; i < spawnPointContainer.childCount; i++) {
			spawnPoints [i] = spawnPointContainer.GetChild (i);
		}

		leaderboard = GetComponent<Leaderboard>();
		guiController = GetComponent<GuiController3>();
		allCars = OGResources.Cars.GetAll();
		InitScene();
	}

	void InitScene() {
		// One slot per spawn point, so the number of cars equals the number of children.
		carsInLevel = new GameObject[spawnPoints.Length];

		ReadPlayerConfig();
		CreateCars();
		leaderboard.SetCars(carsInLevel);

		// UI
		commonUI.SetActive(true);
		gameUI.SetActive(true);
		finishedUI.SetActive(false);
		countDownText.enabled = false;

		countDownTimer = countDownSeconds;
		// This must run after CreateCars, because playerCar is assigned there.
		playerPosition = playerCar.GetComponent<Leaderboard.PositionHolder>();
		// SpawnPlayer enabled input; it stays off until StartRace so the player cannot drive
		// during the countdown.
		mobileInput.enabled = false;

		var reflectionManager = GetComponent<ReflectionManager>();
		for (int i = 0; i < carsInLevel.Length; i++) {
			var car = carsInLevel[i];
			// This includes the player's car, whose controller is enabled again in StartRace and
			// whose lap counter decides the finish.
			car.GetComponent<EVPSmartAICarController>().enabled = false;
			reflectionManager.ApplyReflection (car);
		}
	}

	void ReadPlayerConfig() {
		startPosition = spawnPoints.Length - 1;
	}

	void CreateCars() {
		for (var i = 0; i < spawnPoints.Length; i++) {
			if (i == startPosition) {
				playerCar = SpawnPlayer(spawnPoints[i]);
				var availableColors = playerCar.GetComponent<AvailableColors>();
				int colorIndex = PlayerInfo.CurrentCarColorIndex;
				// An out-of-range or unavailable stored color resets the current car's color to 0
				// before it is read again on the next line. For example, a stored 5 with three
				// colors falls back to 0.
				if (colorIndex < 0 || colorIndex >= availableColors.colors.Length || !availableColors.colors [colorIndex].IsAvailable ()) {
					PlayerInfo.SetCarColorIndex(PlayerInfo.CurrentCarIndex, 0);
				}

				PaintCar(playerCar, availableColors.colors[PlayerInfo.CurrentCarColorIndex]);
				carsInLevel[i] = playerCar;
			} else {
				var car = SpawnAI(spawnPoints[i]);
				var availableColors = car.GetComponent<AvailableColors>();
				// The integer Random.Range excludes its upper bound, so the index is 0 to
				// Length-1.
				int colorIndex = Random.Range(0, availableColors.colors.Length);
				print(colorIndex);
				PaintCar(car, availableColors.colors[colorIndex]);
				carsInLevel[i] = car;
			}
		}
	}

	GameObject SpawnPlayer(Transform position) {
		var prefab = allCars [PlayerInfo.CurrentCarIndex];
		GameObject car = Instantiate(prefab, spawnPoints [startPosition].position, spawnPoints [startPosition].rotation) as GameObject;
		vehicleController = car.GetComponent<EVP.VehicleController>();

		mobileInput = car.GetComponent<EVP.VehicleStandardInput>();

		// Fuel is switched off for race cars, so nobody runs dry mid-race.
		car.GetComponent<Gasoline>().enabled = false;
		cameraController.target = car.transform;

		mobileInput.enabled = true;
		smartAIController = car.GetComponent<EVPSmartAICarController>();
		// Marking the player's controller as user-driven lets it track laps without steering;
		// StopGame clears the flag.
		if (smartAIController) {
			smartAIController.enabled = true;
			smartAIController.controlledByUser = true;
		}


		var behaviour = car.GetComponent<CarBehaviour>();
		if (enableLights) {
			behaviour.FrontLight();
		}

		return car;
	}

	GameObject SpawnAI(Transform position) {
		GameObject prefab = null;
		var allCars = OGResources.Cars.GetAll();
		int carIndex = PlayerInfo.CurrentCarIndex;
		switch (randomType) {
		case AIRandomType.ALL_CARS:
			prefab = allCars [Random.Range (0, allCars.Length)];			
			break;
		case AIRandomType.EXCLUDE_PLAYER_CAR:
			// Retries until an index differs from the player's car; a single car in the list is the
			// only choice.
			prefab = allCars [carIndex];
			while (allCars.Length > 1) {
				var index = Random.Range (0, allCars.Length);
				if (index != carIndex) {
					prefab = allCars [index];
					break;
				}
			}
			break;
		case AIRandomType.ONLY_PLAYER_CAR:
			prefab = allCars [carIndex];
			break;
		}
		GameObject car = Instantiate(prefab, position.position, position.rotation) as GameObject;
		car.GetComponent<Gasoline>().enabled = false;
		// Removing player input leaves the AI controller as the only thing driving this car.
		Destroy(car.GetComponent<EVP.VehicleStandardInput>());

		var ai = car.GetComponent<EVPSmartAICarController>();
		if (ai) {
			ai.enabled = true;
			ai.controlledByUser = false;
			// Both modifiers come from inspector sliders limited to 0..1.
			ai.accelerationMod = accelerationMod;
			ai.brakeMod = brakeMod;
		}

		var behaviour = car.GetComponent<CarBehaviour>();
		if (enableLights) {
			behaviour.FrontLight();
		}

		return car;
	}

	void PaintCar (GameObject car, AvailableColors.ColorState color) {
		var painter = car.GetComponent<CarPainter>();
		painter.SetColor(color);
	}

	public void OnRestartButtonClick() {
		SceneLoader.LoadScene (selfScene);
	}

	public void OnGarageButtonClick() {
		Time.timeScale = 1;
		SceneLoader.LoadScene (OGScene.MENU);
	}

	public void OnExitButtonClick() {
		SceneLoader.LoadScene (parentScene);
	}

	void Update() {
		if (speedText) {
			// Multiplying by 3.6 converts m/s to km/h, so 10 gives "36.0 km/h".
			speedText.text = string.Format("{0:0.0} km/h", vehicleController.speed * 3.6f);
		}

		// The FINISHED check stops StopGame from running again on later frames while the lap
		// condition stays true.
		if (smartAIController && smartAIController.lap >= laps && gameState != GameState.FINISHED) {
			StopGame();
		}
		else if (gameState == GameState.STARTED) {
			leaderboard.UpdateUI(playerCar);

			raceTimer += Time.deltaTime;
			// Minutes and seconds with milliseconds: 75.5 seconds shows as "01:15.500".
			raceTimerText.text = string.Format("{0:00}:{1:00.000}", (int)(raceTimer / 60), raceTimer % 60);
		}
		else if (gameState == GameState.NDF) {
			raceTimerText.text = string.Empty;
		}

		// The finish plane shows only during the last lap. With laps = 3 it is active while lap ==
		// 2.
		if (finishPlane)
			finishPlane.SetActive(smartAIController.lap == laps - 1);
	}

	public void StartCountDown() {
		gameState = GameState.COUNTDOWN;
		countDownText.enabled = true;
		StartCoroutine (CountDown ());
	}

	void StartRace() {
		gameState = GameState.STARTED;
		for (var i = 0; i < carsInLevel.Length; i++) {
			carsInLevel[i].GetComponent<EVPSmartAICarController>().enabled = true;
		}
		mobileInput.enabled = true;
		raceTimer = 0f;
	}

	void StopGame() {
		if (AdsManager.Instance) {
			AdsManager.Instance.ShowAds(Location.MissionEnd);
		}


		gameState = GameState.FINISHED;
		commonUI.SetActive(false);
		gameUI.SetActive(false);
		finishedUI.SetActive(true);
		// Position 1 shows the win panel and any larger position shows the lose panel.
		winUI.SetActive (playerPosition.Position == 1);
		looseUI.SetActive (playerPosition.Position > 1);
		mobileInput.enabled = false;
		// Uses the same flag as the AI cars, so the player's controller stops being treated as
		// user-driven.
		smartAIController.controlledByUser = false;
	}

	void OnCountDownFinished() {
		StartRace();
		countDownText.text = goText;
		// The "GO!" text stays for one second before HideCountDown clears it.
		StartCoroutine (HideCountDown());
	}

	public void Pause() {
		isPaused = !isPaused;
		gameUI.SetActive(!isPaused);
		guiController.Pause(isPaused);
		// Constants.FREEZE_TIME replaces full speed while paused; audio is paused with it.
		Time.timeScale = isPaused ? Constants.FREEZE_TIME : 1;
		AudioListener.pause = isPaused;
	}

	/// <summary>
	/// Each step shows the current value, waits one scaled second (so pausing stretches it),
	/// decrements and starts a fresh coroutine. With 5 it shows 5, 4, 3, 2, 1, and the race starts
	/// one second after "1".
	/// </summary>
	IEnumerator CountDown() {
		countDownText.text = countDownTimer.ToString();
		yield return new WaitForSeconds (1);
		countDownTimer--;
		if (countDownTimer <= 0) {
			OnCountDownFinished();
		}
		else {
			StartCoroutine (CountDown ());
		}
	}

	IEnumerator HideCountDown() {
		yield return new WaitForSeconds (1);
		countDownText.text = string.Empty;
	}
}
