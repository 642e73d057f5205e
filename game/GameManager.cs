/*
 * Runs one match on a stage scene, from setup to the end-of-round screens. Awake calls Load, which
 * reads the match settings from GameData, tags the stage platforms and builds one PlayerCamera per
 * screen; Start then runs OnGameStart to spawn players, show the title and countdown and hand over
 * control. Each frame Update polls gamepads for pause, the end menu and local joins, and in online
 * games watches the player count to resize the split screens. GameFinished broadcasts
 * OnGameOver(true), which shows the stats and records wins until a replay, exit or next choice.
 * The slot arrays playerScripts, playerCameraScripts and globalCharTypes are shared by nearly
 * every method, and the flags isGameStart, isGameOver and isPaused decide which input is accepted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Every public method below is virtual, so a derived manager can replace any single step of the
/// match flow.
/// </summary>
[System.Serializable]
public class GameManager: MonoBehaviour {
	/// <summary>
	/// Only fetched in online games, so only the online branches of SyncStartTime, OnGameOver and
	/// Replay may use it.
	/// </summary>
	private PhotonView photonView;
	/// <summary>
	/// Copied from GamepadX once in Awake and not refreshed afterwards.
	/// </summary>
	public int[] controllerTypes;
    /// <summary>
    /// Static, so it survives scene reloads within one launch; OnGameStart adds one per round on a
    /// real stage and ShowGameStats reports the running total.
    /// </summary>
    public static int gameCount;//not saved, fresh launch for steam achievements
    /// <summary>
    /// Reset to 0 when a human reaches the goal and raised by one after each local round with
    /// humans that no human wins.
    /// </summary>
    public static int lossTally;//not saved

    // Global Variables
	[Header("Global Variables")]
	public gameType globalGameType;
	/// <summary>
	/// Cast from -1 in test scenes, which matches no gameMode case in Load or ShowTitle.
	/// </summary>
	public gameMode globalGameMode;
	/// <summary>
	/// Length of playerScripts; CreateBoss raises it by one for the boss and RemoveBoss restores it
	/// from GameData.
	/// </summary>
	public int globalCharCount;
	/// <summary>
	/// One type string per character slot; the code checks "Human", "SUB", "NPC", "CPU" and "Boss",
	/// and local joins index it by controller number.
	/// </summary>
	public string[] globalCharTypes;
	/// <summary>
	/// Number of PlayerCamera instances that Load builds; camera loops and GetPlayerCount run over
	/// this many slots.
	/// </summary>
	public int globalScreenCount;
	/// <summary>
	/// Position of this scene object's name in GameData.stageNames; a negative value turns Load
	/// into a one-player test setup and disables the auto start, flags, notices and CPU screen
	/// layout.
	/// </summary>
	public int globalStageSelect;
	/// <summary>
	/// In Treasure mode Load replaces this with the collect manager's goalCount.
	/// </summary>
	public int globalTimeLimit;

	// Players
	[Header("Players")]
	public Player[] playerScripts;
	/// <summary>
	/// Holds the first inspector camera while Load rebuilds playerCameraScripts, so that camera
	/// stays screen 0.
	/// </summary>
	private Player playerScript;
	private PlayerCamera playerCameraScript;
	/// <summary>
	/// Must hold at least one camera in the inspector; Load replaces the array with
	/// globalScreenCount entries.
	/// </summary>
	public PlayerCamera[] playerCameraScripts;
	/// <summary>
	/// Mirror of PhotonX.viewID taken whenever the online player count changes.
	/// </summary>
	public int viewID;
    /// <summary>
    /// Float so it can be compared directly with the count passed to the screen resize methods.
    /// </summary>
    private float prevPlayerCount;
	/// <summary>
	/// Current number of screen columns while a smooth resize runs; each column is 1/screenSize of
	/// the width.
	/// </summary>
	private float screenSize = 4f;
    /// <summary>
    /// Set while spawning the "Boss" slot; OnGameStart uses it for the boss intro and the delayed
    /// release of control.
    /// </summary>
    private Player bossPlayer;

	// State
	[Header("State")]
	public double startTime;
	/// <summary>
	/// Seconds from the camera-tracking start back to the OnGameStart delay origin; the round
	/// starts after startCountDown in total, 3 seconds by default.
	/// </summary>
	private float startCountDown = 3;
	/// <summary>
	/// Seconds before camera tracking begins; both delays are zero in test scenes so the camera
	/// tracks at once.
	/// </summary>
	private float startCameraDelay = 1;
	/// <summary>
	/// Set by GameFinished; the end-menu gamepad buttons only work once 3 seconds have passed since
	/// this time.
	/// </summary>
	public float gameOverTime;
	public bool isGameOver;
	public bool isPaused;
	public bool isGameStart;
	private bool isBossStage;
	private bool isHumanWin;
	private bool isHumanAvailable;
	/// <summary>
	/// Starts true so ClearGameStats does not wait when no stats screen was ever built.
	/// </summary>
	private bool isStatsFinished = true;
	public bool isLoaded;
	private bool isExiting;
	public bool isCameraTracking;
	/// <summary>
	/// Lets the close-up boss camera offset be applied only on the first boss intro in this scene.
	/// </summary>
	private bool isFreshStart = true;
	/// <summary>
	/// Set when a boss-stage win completes the last stage's character task; ShowGameStats then
	/// disables the Replay and Menu buttons.
	/// </summary>
	private bool isNewChar;

	// Modes
	[Header("Modes")]
	public Crown crownScript;
	public GameCollectManager gameCollectManager;

	// Stage
	[Header("Stage")]
	public Transform[] startPlatforms;
	/// <summary>
	/// Filled by LoadPlatform with the last child whose name contains "goal"; Capture,
	/// PracticeShoot and boss spawns need it.
	/// </summary>
	public Transform goalPlatform;
	public Transform[] topPlatforms;
	public Transform stageMeshParent;
	/// <summary>
	/// Children whose names contain "platform"; GetFreePlatform and LoadWeapon pick spawn points
	/// from this list.
	/// </summary>
	public Transform[] platforms;
	/// <summary>
	/// Cached platforms.Length used as the random range in GetFreePlatform.
	/// </summary>
	public int platformsLength;
	/// <summary>
	/// Objects already tagged "Platform" when LoadPlatform runs, followed by every child it tags
	/// itself.
	/// </summary>
	public Transform[] allPlatforms;
	public MainCamera mainCameraScript;
	public ShootCtrl shootCtrlScript;
	private AudioPlayer audioPlayer;
	private Animation settingsAnimation;
	private Animation statsAnimation;

	// Weapons
	[Header("Weapons")]
	public int weaponsTotal = 2;
	/// <summary>
	/// Stays null except in local King games, so OnGameStart checks it before repositioning
	/// weapons.
	/// </summary>
	public Weapon[] weapons;

	// Barriers
	[Header("Barriers")]
	public Barrier[] barriers;

	/// <summary>
	/// When true, most methods log their type and name on entry.
	/// </summary>
	private bool isDebbuging;
	/// <summary>
	/// One text per character slot, copied from room custom properties while debugging online.
	/// </summary>
	public string[] debugString = new string[4];

	/// <summary>
	/// Load runs from Awake so the whole scene is set up before any Start method, including this
	/// one, runs.
	/// </summary>
	public virtual void Awake() {
		controllerTypes = GamepadX.controllerTypes;
		if (isDebbuging) Debug.Log(GetType() + ": Awake");
		Load();
	}

	public virtual void Load() {
		if (isDebbuging) Debug.Log(GetType() + ": Load");
		// The isLoaded guard makes repeat calls do nothing.
		if (!isLoaded) {
			// Looks up this scene object's name in the stage list; LoadPlatform right after needs
			// this value for its flag step.
			globalStageSelect = ToolsX.GetArrayIndex(GameData.stageNames, gameObject.name);
			LoadPlatform();
			globalCharTypes = GameData.charTypes;
			globalGameType = GameData.gameType;
			globalTimeLimit = GameData.timeLimit;
			// A real stage takes mode, screen count and character count from GameData; otherwise a
			// single local player with zero delays is forced.
			if (globalStageSelect >= 0) {
				globalGameMode = GameData.gameMode;
				globalScreenCount = GameData.screenCount;
				globalCharCount = GameData.charCount;
			}
			else {
				globalGameType = gameType.Local;
				globalScreenCount = 1;
				globalCharCount = 1;
				// No gameMode value matches -1, so the mode switch below falls to its default and
				// adds nothing.
				globalGameMode = (gameMode)(-1);
				startCameraDelay = 0;//for instant track cam test
				startCountDown = 0;// mini game
			}			
			// One slot per character; OnGameStart fills slots in spawn order and leaves unused
			// ones null.
			playerScripts = new Player[globalCharCount];

			// SceneMesh OnTrigger
			foreach (GUIButton button in mainCameraScript.guiButtons) {
				// Every GUI button on the main camera gets this manager's GameObject as its
				// control target.
				button.guiMainControl = gameObject;
			}

			// Shoot_Ctrl
			GameObject shootCtrlObject = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Shoot_Ctrl", typeof(GameObject)), new Vector3(0, 9, 0), Quaternion.identity);
			shootCtrlScript = (ShootCtrl)shootCtrlObject.GetComponent(typeof(ShootCtrl));
			shootCtrlScript.gameManagerScript = this;

			// AudioPlayer
			audioPlayer = (AudioPlayer)mainCameraScript.gameObject.GetComponent(typeof(AudioPlayer));
			AudioPlayer.LoadSettings();

			// Settings
			settingsAnimation = (Animation)mainCameraScript.menuSettings.GetComponent(typeof(Animation));

			// Stats
			statsAnimation = (Animation)mainCameraScript.menuStats.GetComponent(typeof(Animation));

			// Mode
			if (globalGameType == gameType.Online) {
				// Each stage's manager gets a fixed view id of 100 plus its stage index, for
				// example 103 on stage 3, so every client assigns the same id.
				photonView = (PhotonView)gameObject.GetComponent(typeof(PhotonView));
				photonView.viewID = 100 + globalStageSelect;
				// Only the master client reopens the room for this stage.
				if (PhotonNetwork.isMasterClient)
					PhotonNetwork.room.open = true;
			}

			// Runs after LoadPlatform, so goalPlatform and platforms are already filled when
			// Capture and King use them.
			switch (globalGameMode) {
				case gameMode.Treasure:
					gameCollectManager = (GameCollectManager)gameObject.AddComponent(typeof(GameCollectManager));
					// Treasure reuses the time limit field to hold the number of items to collect.
					globalTimeLimit = gameCollectManager.goalCount;
					break;
				case gameMode.Capture:
					GameObject crown = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Crown", typeof(GameObject)), goalPlatform.transform.position, goalPlatform.transform.rotation);
					crownScript = (Crown)crown.GetComponent(typeof(Crown));
					crownScript.gameManagerScript = this;
					break;
				case gameMode.Team:
					mainCameraScript.guiVS.gameObject.SetActive(true);
					break;
                case gameMode.King://level challenge
					#pragma warning disable
					// King games spawn the weapons on free platforms; LoadWeapon itself only acts
					// in local games.
					LoadWeapon();
					#pragma warning restore
					break;
				default:
					break;
			}

			// PlayerCamera
			playerCameraScript = playerCameraScripts[0];
			playerCameraScripts = new PlayerCamera[globalScreenCount];
			for (int i = 0; i < globalScreenCount; i++) {
				if (i == 0) {
					playerCameraScripts[i] = playerCameraScript;
				}
				else {
					playerCameraScripts[i] = ((GameObject)Instantiate(Resources.Load("Prefabs/Player/Player_Camera", typeof(GameObject)), Vector3.zero, Quaternion.identity)).GetComponent(typeof(PlayerCamera)) as PlayerCamera;	
				}	
				// Each camera loads as its own coroutine with its screen index, so loading may
				// still run after Load returns.
				StartCoroutine(playerCameraScripts[i].LoadCamera(i, this));
				// Online games show the player avatar on every camera.
				if (globalGameType == gameType.Online)
					playerCameraScripts[i].playerAvatar.gameObject.SetActive(true);
			}

			// Language
			UpdateLanguage(LanguageX.LoadLanguage());

			// CPU
			if (PlayerPrefs.HasKey("ShowCPUScreen"))
				ResizeCPUScreen(PlayerPrefsX.GetBool("ShowCPUScreen"));
			// The CPU screen layout above only runs when the "ShowCPUScreen" preference already
			// exists.
			isLoaded = true;
		}
	}

	/// <summary>
	/// Online clients wait until PhotonX.viewID is non-negative, because OnGameStart uses it as the
	/// player slot and start platform; test scenes never start a round here.
	/// </summary>
	public virtual IEnumerator Start() {
		if (isDebbuging) Debug.Log(GetType() + ": Start");
		if (globalGameType == gameType.Online) {
			while (PhotonX.viewID < 0) yield return null;
			StartCoroutine(OnGameStart());
		}
		else if (globalStageSelect >= 0) StartCoroutine(OnGameStart());
	}

	#region Platform

	/// <summary>
	/// Works only when stageMeshParent is set; otherwise every platform array keeps its inspector
	/// value.
	/// </summary>
	public virtual void LoadPlatform() {
		if (isDebbuging) Debug.Log(GetType() + ": LoadPlatform");
		if (stageMeshParent) {
			// Includes inactive children, so platforms hidden at load are still tagged and listed.
			Transform[] meshChildren = stageMeshParent.gameObject.GetComponentsInChildren<Transform> (true);
			var startArr = new UnityScript.Lang.Array();
			var topArr = new UnityScript.Lang.Array();
			var platformArr = new UnityScript.Lang.Array();
			var allArr = new UnityScript.Lang.Array();
			// Objects already tagged "Platform" go first; children tagged below are added after
			// them.
			GameObject[] platformOnlyGO = GameObject.FindGameObjectsWithTag("Platform");
			foreach (GameObject go in platformOnlyGO)
				allArr.Push(go.transform);
			foreach (Transform trans in meshChildren) {
				// Matching is by substring, so one name can land in several lists, for example a
				// name with both "start" and "top".
				if (trans.gameObject.name.Contains("platform") || trans.gameObject.name.Contains("top")
					|| trans.gameObject.name.Contains("start") || trans.gameObject.name.Contains("goal")) {
					// A unit trigger box raised half a unit sits on top of each platform so
					// objects standing on it are detected.
					BoxCollider boxCollider = (BoxCollider)trans.gameObject.AddComponent(typeof(BoxCollider));
					trans.gameObject.AddComponent(typeof(HighlightPlatform));
					boxCollider.isTrigger = true;
					boxCollider.center = new Vector3(0, 0.5f, 0);
					boxCollider.size = new Vector3(1, 1, 1);//increases particle range				
					trans.gameObject.tag = "Platform";
					trans.gameObject.layer = LayerMask.NameToLayer("Platform");
					// A kinematic rigidbody without gravity lets the trigger register contacts
					// while the platform itself stays fixed.
					Rigidbody rigidBody = (Rigidbody)trans.gameObject.AddComponent(typeof(Rigidbody));
					rigidBody.useGravity = false;
					rigidBody.isKinematic = true;
					allArr.Push(trans);
					// The goal gets a 2 by 2 by 2 trigger centred 1.5 units up and its own tag;
					// the last goal child found wins.
					if (trans.gameObject.name.Contains("goal")) {
						boxCollider.center = new Vector3(0, 1.5f, 0);
						boxCollider.size = new Vector3(2, 2, 2);//increases particle range				
						trans.gameObject.tag = "Goal";
						goalPlatform = trans;
					}
					// "Start" overrides the "Platform" tag set above, so start platforms are not
					// found by the tag search.
					if (trans.gameObject.name.Contains("start")) {
						trans.gameObject.tag = "Start";
						startArr.Push(trans);
					}
					if (trans.gameObject.name.Contains("top")) topArr.Push(trans);
					if (trans.gameObject.name.Contains("platform")) platformArr.Push(trans);
				}
			}

			// Cache array
			allPlatforms = allArr.ToBuiltin(typeof(Transform)) as Transform[];
			topPlatforms = topArr.ToBuiltin(typeof(Transform)) as Transform[];
			platforms = platformArr.ToBuiltin(typeof(Transform)) as Transform[];
			// Cached for GetFreePlatform so it does not read the array length on each draw.
			platformsLength = platforms.Length;

			// Ordered array
			if (startPlatforms.Length == 0) 
				startPlatforms = ReorderPlatformsToHeight(startArr.ToBuiltin(typeof(Transform)) as Transform[]);

			// Flags
			if (globalStageSelect >= 0) {
				// Real stages need at least four start platforms, one flag per start in flag
				// colour order.
				for (int i = 0; i < 4; i++) {
					// The flag is parented to its platform and lifted to half a unit in local
					// space.
					GameObject y_Flag = (GameObject)Instantiate(Resources.Load("Prefabs/Props/Flag", typeof(GameObject)), startPlatforms[i].position, startPlatforms[i].rotation);
					y_Flag.transform.parent = startPlatforms[i];
					Vector3 flagPosition = y_Flag.transform.localPosition;
					flagPosition.y = 0.5f;
					y_Flag.transform.localPosition = flagPosition;

					// Look towards center
					Vector3 localAngle = startPlatforms[i].position - new Vector3(0, startPlatforms[i].position.y, 0);
					Quaternion rotation = Quaternion.LookRotation(localAngle);
					Vector3 eulerAngle = rotation.eulerAngles;
					eulerAngle.x = 0;
					eulerAngle.z = 0;
					eulerAngle.y = rotation.eulerAngles.y - 90;
					rotation.eulerAngles = eulerAngle;
					y_Flag.transform.rotation = rotation;

					// Flag color
					SkinnedMeshRenderer meshRender = (SkinnedMeshRenderer)y_Flag.transform.GetChild(0).GetChild(0).gameObject.GetComponent(typeof(SkinnedMeshRenderer));
					meshRender.material.color = mainCameraScript.flagColors[i];
				}
			}
		}
	}

	/// <summary>
	/// Orders platforms from highest to lowest. Each platform's slot is the number of others at the
	/// same height or higher, so the single highest gets slot 0.
	/// </summary>
	public virtual Transform[] ReorderPlatformsToHeight(Transform[] inPlatform) {
		if (isDebbuging) Debug.Log(GetType() + ": ReorderPlatformsToHeight");

		int total = inPlatform.Length;
		Transform[] values = new Transform[total];
		var equalCount = 0;
		for (int i=0 ; i<total ; i++) {
			var itemIndex = 0;
			for (int j=0 ; j<total ; j++) {
				if (i == j) continue;
				// Ties count for both platforms, which is why the lowest ones need the duplicate
				// step below.
				if (inPlatform [i].position.y <= inPlatform [j].position.y) itemIndex++;
			}

			// Duplicates
			if (itemIndex == total - 1) {
				// Platforms whose count reaches the last slot fill the array from the end. Heights
				// 3, 1, 1 give slot 0, then the two 1s land in slots 2 and 1.
				equalCount++;
				itemIndex = total - equalCount;		
			}

			// Save
			values [itemIndex] = inPlatform [i];
		}
		return values;
	}

	/// <summary>
	/// Draws random platform indexes until one has no child objects. With four platforms the first
	/// 20 draws are checked and the 21st is returned unchecked, possibly occupied.
	/// </summary>
	public virtual int GetFreePlatform() {
		var i = 0;
		var platformIndex = 0;
		while (true) {
			platformIndex = Random.Range(0, platformsLength);
			i++;
			if (i > platformsLength*5) break;
			if (platforms[platformIndex].childCount <= 0) break;
		}
		return platformIndex;
	}

	#endregion

	#region Weapon

	public virtual void LoadWeapon() {
		if (isDebbuging) Debug.Log(GetType() + ": LoadWeapon");
		// Only local games get weapons; each spawns on a free platform, then picks its own random
		// position.
		if (globalGameType == gameType.Local) {
			weapons = new Weapon[weaponsTotal];
			for (int i = 0; i < weaponsTotal; i++) {
				Transform t = platforms[GetFreePlatform()];
				GameObject weaponGo = (GameObject)Instantiate(Resources.Load("Prefabs/Props/Weapon", typeof(GameObject)), t.position, t.rotation);
				weapons[i] = (Weapon)weaponGo.GetComponent(typeof(Weapon));
				// The id is the weapon's index in the weapons array.
				weapons[i].id = i;
				weapons[i].RandomPosition();
			}
		}
	}

	#endregion

	/// <summary>
	/// A fresh DetectNewOnlinePlayers coroutine starts every frame; offline it ends at once, and
	/// online only a frame where the count changes goes on to its waits.
	/// </summary>
	public virtual void Update() {
		UserInput();
		StartCoroutine(DetectNewOnlinePlayers());
	}

	#region UserInput

	/// <summary>
	/// The controller index doubles as the character slot for joins, so globalCharTypes and
	/// playerScripts must cover GamepadX.maxControllers entries.
	/// </summary>
	public virtual void UserInput() {
		for (int ii = 0; ii < GamepadX.maxControllers; ii++) {
			// After game over plus 3 seconds, Left replays, Right goes to the menu and Top calls
			// Next, each only while its GUI button (0, 2, 1) is enabled.
			if (isGameOver && Time.time > gameOverTime+3) {
				if (GamepadX.GetButtonUp(ii, buttonIndex.Left) && mainCameraScript.guiButtons[0].btnEnabled) Replay();
				if (GamepadX.GetButtonUp(ii, buttonIndex.Right) && mainCameraScript.guiButtons[2].btnEnabled) StartCoroutine(Menu());
				if (GamepadX.GetButtonUp(ii, buttonIndex.Top) && mainCameraScript.guiButtons[1].btnEnabled) Next();
			}
			else if (!isPaused && globalStageSelect >= 0) {
				// Start pauses only on a real stage after the countdown has finished.
				if (isGameStart  && GamepadX.GetAllButtonUp(buttonIndex.Start))
					StartCoroutine(Pause());
			}
			else if (isPaused) {
                // While paused, Start on any pad or the "Esc" input resumes.
                if (GamepadX.GetAllButtonUp(buttonIndex.Start) || Input.GetButtonUp("Esc"))
                    StartCoroutine(Resume());
            }

			// Player Joins
			if (globalGameType == gameType.Local && GamepadX.GetButtonUp(ii, buttonIndex.Bottom) && globalCharTypes[ii]!="Human" && globalCharTypes[ii]!="SUB")
				NewPlayer(ii);
		}
	}

	/// <summary>
	/// Turns an existing CPU or NPC slot into a human player; the slot index must match the
	/// player's index in playerScripts.
	/// </summary>
	public virtual void NewPlayer(int inNum) {
		if (isDebbuging) Debug.Log(GetType() + ": NewPlayer inNum " + inNum);
		// Only a joystick that is present gets saved as this slot's controller.
		if (GamepadX.IsJoystickAvailable(inNum)) GamepadX.SaveControllers(inNum);
		globalCharTypes[inNum] = "Human";
		playerScripts[inNum].LoadController();
		playerScripts[inNum].playerCtrlScript.isCtrlEnabled = true;
		playerScripts[inNum].isHuman = true;
		playerScripts[inNum].isNpc = false;
		// The "press to join" prompt on this player's screen is hidden.
		playerScripts[inNum].playerCameraScript.joinParent.SetActive(false);
		ShowTopNotice(LanguageX.GetText("Text New Challenger"));
		// With CPU screens turned off, the remaining CPU screens are animated away so the humans
		// share the width.
		if (!PlayerPrefsX.GetBool("ShowCPUScreen")) StartCoroutine(ShowCPUScreen (false));
	}

	/// <summary>
	/// Stopping by name cancels a running notice, so a new one restarts the slide instead of
	/// running two at once.
	/// </summary>
	public virtual void ShowTopNotice(string inString) {
		if (globalStageSelect >= 0) {
			StopCoroutine("ShowTopNoticeProcess");
			StartCoroutine("ShowTopNoticeProcess", inString);
		}
	}

	/// <summary>
	/// Places the label at y = 1, slides it toward y = -0.75 for one second, holds it 3 seconds,
	/// slides it back for one second, then hides it.
	/// </summary>
	public virtual IEnumerator ShowTopNoticeProcess(string inString) {
		// Move out
		mainCameraScript.newChallengerLabel.text = inString;
		mainCameraScript.newChallengerLabelDark.text = mainCameraScript.newChallengerLabel.text;
		mainCameraScript.newChallengerLabel.gameObject.SetActive (true);
		Vector3 labelPosition = mainCameraScript.newChallengerLabel.transform.localPosition;
		labelPosition.y = 1;
		mainCameraScript.newChallengerLabel.transform.localPosition = labelPosition;
		// The first move starts a frame after the label is placed and shown.
		yield return null;
		var showTime = Time.time; 
		while (Time.time < showTime + 1) {
			// Each frame covers deltaTime times 10 of the remaining gap, about a sixth per frame
			// at 60 fps, so the label eases in and stops close to the target.
			var posY = Mathf.Lerp (mainCameraScript.newChallengerLabel.transform.localPosition.y, -0.75f, Time.deltaTime * 10);
			labelPosition = mainCameraScript.newChallengerLabel.transform.localPosition;
			labelPosition.y = posY;
			mainCameraScript.newChallengerLabel.transform.localPosition = labelPosition;
			yield return null;
		}

		// Wait
		yield return new WaitForSeconds (3);

		// Move in
		showTime = Time.time; 
		while (Time.time < showTime + 1) {
			var posY = Mathf.Lerp (mainCameraScript.newChallengerLabel.transform.localPosition.y, 1, Time.deltaTime * 10);
			labelPosition = mainCameraScript.newChallengerLabel.transform.localPosition;
			labelPosition.y = posY;
			mainCameraScript.newChallengerLabel.transform.localPosition = labelPosition;
			yield return null;
		}
		mainCameraScript.newChallengerLabel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Acts only in online games and only on the frame the count of filled player slots changes.
	/// </summary>
	public virtual IEnumerator DetectNewOnlinePlayers() {
		if (globalGameType == gameType.Online) {
			float playerCount = GetPlayerCount();
			if (playerCount != prevPlayerCount) {
				if (isDebbuging) Debug.Log(GetType() + ": DetectNewOnlinePlayers");
				bool isPlayerAdded = playerCount > prevPlayerCount;
				// The new count is stored before any yield, so the following frames see no change
				// and do not repeat this work.
				prevPlayerCount = playerCount;
				viewID = PhotonX.viewID;
				// IsGamePlaying needs the round to be more than 3 seconds old; before that the
				// screens snap straight to the new layout.
				if (IsGamePlaying()) {
					// With one player or none left in a running round, the match is exited.
					if (playerCount <= 1) StartCoroutine(ExitGame ());
					if (isPlayerAdded) {
						if (PhotonX.viewID >= 0) {
							if (playerScripts[PhotonX.viewID])
								playerScripts[PhotonX.viewID].onlinePlayerSync.photonView.RPC ("SyncPos",  PhotonTargets.Others, playerScripts[PhotonX.viewID].targetIndex);
						}
						// The challenger label shows for 4 seconds before the split screens are
						// resized.
						mainCameraScript.newChallengerLabel.gameObject.SetActive(true);
						yield return new WaitForSeconds(4);
						mainCameraScript.newChallengerLabel.gameObject.SetActive(false);
					}
					// The stop by name only affects resizes started by name, as the one below.
					StopCoroutine ("SmoothResizeScreen");
					yield return new WaitForSeconds(1);
					StartCoroutine("SmoothResizeScreen", playerCount);
				}
				else {
					ResizeScreen(playerCount);
				}
			}

			// display debug
			if (isDebbuging)
			if (PhotonNetwork.inRoom) {
					// Copies each slot's room property text for the on-screen debug display.
					for (int i=0; i<globalCharCount; i++) {
						if (PhotonNetwork.room.customProperties.ContainsKey (PhotonX.PhotonID+i)) {
							debugString [i] = PhotonNetwork.room.customProperties [PhotonX.PhotonID+i].ToString ();
						}
					}
			}
		}
	}

	/// <summary>
	/// Counts non-null players among the first globalScreenCount slots, so players beyond the
	/// screen count are not counted.
	/// </summary>
	public virtual int GetPlayerCount() {
		var count = 0;
		for (int i = 0; i < globalScreenCount; i++) {
			if (playerScripts[i]) count++;
		}
		return count;
	}

	/// <summary>
	/// First shows the cameras of filled slots and hides the rest, then animates the column count
	/// from its current value to inTotal over one second.
	/// </summary>
	public virtual IEnumerator SmoothResizeScreen(float inTotal) {
		if (isDebbuging) Debug.Log(GetType() + ": ResizeScreen inTotal:" + inTotal);
		// Reveal
		var i = 0;
		for (i=0; i<globalScreenCount; i++) {
			if (!playerScripts[i]) {
				playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(false);
				playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(false);
			}
			else {
				playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(true);
				playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(true);
			}
		}
		// The clear camera is on for one frame right after cameras are switched.
		StartCoroutine(ClearScreen());

		// Smooth resize
		var startScreenSize = screenSize;
		float transitionTime = Time.time;
		float transitionDuration = 1;
		while(true) {	
			float t = (Time.time - transitionTime) / transitionDuration;
			var p = 0;
			for (i=0; i<globalScreenCount; i++) {
				if (playerScripts[i]) {
					// SmoothStep clamps t to 1, so after one second screenSize equals inTotal
					// exactly and the loop ends.
					screenSize = Mathf.SmoothStep(startScreenSize, inTotal, t);
					// Filled slots are packed left to right. Going from 2 to 3 screens at t = 0.5,
					// screenSize is 2.5, so columns are 0.4 wide at x = 0, 0.4 and 0.8 and the
					// third runs past the edge until the end.
					var camXPos = 1/screenSize*p;
					var camWidth = 1/screenSize;
					// If screenSize reaches 0, 1/0 times 0 is NaN and that camera's rect is left
					// unchanged for the frame.
					if (!float.IsNaN(camXPos) && !float.IsNaN(camWidth)) {
						playerCameraScripts[i].playerCameraComponent.rect = new Rect(camXPos, 0, camWidth, 1);
						playerCameraScripts[i].playerOverlapCameraComponent.rect = playerCameraScripts[i].playerCameraComponent.rect;
						foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();
					}
					p += 1;
				}
			}
			yield return null;
			if (screenSize == inTotal) break;
		}// end while loop

		// Align GUI
		for (i=0; i<globalScreenCount; i++) {
			if (playerScripts[i]) {
				foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();			
			}
		}
	}

	/// <summary>
	/// Instant version of the resize: each filled slot gets 1/inScreen of the width in slot order.
	/// With inScreen 2 and players in slots 0 and 2, they sit at x = 0 and x = 0.5 and slot 1's
	/// cameras are off.
	/// </summary>
	public virtual void ResizeScreen(float inScreen) {
		int p = 0;
		// Align player cam
		for (int i=0; i<globalScreenCount; i++) {
			if (playerScripts[i]) {
				playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(true);
				playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(true);
				playerCameraScripts[i].playerCameraComponent.rect = new Rect(1/inScreen*p, 0, 1/inScreen, 1);
				playerCameraScripts[i].playerOverlapCameraComponent.rect = playerCameraScripts[i].playerCameraComponent.rect;
				foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();
				p++;
			}
			else {
				playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(false);
				playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Keeps the clear camera on for exactly one frame.
	/// </summary>
	public virtual IEnumerator ClearScreen() {
		// ClearGUI
		mainCameraScript.clearCamera.gameObject.SetActive(true);
		yield return null;
		mainCameraScript.clearCamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits until the round has started and the title label is gone, then shows or hides CPU and
	/// NPC screens and animates the column count from one less to the new total.
	/// </summary>
	public virtual IEnumerator ShowCPUScreen(bool inBool) {
		if (isDebbuging) Debug.Log(GetType() + ": ShowCPUScreen");
		while (!isGameStart ||mainCameraScript.kingOfTheHillLabel.gameObject.activeSelf)
			yield return null;
		if (globalStageSelect >= 0) {
			float totalScreens = 0;
			// Reveal
			var i = 0;
			for (i=0; i<globalScreenCount; i++) {
				// Every slot up to globalScreenCount must hold a player, since its isNpc flag is
				// read.
				if (playerScripts[i].isNpc) {
					playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(inBool);
					playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(inBool);
					if (inBool) totalScreens += 1;
				}
				else {
					playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(true);
					playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(true);
					totalScreens += 1;
				}
			}
			// With no screen left, four columns are used so the layout never divides by zero.
			if (totalScreens == 0) totalScreens = 4;

			// Smooth resize
			float startScreenSize = totalScreens-1;
			float transitionTime = Time.time;
			float transitionDuration = 1;
			while(true) {	
				float t = (Time.time - transitionTime) / transitionDuration;
				var p = 0;
				for (i=0; i<globalScreenCount; i++) {
					// Humans always keep a column and NPCs only when inBool is true; a player with
					// neither flag is shown above but gets no column.
					if (playerScripts[i].isHuman || (inBool && playerScripts[i].isNpc)) {
						screenSize = Mathf.SmoothStep(startScreenSize, totalScreens, t);
						var camXPos = 1/screenSize*p;
						var camWidth = 1/screenSize;
						if (!float.IsNaN(camXPos) && !float.IsNaN(camWidth)) {
							playerCameraScripts[i].playerCameraComponent.rect = new Rect(camXPos, 0, camWidth, 1);
							playerCameraScripts[i].playerOverlapCameraComponent.rect = playerCameraScripts[i].playerCameraComponent.rect;
							foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();
						}
						p += 1;
					}
				}
				yield return null;
				if (screenSize == totalScreens) break;
			}// end while loop

			// Align GUI
			for (i=0; i<globalScreenCount; i++) {
				if (playerScripts[i].isHuman || (inBool && playerScripts[i].isNpc)) {
					foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();			
				}
			}
		}
	}

	/// <summary>
	/// Uses the type strings instead of player objects, so it works in Load before any player
	/// exists.
	/// </summary>
	public virtual void ResizeCPUScreen(bool inBool) {
		if (globalStageSelect >= 0) {
			int p = 0;
			float cameraTotal = 0;
			for (int i=0; i<globalScreenCount; i++) {
				if (globalCharTypes[i]=="Human" || (inBool && globalCharTypes[i]=="CPU"))
					cameraTotal += 1;
			}
			// If no Human or CPU screen would show, all of them are shown in four columns; an
			// all-CPU lineup with the preference off gets four quarter-width CPU screens.
			if (cameraTotal == 0) {
				cameraTotal = 4;
				inBool = true;
			}

			// Align player cam
			for (int i=0; i<globalScreenCount; i++) {
				if (globalCharTypes[i]=="Human" || (inBool && globalCharTypes[i]=="CPU")) {
					playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(true);
					playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(true);
					playerCameraScripts[i].playerCameraComponent.rect = new Rect(1/cameraTotal*p, 0, 1/cameraTotal, 1);
					playerCameraScripts[i].playerOverlapCameraComponent.rect = playerCameraScripts[i].playerCameraComponent.rect;
					foreach (GUIPosition guiPosition in playerCameraScripts[i].guiBoarderPositions) guiPosition.Align();
					p++;
				}
				else {
					playerCameraScripts[i].playerCameraComponent.gameObject.SetActive(false);
					playerCameraScripts[i].playerOverlapCameraComponent.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The stored time gates the end-menu input in UserInput.
	/// </summary>
	public virtual void GameFinished() {
		if (isDebbuging) Debug.Log(GetType() + ": GameFinished");
		gameOverTime = Time.time;

		// end game nasty
		var gos = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		// Every GameObject in the scene gets OnGameOver(true), this manager included, and objects
		// without that method are skipped.
		foreach (GameObject go in gos) go.SendMessage("OnGameOver", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The given camera and every camera whose player is on team inTeamNum show 11; the rest show
	/// inTime. Called with null and -2, no camera matches, so all show 11.
	/// </summary>
	public virtual void CountDownUpdate(int inTime, PlayerCamera inPlayerCamera, int inTeamNum) {
		bool isCountDown = false;
		foreach (PlayerCamera playCamera in playerCameraScripts) {
			if (inPlayerCamera == playCamera || (inTeamNum >= 0 && playCamera.playerScript && playCamera.playerScript.teamNum == inTeamNum)) {
				playCamera.CountDownUpdate(11);
				isCountDown = true;
			}
			else
				playCamera.CountDownUpdate(inTime);
		}
	}

	#endregion

	#region StartGame

	/// <summary>
	/// Starts or restarts a round: resets all objects, spawns the players inactive, shows the
	/// title, then after startCameraDelay starts camera tracking and music, and after the rest of
	/// the countdown releases the players.
	/// </summary>
	public virtual IEnumerator OnGameStart() {
		if (isDebbuging) Debug.Log(GetType() + ": OnGameStart");
		// Clearing isGameStart stops pause input and makes ShowCPUScreen wait for the new round.
		isGameStart = false;
		isCameraTracking = false;

		// end game nasty
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[]) go.SendMessage("OnGameOver", false, SendMessageOptions.DontRequireReceiver);

		// Destroy instances
		if (globalGameType != gameType.Online) DestroyInstances();
		// Local games destroy the previous round's players just before this; online players are
		// network objects and are left alone.
		System.GC.Collect();

		// UI
		CountDownUpdate(11, null, -2);
		// Goal displays and killing sprees restart at zero for the new round.
		foreach (PlayerCamera playerCamera in playerCameraScripts) playerCamera.GoalUpdate(0);
		foreach (Player player in playerScripts) if(player) player.KillingSpree(0);
		mainCameraScript.newChallengerLabel.gameObject.SetActive(false);

		// Capture mode
		if (crownScript) crownScript.Reset();

		// Weapons
		if (weapons != null) foreach (Weapon weapon in weapons) weapon.RandomPosition();

		// Achievements
		StageAchievements.Load();
        CharAchievements.Load();
		// The stage completion flag for the current difficulty is cleared for this round.
		StageAchievements.isComplete[(int)PlayerDataX.difficultyLevel] = false;
		audioPlayer.StartFadeMusic();

		// True if player profile exists
		isHumanAvailable = false;
		// isHumanAvailable has to be set before GetBossStage, which only runs with a human
		// present.
		foreach (string charType in globalCharTypes) if (charType.Equals("Human")) isHumanAvailable = true;

		// Boss
		GetBossStage();

		// Alignment
		var i = 0;
		var platformIndex = 0;
		var ii = 0;
		var p = 0;
		// reverse maps a character slot to its start platform, using the finishing order
		// ShowGameStats saved last round.
		int[] reverse = new int[globalCharCount];
		var playerOrder = PlayerPrefsX.GetIntArray("CharacterOrder");

		// Initial position
		if (globalGameType == gameType.Local && playerOrder.Length > 0 && globalStageSelect >= 0 && globalCharCount == playerOrder.Length && !isBossStage) {
			// The j-th finisher gets platform j. Order [2, 0, 1] gives reverse[2] = 0, reverse[0]
			// = 1 and reverse[1] = 2, so slot 2 starts on platform 0, the highest after
			// ReorderPlatformsToHeight.
			for (int j=0; j<globalCharCount; j++) reverse[playerOrder[j]] = j;
		}
		else playerOrder = new int[0];

		// Barriers
		if (globalGameType == gameType.Local &&  globalStageSelect >= 0 && !isBossStage) {
			// Barriers go up only on local non-boss stages and are taken down in every other case.
			if (barriers != null) foreach (Barrier barrier in barriers) barrier.On();
		}
		else{
			if (barriers != null) foreach (Barrier barrier in barriers) StartCoroutine(barrier.Off());
		}

		// Instantiate all human players first
		for (i=0; i<globalCharCount; i++) {
			// Only known types spawn. ii counts spawned players and is their index in
			// playerScripts; p counts players that own a screen.
			if (globalCharTypes[i] == "Human" || globalCharTypes[i] == "SUB" || globalCharTypes[i] == "NPC" || globalCharTypes[i] == "CPU" || globalCharTypes[i] == "Boss") {
				// Check if character order exists from last game
				if (playerOrder.Length > 0) platformIndex = reverse[i];
				// Without a saved order, platformIndex starts at 0 and steps one platform per
				// spawned player.
				GameObject playerGo = null;
				switch (globalGameType) {
					case gameType.Local:
						playerGo = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Player", typeof(GameObject)), startPlatforms[platformIndex].position, startPlatforms[platformIndex].rotation);
						break;
					case gameType.Online:
						// Online, ii and p are both this client's PhotonX.viewID, which also picks
						// the start platform.
						ii = PhotonX.viewID;
						p = PhotonX.viewID;
						playerGo = PhotonNetwork.Instantiate("Prefabs/Player/Player", startPlatforms[ii].position, startPlatforms[ii].rotation, 0);
						break;
					case gameType.PracticeShoot:
						// In shooting practice the human starts on the goal and every other slot
						// gets a fresh default profile with a random stage-based look.
						if (globalCharTypes[i] == "Human")
							playerGo = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Player", typeof(GameObject)), goalPlatform.position, Quaternion.identity);
						else{
							playerGo = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Player", typeof(GameObject)), startPlatforms[platformIndex].position, startPlatforms[platformIndex].rotation);
							PlayerDataX.SaveData(i, PlayerDataX.Default("P"+(i+1), Random.Range(0, GameData.stageNames.Length).ToString(), ToolsX.ColorToString(ToolsX.RandomColor())));
						}
						foreach(Transform topPlatform in topPlatforms) topPlatform.gameObject.SetActive(false);
						break;
					case gameType.PracticeShield:
						playerGo = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Player", typeof(GameObject)), startPlatforms[platformIndex].position, startPlatforms[platformIndex].rotation);
						foreach(Transform topPlatform in topPlatforms) topPlatform.gameObject.SetActive(false);
						break;
				}

				// The player looks at the stage's vertical axis at its platform's height and is
				// then turned 180 degrees.
				playerGo.transform.LookAt(new Vector3(0, startPlatforms[platformIndex].position.y, 0));
				Vector3 eulers = playerGo.transform.localEulerAngles;
				eulers.y = playerGo.transform.localEulerAngles.y + 180;
				playerGo.transform.localEulerAngles = eulers;
				// Repeat wraps the index, so with four start platforms the step after 3 is 0.
				platformIndex = (int)Mathf.Repeat((platformIndex+1), (startPlatforms.Length));
				playerScripts[ii] = (Player)playerGo.GetComponent(typeof(Player));
				playerScripts[ii].isHuman = (globalCharTypes[i] == "Human");
				playerScripts[ii].isNpc = (globalCharTypes[i] == "NPC" || globalCharTypes[i] == "CPU" || globalCharTypes[i] == "Boss");
				playerScripts[ii].isBoss = (globalCharTypes[i] == "Boss");

				// Boss
				if (globalCharTypes[i] == "Boss") {
					// The boss is moved to the goal platform with a 180 degree yaw, whatever start
					// platform it was given.
					playerGo.transform.position = goalPlatform.transform.position;
					playerGo.transform.rotation = Quaternion.identity;
					Vector3 bossEulers = playerGo.transform.localEulerAngles;
					bossEulers.y = playerGo.transform.localEulerAngles.y + 180;
					playerGo.transform.localEulerAngles = bossEulers;
					bossPlayer = playerScripts[ii];
				}

				playerScripts[ii].LoadData(ii);
				// Only Human and CPU slots get a screen; NPC, SUB and Boss players have none.
				if (globalCharTypes[i] == "Human" || globalCharTypes[i] == "CPU") {
					playerScripts[ii].LoadScreen(p);
					if (playerScripts[ii].isHuman) playerScripts[ii].LoadController();
					// A CPU slot whose joystick is valid shows the join prompt so that pad can
					// take it over.
					if (playerScripts[ii].isNpc && GamepadX.IsJoystickValid(p) ) {
						playerScripts[ii].playerCameraScript.joinParent.SetActive(true);
						playerScripts[ii].playerCameraScript.joinIcon.SetActive(true);
					}
					p += 1;
				}
				// Players stay inactive until ShowPlayers brings them in after the countdown.
				playerScripts[ii].gameObject.SetActive(false);
				ii += 1;
			}
		}

		// Boss
		if (isBossStage && bossPlayer) {
            // The close-up camera offset is only set on the first boss intro of the scene.
            if (isFreshStart) {
                foreach (PlayerCamera cam in playerCameraScripts)
                    cam.playerCameraComponent.transform.localPosition = new Vector3(0, 3, -10);
                isFreshStart = false;
            }
			bossPlayer.gameObject.SetActive(true);
			bossPlayer.hasCtrl = false;
			// Waits until the boss mesh has its animation component before playing the jump.
			while (!bossPlayer.playerMeshScript.charAnimation) {
				yield return null;
			}
			bossPlayer.playerMeshScript.charAnimation.Play("Jump 01");
			yield return new WaitForSeconds (2);
			// The camera zoom runs alongside the rest of this coroutine.
			StartCoroutine(ZoomAllCameras(new Vector3(0, 0, -18)));
		}

		StartCoroutine(ShowTitle());

		// Delayed start
		yield return new WaitForSeconds(startCameraDelay);
		audioPlayer.StopFadeMusic();
        // Stage music and the game counter only apply to real stages.
        if (globalStageSelect >= 0) {
            AudioPlayer.PlayMusic(globalStageSelect, true, GameData.stagesVolume[globalStageSelect]);
            gameCount++;
        }
		isCameraTracking = true;
		foreach(Player player in playerScripts) if (player) player.LoadCameraTracking();

		// CountDown
		yield return new WaitForSeconds(startCountDown-startCameraDelay);
		// This is the start of the round; IsGamePlaying and GameTime measure from here, and online
		// clients replace it with the owner's value.
		startTime = CurrentTime();
		StartCoroutine(SyncStartTime(startTime));
		StartCoroutine(ShowPlayers() );
		isGameStart = true;

		// Release boss
		if (isBossStage && bossPlayer) {
			// The boss gets control one second after the other players.
			yield return new WaitForSeconds(1);
            bossPlayer.hasCtrl = true;
        }
	}

	/// <summary>
	/// Moves every player camera toward inTarget at 5 units per second for 3 seconds; from (0, 3,
	/// -10) to (0, 0, -18) is about 8.5 units, reached after about 1.7 seconds.
	/// </summary>
	public virtual IEnumerator ZoomAllCameras(Vector3 inTarget) {
		float zoomTime = Time.time;
		while (Time.time < zoomTime + 3) {
			foreach (PlayerCamera cam in playerCameraScripts)
				cam.playerCameraComponent.transform.localPosition = Vector3.MoveTowards(cam.playerCameraComponent.transform.localPosition, inTarget, Time.deltaTime * 5);

			yield return null;
		}
	}

	/// <summary>
	/// The owner of this view writes the start time into the room properties; every other client
	/// polls each frame until the key appears and takes that value.
	/// </summary>
	public virtual IEnumerator SyncStartTime(double inTime) {
		if (globalGameType == gameType.Online) {
			if (photonView.isMine) {
				ExitGames.Client.Photon.Hashtable hTable = new ExitGames.Client.Photon.Hashtable();
				// The invariant culture keeps the same decimal separator on every client, so Parse
				// below reads it back exactly.
				hTable.Add (PhotonX.StartTime, inTime.ToString (System.Globalization.CultureInfo.InvariantCulture));
				PhotonNetwork.room.SetCustomProperties (hTable, null, true);
			}
			else {
				while (!PhotonNetwork.room.customProperties.ContainsKey (PhotonX.StartTime)) 
					yield return null;
				startTime = double.Parse(PhotonNetwork.room.customProperties [PhotonX.StartTime].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// Online games use PhotonNetwork.time so every client measures the round on one shared clock.
	/// </summary>
	public virtual double CurrentTime() {
		double time = Time.time;
		if (globalGameType == gameType.Online) 
			time = PhotonNetwork.time;
		return time;
	}

	public virtual float GameTime() {
		return (float)(CurrentTime() - startTime);
	}

	/// <summary>
	/// False until startTime is set and more than 3 seconds have passed; with startTime 100 and
	/// current time 102.5 it is still false.
	/// </summary>
	public virtual bool IsGamePlaying() {  
		var isPlaying = startTime != 0;
		if (isPlaying)
			isPlaying = GameTime() > 3;
		return isPlaying;
	}

	/// <summary>
	/// The master client closes the room once a running round is over 180 seconds old, so no new
	/// player can join.
	/// </summary>
	public virtual void UpdateCloseOnlineGame() {
		// Close room if game timer
		if (globalGameType == gameType.Online)
			if (PhotonNetwork.isMasterClient)
				if (IsGamePlaying ())
					if (GameTime () > 180)
						if (PhotonNetwork.room.open) 
							CloseOnlineGame ();
	}

	public virtual void CloseOnlineGame() {
		PhotonNetwork.room.open = false;
	}

	/// <summary>
	/// Chooses the title text for the game type and mode, then slides the label from x = -5 toward
	/// 0 for one second, holds it 2 seconds and slides it toward x = 6 before hiding it.
	/// </summary>
	public virtual IEnumerator ShowTitle() {
		if (isDebbuging) Debug.Log(GetType() + ": ShowTitle");
		switch (globalGameType) {
			#pragma warning disable
			case gameType.PracticeShoot:
				mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text Shoot Practice");
				break;
			case gameType.PracticeShield:
				mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text Shield Practice");
				break;
			#pragma warning restore
			default:
			// A boss stage replaces every mode title.
			if (isBossStage) {
				mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text Boss Stage");
				break;
			}
			switch (globalGameMode) {
				case gameMode.Treasure:
					mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text Treasure Hunt");
					break;
				case gameMode.King:
					// The challenge text shows on local games when the last stage's character task
					// or the next stage's task is still open, stage 0 excepted; <N> becomes how
					// many are left.
					if (globalGameType == gameType.Local && ((globalStageSelect == GameData.stagesLength-1 && !CharAchievements.completedTasks[GameData.stagesLength-1]) || (globalStageSelect != GameData.stagesLength-1 && !StageAchievements.completedTasks [(int)PlayerDataX.difficultyLevel, globalStageSelect+1] && globalStageSelect != 0)))
						mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text Stage Challenge "+(globalStageSelect+1)).Replace("<N>", (StageAchievements.totals [(int)PlayerDataX.difficultyLevel, globalStageSelect+1]-StageAchievements.counters [(int)PlayerDataX.difficultyLevel, globalStageSelect+1]).ToString ()).ToUpper();
					else
						mainCameraScript.kingOfTheHillLabel.text = LanguageX.GetText("Text King of the hill").Replace ("<TL>", globalTimeLimit.ToString ());
					break;
				default:
					mainCameraScript.kingOfTheHillLabel.text = string.Empty;
					break;
			}
			break;
		}
		mainCameraScript.kingOfTheHillLabelDark.text = mainCameraScript.kingOfTheHillLabel.text;

		// ShowCPUScreen waits until this label is inactive again.
		mainCameraScript.kingOfTheHillLabel.gameObject.SetActive (true);
		Vector3 labelPosition = mainCameraScript.kingOfTheHillLabel.transform.localPosition;
		labelPosition.x = -5;
		mainCameraScript.kingOfTheHillLabel.transform.localPosition = labelPosition;
		yield return null;
		var showTime = Time.time; 
		while (Time.time < showTime + 1) {
			var posX = Mathf.Lerp (mainCameraScript.kingOfTheHillLabel.transform.localPosition.x, 0, Time.deltaTime * 10);
			labelPosition = mainCameraScript.kingOfTheHillLabel.transform.localPosition;
			labelPosition.x = posX;
			mainCameraScript.kingOfTheHillLabel.transform.localPosition = labelPosition;
			yield return null;
		}
		yield return new WaitForSeconds (2);
		showTime = Time.time; 
		while (Time.time < showTime + 1) {
			var posX = Mathf.Lerp (mainCameraScript.kingOfTheHillLabel.transform.localPosition.x, 6, Time.deltaTime * 10);
			labelPosition = mainCameraScript.kingOfTheHillLabel.transform.localPosition;
			labelPosition.x = posX;
			mainCameraScript.kingOfTheHillLabel.transform.localPosition = labelPosition;
			yield return null;
		}
		mainCameraScript.kingOfTheHillLabel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Activates spawned players one at a time, 0.15 seconds apart, so four players finish
	/// appearing 0.45 seconds after the first.
	/// </summary>
	public virtual IEnumerator ShowPlayers() {
		if (isDebbuging) Debug.Log(GetType() + ": ShowPlayers");
		foreach (Player player in playerScripts) {
			if (player){
				player.gameObject.SetActive(true);
				if (player.playerCtrlScript) player.playerCtrlScript.isCtrlEnabled = true;
				player.playerSkill.Reset();
				if (globalGameType == gameType.PracticeShoot && player.isHuman)
					player.transform.rotation = Quaternion.identity;
				yield return new WaitForSeconds(.15f);
			}
		}
	}

	#endregion

	/// <summary>
	/// Called with false at every round start and with true at the end; only true shows results,
	/// and the firework loop runs while isGameOver stays true.
	/// </summary>
	public virtual IEnumerator OnGameOver(bool inBool) {
		if (isDebbuging) Debug.Log(GetType() + ": OnGameOver");
		isGameOver = inBool;
		var finishTime = Time.time;
		if (isGameOver) {
			StartCoroutine(AudioPlayer.FadeMusic(10));
			mainCameraScript.menuStats.SetActive(true);

			// Exit
			foreach (PlayerCamera playerCamera in playerCameraScripts) playerCamera.CountDownUpdate(0);

			// Practice games show best scores, every other game the full ranking.
			if (globalGameType == gameType.PracticeShoot || globalGameType == gameType.PracticeShield) ShowPracticeResults();
			else StartCoroutine(ShowGameStats());

			// Online handle server data
			if (globalGameType == gameType.Online) {
				// The view owner drops its buffered RPCs and the room is closed to new players.
				if (photonView.isMine)
					PhotonNetwork.RemoveRPCs (photonView);
				CloseOnlineGame();
			}
		}
		while (isGameOver) {
			yield return new WaitForSeconds(3);
			Instantiate(Resources.Load("Prefabs/Effects/FX_Fireworks", typeof(GameObject)), new Vector3(0, 6, 0), transform.rotation);
			// Each 3-second pass spawns fireworks at (0, 6, 0).
			if (playerScripts[0].razerX) playerScripts[0].razerX.ExplodeControls(1);
			// Online or without humans, the game calls Next by itself once 10 seconds have passed
			// since the end.
			if (globalGameType == gameType.Online || !isHumanAvailable)
				if (Time.time > finishTime + 10) Next();
		}
	}

	#region EndGame

	/// <summary>
	/// Destroys each player with its controller object and skill elements, and clears its slot so
	/// later null checks skip it.
	/// </summary>
	public virtual void DestroyInstances() {
		if (isDebbuging) Debug.Log(GetType() + ": DestroyInstances");
		if (playerScripts != null) {
			for (int i = 0; i < playerScripts.Length; i++) {
				Player player = playerScripts[i];
				if (player) {
					if (player.playerCtrlScript) UnityEngine.Object.Destroy(player.playerCtrlScript.gameObject);
					foreach (SkillElement skillElementScript in player.playerSkill.skillElementScripts) UnityEngine.Object.Destroy(skillElementScript.gameObject);
					// The arrow search covers the whole scene and repeats for every player.
					GameObject[] arrows = GameObject.FindGameObjectsWithTag("PlayerArrow");
					if (arrows.Length > 0)
						foreach(GameObject arrow in arrows) Destroy(arrow);
					UnityEngine.Object.Destroy(player.gameObject);
					playerScripts[i] = null;
				}
			}
		}
	}

	/// <summary>
	/// Hides stars and win labels, plays the hide animation, waits for ShowGameStats to finish,
	/// closes the achievement list and turns the stats menu off after the animation.
	/// </summary>
	public virtual IEnumerator ClearGameStats() {
		if (isDebbuging) Debug.Log(GetType() + ": ClearGameStats");
		foreach (PlayerCamera playerCamera in playerCameraScripts) {
			StartCoroutine(playerCamera.star.Hide ());
			playerCamera.labelTotalWins.transform.parent.gameObject.SetActive(false);
		}
		statsAnimation.Play("HideMidMenu");
		while (!isStatsFinished) yield return null;
		StartCoroutine (mainCameraScript.achievementsList.Close());
		// The wait uses the clip length so the menu is only disabled after it has fully slid out.
		yield return new WaitForSeconds(statsAnimation["HideMidMenu"].length);
		mainCameraScript.menuStats.SetActive(false);
	}

	// Timed or KOTH end game
	public virtual IEnumerator ShowGameStats() {
		if (isDebbuging) Debug.Log(GetType() + ": ShowGameStats");
		// Cleared here and set again at the end, so ClearGameStats cannot hide a half-built
		// screen.
		isStatsFinished = false;
		// In Team mode this becomes the team of a player standing on the goal.
		var teamNum = 0;

		// Sort players lower numbers shown first
		var i = 0;
		var playerValue = new int[globalCharCount];
		for (i=0; i<globalCharCount; i++) {
			if (playerScripts[i]) {
				if (globalGameMode == gameMode.Team && playerScripts[i].isOnGoal) teamNum = playerScripts[i].teamNum;

				// Score is goalTargetNum times 100 plus kills plus goals; 2.5, 3 kills and 4 goals
				// give 257.
				playerValue[i] = (int)(playerScripts[i].goalTargetNum*100);
				playerValue[i] = playerValue[i] + playerScripts[i].kills;
				playerValue[i] = playerValue[i] + playerScripts[i].goalCount;
			}
		}
		var playerCount = GetPlayerCount();
		// sortedResults holds player indexes, and its position i is the place shown in each row.
		var sortedResults = ToolsX.SortArray (playerValue);

        // Win totals per slot; labels show them and wins are added below.
        int[] playerWins = TalleyX.GetWinsTalley();
		isHumanWin = false;
		mainCameraScript.scoresGuiLabel.text = string.Empty;
		mainCameraScript.titleGuiLabel.text = LanguageX.GetText ("Text Place")+"\t"+LanguageX.GetText ("Text Name")+"\t"+LanguageX.GetText ("Text Kills")+"\t"+LanguageX.GetText ("Text Top")+"\t"+LanguageX.GetText ("Text Time");
		for (i=0; i<globalCharCount; i++) {
			if (playerScripts[sortedResults[i]]) {
				// Shown time is total goal time plus the current run, cut to whole seconds.
				var goatTime = (int)(playerScripts[sortedResults[i]].goalTimeTotal+playerScripts[sortedResults[i]].goalRuntime);
				mainCameraScript.scoresGuiLabel.text += LanguageX.GetText ("Text Place "+i)+"\t"+playerScripts[sortedResults[i]].charName+"\t"+playerScripts[sortedResults[i]].kills+"\t"+playerScripts[sortedResults[i]].goalCount+"\t"+goatTime+"\n";
                // Show winning player
                if (playerScripts[sortedResults[i]].playerCameraScript) {
					// The star gets the place number, and the orbit limit on that camera is set to
					// 1.5.
					playerScripts[sortedResults[i]].playerCameraScript.star.Show(i);
					playerScripts[sortedResults[i]].playerCameraScript.cameraOrbit.upperLimit = 1.5f;
                    playerScripts[sortedResults[i]].playerCameraScript.labelTotalWins.transform.parent.gameObject.SetActive(playerWins[sortedResults[i]] > 0);
                    playerScripts[sortedResults[i]].playerCameraScript.labelTotalWins.text = playerWins[sortedResults[i]].ToString();
                }
                // Show runner up team member
                if (globalGameMode == gameMode.Team && 
				    !playerScripts[sortedResults[i]].isOnGoal && playerScripts[sortedResults[i]].teamNum == teamNum && playerScripts[sortedResults[i]].playerCameraScript)
					playerScripts[sortedResults[i]].playerCameraScript.star.Show(sortedResults[i]);
				
				// Competition
				if (PhotonX.isCompetition && playerScripts[sortedResults[i]].isHuman && !playerScripts[sortedResults[i]].isOverride) {
					// Poor performers and occasional class rank
					if (i == playerCount - 1) SteamX.AddStats ("CompWeek3", 1);
					// First place
					else {
						// Non-last human finishers add to the stat named by their place, and first
						// place uploads the returned value when it is non-negative.
						var statsResult = SteamX.AddStats ("CompWeek"+i, 1);
						// Show leaderboard for firsts
						if (i == 0 && statsResult >= 0) SteamX.UploadLeaderBoardScore ((int)statsResult);
					}
				}

                // Standing on the goal counts as the win for the tally and achievements.
                if (playerScripts[sortedResults[i]].isOnGoal) {
                    playerWins = TalleyX.AddToWinsTalley(sortedResults[i]);
                    // Show winning player
                    if (playerScripts[sortedResults[i]].playerCameraScript) {
                        playerScripts[sortedResults[i]].playerCameraScript.labelTotalWins.transform.parent.gameObject.SetActive(true);
                        playerScripts[sortedResults[i]].playerCameraScript.labelTotalWins.text = playerWins[sortedResults[i]].ToString();
                    }
                    if (playerScripts[sortedResults[i]].isHuman && !playerScripts[sortedResults[i]].isOverride) {
                        // Winning with at most one goal sets progress for achievement 13.
                        if (playerScripts[sortedResults[i]].goalCount <= 1) CharAchievements.SetProgress(13, playerScripts[sortedResults[i]]);
                        isHumanWin = true;
                        lossTally = 0;
                        // Achievements
                        if (isBossStage && globalGameType == gameType.Local) {
							// Beating the boss on the last stage sets level progress 24, 25 or 26
							// for beginner, advanced and god difficulty.
							if (globalStageSelect == GameData.stagesLength-1) {
								if (PlayerDataX.difficultyLevel == difficultyIndex.Beginner) // Knight challenge
									CharAchievements.SetLevelProgress(24, playerScripts[sortedResults[i]]);
								else if (PlayerDataX.difficultyLevel == difficultyIndex.Advanced) 
									CharAchievements.SetLevelProgress(25, playerScripts[sortedResults[i]]);
								else if (PlayerDataX.difficultyLevel == difficultyIndex.God) 
									CharAchievements.SetLevelProgress(26, playerScripts[sortedResults[i]]);
							}
							// The first boss win on the last stage completes its character task;
							// other boss wins raise the next stage's counter, or this one on the
							// last stage.
							if (globalStageSelect == GameData.stagesLength-1 && !CharAchievements.completedTasks[GameData.stagesLength-1]) {
                            	isNewChar = !CharAchievements.completedTasks[globalStageSelect];
                            	CharAchievements.SaveCompletedTask(globalStageSelect);
							}
							else if (globalStageSelect != GameData.stagesLength-1)
								StageAchievements.AddCounter(globalStageSelect+1, playerScripts[sortedResults[i]]);
							else 
								StageAchievements.AddCounter(globalStageSelect, playerScripts[sortedResults[i]]);
						}
					}
				}
			}
		}
		// Saved so the next OnGameStart can place players by this finishing order.
		PlayerPrefsX.SetIntArray("CharacterOrder", sortedResults);

		// Show menu
		statsAnimation.Play("ShowMidMenu");

		#pragma warning disable
		// Stage unlock
		if (isHumanAvailable && globalGameType == gameType.Local) {
            // A local loss with humans raises lossTally and resets this stage's character counter.
            if (!isHumanWin) {
                lossTally++;
                CharAchievements.ResetCounter(globalStageSelect);
            }

			// Achievements
			SteamX.AddStats("TotalGames", gameCount);
			// Stage achievements are saved each local round with a human.
			StageAchievements.Save();

			yield return new WaitForSeconds(.5f);
			int nextStage = (globalStageSelect + 1);
			nextStage %= GameData.stagesLength;
			// The Next button is enabled, reset to full scale and made to flash.
			mainCameraScript.guiButtons[1].OnButtonEnabled(true);
			mainCameraScript.guiButtons[1].transform.localScale = new Vector3(1, 1, 1);
			Animation anim = (Animation)mainCameraScript.guiButtons[1].gameObject.GetComponent(typeof(Animation));
			anim.Play("ButtonAlert");
            // After a new character is earned, only Next stays active.
            if (isNewChar) {
                mainCameraScript.guiButtons[2].OnButtonEnabled(false);
                mainCameraScript.guiButtons[0].OnButtonEnabled(false);
            }
		}
		#pragma warning restore
		// Releases any ClearGameStats waiting on this screen.
		isStatsFinished = true;
	}

	/// <summary>
	/// Keeps the best practice score in PlayerPrefs, using player 0's goal count. Stored 7 with a
	/// current 9 saves 9, so both lines show 9.
	/// </summary>
	public virtual void ShowPracticeResults() {
		var currentScore = 0;
		switch (globalGameType) {
			#pragma warning disable
			case gameType.PracticeShoot:
                if (!PlayerPrefs.HasKey("PracticeShootResults") || PlayerPrefs.GetInt("PracticeShootResults") < playerScripts[0].goalCount)
                    PlayerPrefs.SetInt("PracticeShootResults", playerScripts[0].goalCount);
				currentScore = PlayerPrefs.GetInt ("PracticeShootResults");
				break;
			case gameType.PracticeShield:
				if (!PlayerPrefs.HasKey("PracticeShieldResults") || PlayerPrefs.GetInt("PracticeShieldResults") < playerScripts[0].goalCount)
					PlayerPrefs.SetInt("PracticeShieldResults", playerScripts[0].goalCount);
				currentScore = PlayerPrefs.GetInt ("PracticeShieldResults");
				break;
			#pragma warning restore
		}
		mainCameraScript.titleGuiLabel.text = LanguageX.GetText ("Text Best Results");
		mainCameraScript.scoresGuiLabel.text = LanguageX.GetText ("Text Current Score")+"\t"+playerScripts[0].goalCount;
		mainCameraScript.scoresGuiLabel.text += "\n"+LanguageX.GetText ("Text Best Score")+"\t"+currentScore;
		statsAnimation.Play("ShowMidMenu");
		isStatsFinished = true;
	}

	#endregion

	#region Events

	/// <summary>
	/// Loads the new dictionary and relabels the main camera and every player camera.
	/// </summary>
	public virtual void UpdateLanguage(dict inDict) {
		if (isDebbuging) Debug.Log(GetType() + ": UpdateLanguage "+inDict);
		LanguageX.UpdateLanguage(inDict);
		LanguageX.UpdateAllChildLabels(mainCameraScript.gameObject);
		foreach (PlayerCamera playerCamera in playerCameraScripts) LanguageX.UpdateAllChildLabels(playerCamera.gameObject);
	}

	/// <summary>
	/// Buttons tagged "GUIButton" are handled by name; the click sound plays for every button.
	/// </summary>
	public virtual void ButtonInput(GUIButton inButton) {
		if (isDebbuging) Debug.Log(GetType() + ": ButtonInput inButton"+inButton.gameObject.name);
		switch(inButton.gameObject.tag) {
			case "GUIButton":
			switch (inButton.gameObject.name) {
				case "Btn Menu":
				// Navigation buttons are switched off before acting, while Sound, Music and
				// Tutorial pass their toggle state on.
				inButton.on = false;
				StartCoroutine(Menu());
				break;
				case "Btn Next":
				inButton.on = false;
				Next();
				break;
				case "Btn Replay":
				inButton.on = false;
				Replay();
				break;
				case "Btn Exit":
				inButton.on = false;
				Exit();
				break;
				case "Btn Restart":
				inButton.on = false;
				Restart();
				break;
				case "Btn Resume":
				inButton.on = false;
				StartCoroutine(Resume());
				break;
				case "Btn Sound":
				AudioPlayer.UpdateSoundSettings(inButton.on);
				break;
				case "Btn Music":
				AudioPlayer.UpdateMusicSettings(inButton.on);
				// The stage track restarts so the new music setting takes effect at once.
				AudioPlayer.PlayMusic(globalStageSelect, true, GameData.stagesVolume[globalStageSelect]);
				break;
				case "Btn Tutorial":
				UpdateTutorial(inButton.on);
				break;
			}
			break;
		}
		AudioPlayer.PlaySound((int)soundIndex.Button);
	}

	/// <summary>
	/// Shows or hides the tutorial panel for humans without override and stores the choice.
	/// </summary>
	public virtual void UpdateTutorial(bool inBool) {
		foreach (Player player in playerScripts) {
			if (player && player.isHuman && !player.isOverride) player.playerCameraScript.tutorials[0].transform.parent.gameObject.SetActive(inBool);
		}
		PlayerPrefsX.SetBool ("TutorialOn", inBool);
	}

	/// <summary>
	/// The boss is removed and the stats are hidden completely before the scene is left.
	/// </summary>
	public virtual IEnumerator Menu() {
		if (isDebbuging) Debug.Log(GetType() + ": Menu");
		RemoveBoss();
		yield return StartCoroutine (ClearGameStats());
		StartCoroutine(ExitGame ());
	}

	/// <summary>
	/// Frees unused assets first; local and practice games set the "Menu" preference so the main
	/// scene opens the right page.
	/// </summary>
	public virtual IEnumerator ExitGame() {
		if (isDebbuging) Debug.Log(GetType() + ": ExitGame");
		System.GC.Collect();
		yield return Resources.UnloadUnusedAssets();
		switch (globalGameType) {
			case gameType.Online:
				// Online exits only leave the room; OnLeftRoom loads the main scene once isExiting
				// is seen.
				isExiting = true;
				StartCoroutine (PhotonX.Leave ());
				break;
			case gameType.Local:
				PlayerPrefs.SetInt("Menu", (int)menuIndex.Local);
				SceneManager.LoadScene("Main");
				break;
			case gameType.PracticeShoot:
			case gameType.PracticeShield:
				PlayerPrefs.SetInt("Menu", (int)menuIndex.Practice);
				SceneManager.LoadScene("Main");
				break;
		}
	}

	// Photon callback event when a local player exits from PhotonNetwork.LeaveRoom();
	public virtual void OnLeftRoom(){
		// Only an exit started by ExitGame loads the menu; other room departures are ignored.
		if (isDebbuging) Debug.Log(GetType() + ": OnLeftRoom");
		if (isExiting) {
			if (PhotonX.isCompetition) PlayerPrefs.SetInt("Menu", (int)menuIndex.Comp);
			else PlayerPrefs.SetInt("Menu", (int)menuIndex.Online);
			SceneManager.LoadScene("Main");
		}
	}

	/// <summary>
	/// Steps forward through the stages, wrapping, until a completed stage or stage 0; with 10
	/// stages on stage 8 and stage 9 open it returns 0.
	/// </summary>
	public virtual int GetNextStage() {
		if (isDebbuging) Debug.Log(GetType() + ": GetNextStage");
		var unlockLevel = globalStageSelect;
		while (true) {
			unlockLevel++;
			unlockLevel %= GameData.stagesLength;
			if (StageAchievements.completedTasks [(int)PlayerDataX.difficultyLevel , unlockLevel] || unlockLevel == 0) break;
		}
		return unlockLevel;
	}

	/// <summary>
	/// Only opens an external web page through Application.OpenURL and changes no game state.
	/// </summary>
	public virtual void Next() {
        if (isDebbuging) Debug.Log(GetType() + ": Next");
        Application.OpenURL("http://store.steampowered.com/app/425450");
    }

    /// <summary>
    /// Run on each client: destroys all network objects, stores the chosen stage and loads the
    /// "Tutorial" scene through the network loader.
    /// </summary>
    [PunRPC]
	public virtual void SyncNextStage(int inStage) {
		if (isDebbuging) Debug.Log(GetType() + ": SyncNextStage");
		PhotonNetwork.DestroyAll();
		PlayerPrefs.SetInt("StageSelect", inStage);
		PhotonNetwork.LoadLevel("Tutorial");
	}

	/// <summary>
	/// The unlocked stage from the achievement list, when above 0, overrides inStage; after the
	/// tutorials a third of the time loads the mini game instead.
	/// </summary>
	public virtual IEnumerator NextStage (int inStage) {
		if (isDebbuging) Debug.Log(GetType() + ": NextStage " + inStage);
        RemoveBoss();
		yield return StartCoroutine (ClearGameStats());
		if (mainCameraScript.achievementsList.unlockedStage > 0) inStage = mainCameraScript.achievementsList.unlockedStage;
		PlayerPrefs.SetInt("StageSelect", inStage);
		if (Random.value < .33f && PlayerPrefs.HasKey("TutorialsComplete")) SceneManager.LoadScene("MiniGame");
		else {
			TutorialManager.playTutorial = -1;
			SceneManager.LoadScene("Tutorial");
		}
	}

	/// <summary>
	/// Online the master client performs the replay for everyone; locally the round restarts in
	/// this scene.
	/// </summary>
	public virtual void Replay() {
		if (isDebbuging) Debug.Log(GetType() + ": Replay");
        #pragma warning disable
        if (globalGameType == gameType.Online) photonView.RPC("SyncReplayStage", PhotonTargets.MasterClient);
		else ReplayStage();
		#pragma warning restore
	}

	/// <summary>
	/// Destroys all network objects, keeps the current stage and reloads through the "Replay"
	/// scene.
	/// </summary>
	[PunRPC]
	public virtual void SyncReplayStage() {
		if (isDebbuging) Debug.Log(GetType() + ": SyncNextStage");
		PhotonNetwork.DestroyAll();
		PlayerPrefs.SetInt("StageSelect", globalStageSelect);
		PhotonNetwork.LoadLevel("Replay");
	}

	/// <summary>
	/// Only acts after game over; clearing isGameOver first ends the firework loop in OnGameOver.
	/// </summary>
	public virtual void ReplayStage() {
		if (isDebbuging) Debug.Log(GetType() + ": ReplayStage");
		if (isGameOver) {
			isGameOver = false;
            RemoveBoss();
			StartCoroutine(ClearGameStats());
			StartCoroutine(OnGameStart());
		}
	}

	public virtual void Exit() {
		if (isDebbuging) Debug.Log(GetType() + ": Exit");
		StartCoroutine(HidePauseMenu());
		StartCoroutine(ExitGame());
	}

	/// <summary>
	/// Online games cannot restart this way; RemoveBoss runs before OnGameStart so the boss choice
	/// is made anew.
	/// </summary>
	public virtual void Restart() {
		if (isDebbuging) Debug.Log(GetType() + ": Restart");
		if (globalGameType != gameType.Online) {
			if (mainCameraScript.menuStats.activeSelf) StartCoroutine(ClearGameStats());
			RemoveBoss();
			System.GC.Collect();

			StartCoroutine(HidePauseMenu());
			StartCoroutine(OnGameStart());
		}
	}

	/// <summary>
	/// Waits for the menu to finish hiding before clearing isPaused.
	/// </summary>
	public virtual IEnumerator Resume() {
		if (isDebbuging) Debug.Log(GetType() + ": Resume");
		System.GC.Collect();
		yield return StartCoroutine(HidePauseMenu());
		isPaused = false;
	}

	/// <summary>
	/// Shows the menu, selects Resume and disables every player's control before the side menu
	/// slides in.
	/// </summary>
	public virtual IEnumerator Pause() {
		if (isDebbuging) Debug.Log(GetType() + ": Pause");
		mainCameraScript.eventSystem.gameObject.SetActive(true);
		mainCameraScript.menuSettings.SetActive(true);
		mainCameraScript.eventSystem.SetSelectedGameObject(mainCameraScript.resumeButton.gameObject);
		foreach (Player player in playerScripts) {
			if (player && player.playerCtrlScript) player.playerCtrlScript.isCtrlEnabled = false;
		}
		settingsAnimation.Play("ShowSideMenu L");
		yield return new WaitForSeconds(settingsAnimation["ShowSideMenu L"].length);
		// online cant freeze time for others
		if (globalGameType != gameType.Online) Time.timeScale = 0;
		// Freezing time only after the scaled wait matters, since WaitForSeconds would never end
		// with timeScale 0.
		isPaused = true;
	}

	public virtual IEnumerator HidePauseMenu() {
		if (isDebbuging) Debug.Log(GetType() + ": HidePauseMenu");

		mainCameraScript.eventSystem.gameObject.SetActive(false);
		// Time runs again before the wait, or WaitForSeconds could not finish while paused.
		Time.timeScale = 1;
		settingsAnimation.Play("HideSideMenu L");
		yield return new WaitForSeconds(settingsAnimation["HideSideMenu L"].length);
		foreach (Player player in playerScripts) {
			if (player && player.playerCtrlScript) player.playerCtrlScript.isCtrlEnabled = true;
		}
		mainCameraScript.menuSettings.SetActive(false);
		isPaused = false;
	}
		
	#endregion

	#region Boss challenge

	/// <summary>
	/// Local real stages with a human only. God difficulty always gets a boss; other levels get one
	/// on stage 8 before its progress is unlocked, on stages 2, 4, 6 and 7 while the next stage is
	/// open, or by chance.
	/// </summary>
	public virtual void GetBossStage() {
		if (isDebbuging) Debug.Log(GetType() + ": GetBossStage");
		if (globalGameType == gameType.Local && globalStageSelect >= 0 && isHumanAvailable) {

			// Is it boss time
			var isBossUnlocked = false;
			if (PlayerDataX.difficultyLevel == difficultyIndex.Beginner) isBossUnlocked = CharAchievements.CheckProgress(24);
			else if (PlayerDataX.difficultyLevel == difficultyIndex.Advanced) isBossUnlocked = CharAchievements.CheckProgress(25);
			
			// The loss counter is raised only if no earlier case applied; from its fifth count on,
			// each round has a 20% chance, after which it resets.
			if (PlayerDataX.difficultyLevel == difficultyIndex.God) CreateBoss();
			else if ((globalStageSelect == 8 && !isBossUnlocked) || 
			    ((globalStageSelect == 2 || globalStageSelect == 4 || globalStageSelect == 6 || globalStageSelect == 7) && !StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, globalStageSelect+1])) CreateBoss();
			// General: 20% chance once player loses 5 times on a level
			else if (CharAchievements.AddCounter(globalStageSelect) >= 5 && Random.value < 0.2f){
				CharAchievements.ResetCounter(globalStageSelect);
				CreateBoss();
			}
		}
	}

	public virtual void CreateBoss() {
		if (isDebbuging) Debug.Log(GetType() + ": CreateBoss");
		// playerScripts is reallocated here; OnGameStart has already destroyed the previous
		// players, so no live player is lost.
		isBossStage = true;
		// The post-increment gives the boss the old count as its slot, the new last one.
		var i = globalCharCount++;
		playerScripts = new Player[globalCharCount];
		PlayerDataX.SaveData(i, PlayerDataX.Default (LanguageX.GetText ("Text King"), globalStageSelect.ToString(), ToolsX.ColorToString (ToolsX.RandomColor ())));
		// The boss profile gets accessory 10, class 1 and a clan equal to the stage index.
		PlayerDataX.UpdateData(i, charIndex.Accessory, "10");// Crown accessory
		PlayerDataX.UpdateData(i, charIndex.Class, "1");// Birth KING class
		PlayerDataX.UpdateData(i, charIndex.Clan, globalStageSelect.ToString());
		globalCharTypes = ToolsX.AddToStringArray(globalCharTypes, "Boss");
	}

	/// <summary>
	/// Restores the type list and character count from GameData; playerScripts keeps its boss-sized
	/// length until the next CreateBoss.
	/// </summary>
	public virtual void RemoveBoss() {
		if (isDebbuging) Debug.Log(GetType() + ": RemoveBoss");
		if (isBossStage) {
			isBossStage = false;
			globalCharTypes = GameData.charTypes;
			globalCharCount = GameData.charCount;
		}
	}

	/// <summary>
	/// Slides the boss label from x = -5 toward 0 for one second and leaves it on screen.
	/// </summary>
	public virtual IEnumerator ShowEndTitle(string inText) {
		if (isDebbuging) Debug.Log(GetType() + ": ShowEndTitle "+inText);

		mainCameraScript.bossWinLabel.text = inText;
		mainCameraScript.bossWinLabelDark.text = inText;
		mainCameraScript.bossWinLabel.gameObject.SetActive (true);
		Vector3 labelPosition = mainCameraScript.bossWinLabel.transform.localPosition;
		labelPosition.x = -5;
		mainCameraScript.bossWinLabel.transform.localPosition = labelPosition;
		yield return null;
		var showTime = Time.time; 
		while (Time.time < showTime + 1) {
			var posX = Mathf.Lerp (mainCameraScript.bossWinLabel.transform.localPosition.x, 0, Time.deltaTime * 10);
			labelPosition = mainCameraScript.bossWinLabel.transform.localPosition;
			labelPosition.x = posX;
			mainCameraScript.bossWinLabel.transform.localPosition = labelPosition;
			yield return null;
		}
	}

	#endregion
}
