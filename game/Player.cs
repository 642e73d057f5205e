/*
 * Runs one goat on the platform arena, whether a person steers it, the built-in AI drives it, or
 * it is a boss, and holds all of its movement, combat, recovery and scoring state. Each frame
 * Update takes either the alive path (launch, human or AI control, facing) or the dead path
 * (dropping items, falling, recovery bounces). It then runs the shared checks for kill zone,
 * timeout, speed, shield and UI, and last the King-mode goal timer and camera shake. Most moves go
 * through SetMoveTarget, which fills targetPlatform and isPlatformSelected; MovePlayer then steps
 * toward that target and StopPlayer lands it. Contacts between goats are settled by HitCheck,
 * HitPlayer and KillOpponent, with Photon RPCs when the game type is Online. Start uses charClan
 * for meshes and boss weapons, so LoadData or ProcessData has to have filled it first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The public component references below are dereferenced without null checks in most methods
/// (playerShield, playerMeshScript, playerAttack, fx objects), so they must be wired on the prefab
/// before Start runs.
/// </summary>
[System.Serializable]
public class Player : MonoBehaviour
{
	// Assets
	public GameManager gameManagerScript;
	/// <summary>
	/// Stays null for goats that have no screen of their own. Most UI, tutorial, countdown and
	/// camera-shake code checks this field before acting.
	/// </summary>
	public PlayerCamera playerCameraScript;
	public PlayerCtrl playerCtrlScript;
	public PlayerDir playerDirScript;
	public PlayerMesh playerMeshScript;
	public PlayerWeapon playerWeapon;
	public PhotonView photonView;
	public OnlinePlayerSync onlinePlayerSync;
	/// <summary>
	/// Only found in LoadController, and only when that screen uses a keyboard. Instance calls
	/// check it for null, while the static RazerX calls used elsewhere do not need it.
	/// </summary>
	public RazerX razerX;
	
	// Player Data
	public bool isHuman = false;
	/// <summary>
	/// isNpc selects AiCtrl in Update and isHuman selects HumanCtrl. A goat with neither flag set
	/// gets no per-frame control at all.
	/// </summary>
	public bool isNpc = false;
	public bool isAlive = true;
	public bool isBoss = false;
	/// <summary>
	/// When true, kill counting, goal ticking, recovery, respawn and jump timing are skipped.
	/// GoalTimerUpdate still runs its checks on every frame instead of once per second.
	/// </summary>
	public bool isOverride = false;
	public int playerNum;
	public bool hasCtrl =  true;
	/// <summary>
	/// Number of killingSpree points that fill the evolve meter. A hit-and-kill is worth 2 points
	/// and a head bonk 1, so with 5 three hit-kills (6 points) clamp the meter to full and evolve
	/// the goat.
	/// </summary>
	public float evoMax = 5;
	public string charName = string.Empty;
	public int charClan;
	public int charClass;
	public Color charTint = new Color(1, 1, 1);
	public int charAccessory;
	/// <summary>
	/// Indexed by statsIndex and filled from the Profile CSV in ProcessData. LoadSpeed reads the
	/// speed entry, so it must run after this array is filled.
	/// </summary>
	public int[] charStats;
	public TextMesh[] nameLabelComponents;
	public Collider colliderComponent;
	public Rigidbody rigidComponent;
	/// <summary>
	/// Two trigger capsules toggled together by Vincible. When a shot kills the king, slot 1 is
	/// also handed to the crown, and slot 0's enabled state gates the AI's choice of special
	/// platforms.
	/// </summary>
	public CapsuleCollider[] triggerComponents = new CapsuleCollider[2];
	public int charWeapon;
	/// <summary>
	/// Weapon restored on every Spawn. It defaults to the clan number, while bosses of clan 7 and 8
	/// get their own value in Start.
	/// </summary>
	int savedWeapon;
	int prevWeapon;
	public int ammo = 1; // ready for battle!
	public MeshRenderer playerMarker;
	public GameObject goatMarkerLookout;
	
	// Ai
	System.Type charAI = System.Type.GetType ("System.Single");
	/// <summary>
	/// AI weights indexed by aiIndex. Most of them are compared against a fresh Random.value, so 0
	/// never fires and 1 fires almost every time; ReloadTime is instead added to npcReloadSpeed to
	/// give the upper bound of a shot delay.
	/// </summary>
	public float[] charAIs;
	public int[] charRecs;
	/// <summary>
	/// Earliest fixed time at which the AI may throw another skill; each throw pushes it 2 to 6
	/// seconds ahead.
	/// </summary>
	float delaySkill;
	/// <summary>
	/// The AI holds its current plan until Time.fixedTime passes this value. AiCtrl does not move
	/// the goat before then, and AiPathfinder only clears an AI attack or block after it.
	/// </summary>
	float delayStart;
	Collider platformCollider;
	Collider[] platformColliders;
	bool platformCheck;
	Collider[] specialColliders;
	Collider specialCollider;
	bool specialCheck;
	Collider[] playerColliders;
	Collider playerCollider;
	Collider[] kingColliders;
	Collider[] bombColliders;
	bool playerCheck;
	/// <summary>
	/// Both counters restart at 1 on each AiGetPlatforms scan and go up by one for every platform
	/// marked as unsafe. Once either one reaches the platform count, any later platforms are kept
	/// even if marked.
	/// </summary>
	int shieldAttempt = 1;
	int trapAttempt = 1;
	int kingCollidersLength;
	int currentDistance;
	/// <summary>
	/// Scratch value for FindNearestPlatform, reset to 100 on every call. Only candidates whose
	/// truncated distance is below 100 can be chosen.
	/// </summary>
	int closeDistance = 100;
	float randomSelection;
	float randomAvoid;
	// Ai Backup
	bool aiIsAttack;
	// Ai Treasure
	Collider[] collectColliders;
	int collectCollidersLength;
	
	// Platform Colliders
	public int platformLayer;
	/// <summary>
	/// These layers are stored in Awake as bit masks (1 &lt;&lt; layer index), not as layer
	/// numbers, so they can go straight into Physics.OverlapSphere or be combined with |.
	/// </summary>
	int platformDisabledLayer;
	int specialLayer;
	int playerLayer;
	int kingLayer;
	int collectLayer;
	
	/// <summary>
	/// Layer given to this goat's direction arrows, skill bar and shield bar: a per-screen name
	/// such as "Player0" for screen goats, and "Hidden" otherwise.
	/// </summary>
	int screenLayer;
	
	// Levels
	public float npcReloadSpeed;
	GameObject heightestPlayer;
	int highestTarget;
	float nextStrike;
	
	// Camera Reset
	public Vector3 cameraResetPos = new Vector3(0, 0, -18);
	
	// Audio
	bool isDebbuging;
	public AudioSource audioComponent;
	public AudioClip[] audioPlaylist;
	
	// Levels Up
	public GameObject levelUpPrefab;
	public Effects levelUpEffectComponent;
	/// <summary>
	/// Starts at -1 so that the EvolvePlayer(0) call in Start sees a change and loads the base
	/// mesh.
	/// </summary>
	public int evoState = -1;
	
	// Timeout Ai
	bool aiIsMovingPlatform;
	/// <summary>
	/// Time at which an AI riding a moving platform stops tracking it and jumps off.
	/// </summary>
	float aiMovingPlatformTime;
	Vector3 aiPrevMovingPlatformPos;
	float aiActionPlatformTime;
	bool aiIsAction;
	float aiRecoveryTime;
	bool aiIsRecoveryStarted;
	bool aiIsRecovery;
	/// <summary>
	/// Last fixed time at which the goat moved or was hit. Timeout and CheckPlatform measure how
	/// long it has stood still from this value.
	/// </summary>
	float timeOut;
	Vector3 prevPosTimeout;
	
	// Rotation
	Vector3 previousPosition;
	Quaternion previousRotation;
	
	// King
	public bool isKing;
	/// <summary>
	/// Last value of isKing that Capture saw, so the marker is only adjusted once per change.
	/// </summary>
	bool prevIsKing;
	/// <summary>
	/// Stays -1 outside Team mode. Every team check treats a negative teamNum as an opponent of
	/// everyone.
	/// </summary>
	public int teamNum = -1;
	
	
	// Treasure
	[Header("Treasure")]
	public TextMesh collectCounter;
	public int collectNum;
	public int collectTotal;
	public string prevCollect;
	public Collect[] collects;
	public Transform collectParent;
	/// <summary>
	/// Guards CollectDrop, which Died starts on every frame while the goat is dead. It is cleared
	/// when a new item is picked up.
	/// </summary>
	bool isDrop;
	string prevWeaponPickup;
	bool isWeaponDrop;

	// King
	[Header("King")]
	float prevTime;
	int prevGoalInt;
	/// <summary>
	/// Seconds of floor earned per goal visit; UpdateGoalLimit multiplies it by goalCount.
	/// </summary>
	float goalTimeCut = 2f;
	float goalRunTimeLimit;
	float goalTimeLimit;
	/// <summary>
	/// The countdown is shown, and the floor is capped, within this many ticks of goalTimeLimit.
	/// </summary>
	int goalTimeWarning = 10;
	/// <summary>
	/// Stays true after leaving the goal until the goat falls to start-platform height or respawns.
	/// This way goalCount rises once per climb and not on every re-landing.
	/// </summary>
	bool wasOnGoal;
	/// <summary>
	/// Smoothed display value that eases toward goalTargetNum each frame and feeds the camera
	/// timer.
	/// </summary>
	float goalNum;
	/// <summary>
	/// In King mode these are the ticks held on the goal; in Treasure mode, the banked item total
	/// set by CollectGoal.
	/// </summary>
	public float goalTargetNum;
	public int goalCount;
	public bool isOnGoal;
	public float goalStartTime;
	public float goalFinishTime;
	public float goalRuntime;
	public float goalTimeTotal;
	Transform topPlatform;
	
	// Kills
	[Header("Kills")]
	public int kills;
	public int killingSpree;
	float prevKillSpree;
	
	// Speed
	[Header("Speed")]
	public float speed = 7f;
	/// <summary>
	/// speed is the live movement rate, defaultSpeed the stat value, and speedBoost the requested
	/// rate that SpeedUpdate and the reset methods apply.
	/// </summary>
	public float defaultSpeed = 7f;
	public GameObject fxSpeed;
	public GameObject fxSlow;
	public GameObject fxStuck;
	public float speedBoost = 7f;
	/// <summary>
	/// Scales both movement and jump-animation speed. The animation side passes it through
	/// ToolsX.NanSafeNum with a default of 1.
	/// </summary>
	public float onlineSyncSpeed = 1;
	
	// Move
	[Header("Move")]
	public bool isMoving;
	/// <summary>
	/// World position the goat is heading to. Arrival, goal entry and hit ordering all compare
	/// positions against it by exact equality.
	/// </summary>
	public Vector3 targetPlatform;
	/// <summary>
	/// Index of the target in gameManagerScript.allPlatforms, or -1 when it is not listed there.
	/// </summary>
	public int targetIndex;
	bool isLeftLeg;
	public bool isPlatformSelected;
	Quaternion forwardDirection = Quaternion.identity;
	Quaternion forwardMovement = Quaternion.identity;
	public Vector3 currentPlatform;
	/// <summary>
	/// Previous landing spot. The nearest and furthest platform searches skip it, so the AI does
	/// not hop straight back.
	/// </summary>
	public Vector3 lastPlatform = Vector3.zero;
	float targetDist;
	/// <summary>
	/// Every reach search is centered at position + jumpOffset, and jump is the reach radius. For
	/// example, jump 3 means platforms within 3 units of a point half a unit above the feet.
	/// </summary>
	public Vector3 jumpOffset = new Vector3(0, 0.5f, 0);
	public float jump = 3;
	public float jumpReset = 3;
	float launchVelocity;
	float launchTime;
	/// <summary>
	/// 0 when idle, 1 when launched but before the jump animation starts, and 2 while in flight.
	/// </summary>
	public int launchState;
	public Vector3 launchTarget;
	float launchSpeed;
	
	
	// Action
	[Header("Action")]
	int actionState;
	public bool isAction;
	public bool isActionActive;
	public bool isActionAvailable;
	
	// Shield
	[Header("Shield")]
	public int shield;
	public PlayerShield playerShield;
	public bool isBlocking;
	
	// Attack
	[Header("Attack")]
	public PlayerAttack playerAttack;
	public int attackState;
	public bool isAttack;
	public bool isAttacked;
	public bool isAttacking;
	public int attackHitCount;
	
	// Skill
	[Header("Skill")]
	public PlayerSkill playerSkill;
	public GameObject skillIndicator;
	
	// Hit
	[Header("Hit")]
	public GameObject[] hitPrefab;
	/// <summary>
	/// Game time at which the current jump began. HitCheck uses it as the last tie-breaker between
	/// two moving goats.
	/// </summary>
	public float jumpTime = 0.01f;
	/// <summary>
	/// Last trigger that started a hit check. It is cleared after 2 seconds, so one contact between
	/// two goats is only settled once.
	/// </summary>
	Collider prevTriggerCollider;
	GameObject fxHit;
	Effects fxHitComponent;
	public GameObject fxDamage;
	public GameObject fxHeadbutt;
	public GameObject fxRecover;
	
	// Recovery
	float recoveryRate = 0.3f;
	Vector2 recoveryVelocity = Vector2.zero;
	/// <summary>
	/// -1 after KillSelf, 0 while falling, and 1 after the bounce off a platform that opens a
	/// recovery window.
	/// </summary>
	public int recoveryState;
	public bool isRecover;
	bool isRecoveryAction;
	bool isRecoveryAvailable;
	Collider[] recoveryColliders;
	/// <summary>
	/// Recover presses used since the last KillSelf. The bounce logic in RecoveryUpdate keeps
	/// running while this is at most maxRecoveryAttempts.
	/// </summary>
	int recoveryAttempts;
	int platformHitCount;
	bool prevRecoverAction;
	/// <summary>
	/// With 2, the HUD shows 2, 1, then 0 remaining; the counter is hidden once none are left.
	/// </summary>
	int maxRecoveryAttempts = 2;
	/// <summary>
	/// Last isAlive value seen by Shake, so that a fresh death starts the shake exactly once.
	/// </summary>
	bool prevGoatActive = true;
	
	public int startPos = 0;
	public ParticleSystem fxBounce;
	public bool isSpawn;
	bool isRecovered;
	float shakeIntensity;
	
	// Online
	string prevShotCollision;
	/// <summary>
	/// Opponent with a pending online hit verdict, or -1 when none is pending. KillOpponent clears
	/// it on both goats.
	/// </summary>
	public int onlineHitPlayerNum = -1;
	public bool onlineHitPlayerResult;
	/// <summary>
	/// First verdict received for an online contact, kept until a second report for the same
	/// opponent arrives.
	/// </summary>
	int firstHitPlayerNum = -1;
	bool firstHitBool;
	

	public virtual void Awake()
	{
		// Masks are built once from the layer names. CheckPlatform ORs two of them so that
		// disabled platforms also count as ground.
		platformLayer = 1 << LayerMask.NameToLayer("Platform");
		platformDisabledLayer = 1 << LayerMask.NameToLayer("PlatformDisabled");
		specialLayer = 1 << LayerMask.NameToLayer("Special");
		playerLayer = 1 << LayerMask.NameToLayer("Player");
		kingLayer = 1 << LayerMask.NameToLayer("King");
		collectLayer = 1 << LayerMask.NameToLayer("Collect");

		// Integer division: 2560x1080 gives 2 and moves the camera in to -15, while 1920x1080
		// gives 1 and keeps -18.
		if (Screen.width/Screen.height >= 2)
			cameraResetPos = new Vector3(0, 0, -15);
		else
			cameraResetPos = new Vector3(0, 0, -18);
	}

	public virtual void Start()
	{
		if (isDebbuging)
			Debug.Log(this.GetType()+": Start");

		if (!gameManagerScript)
			gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));
		
		// This is the same call LeaveGoalPlatform makes when nobody holds the goal, so lighting
		// starts in that state.
		RazerX.OnGoal(-1, 10);

		// evoState is -1 here, so this always loads the base mesh and resets jump.
		EvolvePlayer(0);
		timeOut = Time.fixedTime;
		// Seeding the target with the current position gives HitCheck a valid target before the
		// first move.
		targetPlatform = transform.position;
		playerShield.LoadBlock();
		LoadHit();
		LoadMode();
		
		// CPU ONLY
		if (isNpc)
		{
			// An NPC waits from now until delayStart passes. Its weights come from a randomized
			// difficulty level, and its direction arrows are hidden because no one steers it.
			delayStart = Time.fixedTime;
			charAIs = ToolsX.FloatArrayParse(PlayerDataX.DefaultAI(LoadDifficulty()));
			playerDirScript.gameObject.SetActive(false);
		}
		// Goats without a screen get a random marker color, and their UI goes to the Hidden layer.
		if (!playerCameraScript)
		{
			playerMarker.material.color = ToolsX.RandomColor();
			screenLayer = LayerMask.NameToLayer("Hidden");
		}
		
		// BOSS ONLY
		if (isBoss)
		{
			// Bosses carry 3 ammo, use the AI table for the selected stage, take a clan-specific
			// weapon and a grey marker. LoadLayers runs here because screenLayer has just been set
			// to Hidden.
			ammo = 3;
			charAIs = ToolsX.FloatArrayParse(PlayerDataX.BossAI(gameManagerScript.globalStageSelect));
			if (charClan == 8)
				savedWeapon = 11;
			else
			if (charClan == 7)
				savedWeapon = 10;
			
			charWeapon = savedWeapon;
			playerMarker.material.color = new Color(0.25f, 0.25f, 0.25f, 1);
			screenLayer = LayerMask.NameToLayer("Hidden");
			LoadLayers();	
		}
		
		// HUMAN ONLY
		if (isHuman)
		{
			// Humans get the level-6 table. A smaller minDistance keeps their own sounds at full
			// volume only close to the source.
			charAIs = ToolsX.FloatArrayParse(PlayerDataX.DefaultAI(6));
			audioComponent.minDistance = 2;
		}
	}

	public virtual int LoadDifficulty()
	{
		// Step size for raising the difficulty. For example, with 10 stages and 4 completed at the
		// current difficulty, (10 - 4 + 2) / 2 = 4; fewer remaining stages give smaller steps.
		int divideBy = Mathf.RoundToInt(((GameData.stagesLength - StageAchievements.TotalCompleted((int)PlayerDataX.difficultyLevel)) + 2) / 2f);
		int difficultyLevel = (int)(ToolsX.SnapToNum(GameManager.gameCount, divideBy) / divideBy);
		// The integer Random.Range excludes its max, so the level is base, base+1 or base+2, then
		// clamped to 0..6.
		difficultyLevel = Mathf.Clamp(Random.Range(difficultyLevel, difficultyLevel+3), 0, 6); // increase ai odds
		
		// Any loss takes off at least 2. For example, level 4 with lossTally 1 becomes 4 - 2 = 2.
		if (GameManager.lossTally > 0)
			difficultyLevel = Mathf.Clamp(difficultyLevel - (GameManager.lossTally + 1), 0, 6); // decrease ai odds when player lost
		if (isDebbuging)
			Debug.Log(this.GetType()+": LoadDifficulty gameCount: "+GameManager.gameCount + " difficultyLevel: "+difficultyLevel + " steps: "+divideBy);
		return difficultyLevel;
	}

	public virtual void LoadData(int inPlayerNum)
	{
		ProcessData(PlayerDataX.GetData(inPlayerNum));
		playerNum = inPlayerNum;
	}

	public virtual void ProcessData(string[] inData)
	{
		if (isDebbuging)
			Debug.Log(this.GetType()+": ProcessData");

		// Reads character fields by fixed column positions in the row returned by
		// PlayerDataX.GetData. Non-numeric text in a parsed column throws here.
		charRecs = ToolsX.IntArrayParse(inData[18]);
		charName = inData[0];
		charClan = int.Parse(inData[1]);
		charClass = int.Parse(inData[2]);
		charTint = ToolsX.ColorParse(inData[3]);
		charAccessory = int.Parse(inData[7]);
		// The weapon defaults to the clan number until a boss override or a pickup changes it.
		savedWeapon = charClan;
		charWeapon = savedWeapon;
		
		gameObject.name = charName;
		// Looked up again on every call, whatever was assigned before.
		gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));
		// A King win needs goalTargetNum to reach this value. A time limit of 60 therefore needs
		// 61 ticks on the goal.
		goalTimeLimit = gameManagerScript.globalTimeLimit+1;
		goalTargetNum = 0;
		goalRunTimeLimit = 0;
		goalCount = 0;
		nameLabelComponents[0].text = nameLabelComponents[1].text = this.charName;
		playerMeshScript.Start();
		playerSkill.LoadSkills();
		
		// Stats come from the Profile row keyed by the stage name at index charClan. Columns from
		// 1 onward are parsed as ints, and slot 0 stays 0.
		string[,] stageTable = ToolsX.CsvToMultiArray("Data/Profile");
		int rowNum = ToolsX.GetRowNumMultiArray(GameData.stageNames[charClan], stageTable);
		string[] stageRow = ToolsX.GetRowFromMultiArray(rowNum, stageTable);
		charStats = new int[stageRow.Length];
		
		for(int i=1; i < stageRow.Length; i++)
		{
			charStats[i] = int.Parse(stageRow[i]);
		} 
		// Must follow the stats fill, since LoadSpeed reads charStats.
		LoadSpeed();
	}

	public virtual void LoadScreen(int inScreenNum)
	{
		// Links the camera and the player both ways, so the camera can reach this goat and the
		// goat can drive its screen UI.
		playerCameraScript = gameManagerScript.playerCameraScripts[inScreenNum];
		playerCameraScript.playerScript = this;

		LoadColor(inScreenNum);
		
		// Gives this screen's direction arrows and bars a per-screen layer, then applies it with
		// LoadLayers.
		screenLayer = LayerMask.NameToLayer("Player"+inScreenNum);
		LoadLayers();
	}

	public virtual void LoadColor(int inScreenNum)
	{
		if (gameManagerScript.globalGameMode != gameMode.Team)
		{
			playerMarker.material.color = gameManagerScript.mainCameraScript.humanColors[inScreenNum];
			if (playerCameraScript)
				playerCameraScript.UpdateColors(gameManagerScript.mainCameraScript.humanColors[inScreenNum]); 
			teamNum = -1;
		}
		else
		{
			playerMarker.material.color = gameManagerScript.mainCameraScript.teamColors[inScreenNum];
			if (playerCameraScript)
				playerCameraScript.UpdateColors(gameManagerScript.mainCameraScript.teamColors[inScreenNum]);
			// Screens pair up into teams: 0 and 1 form team 0, and 2 and 3 form team 1.
			teamNum = inScreenNum/2;
		}
		playerAttack.LoadTrail(inScreenNum);
	}

	public virtual void LoadLayers()
	{
		// Applied recursively, so every child of these UI objects moves to screenLayer as well.
		ToolsX.SetLayerRecursively(playerDirScript.gameObject, screenLayer);
		ToolsX.SetLayerRecursively(playerSkill.skillBar.gameObject, screenLayer);
		ToolsX.SetLayerRecursively(playerSkill.skillCount.gameObject, screenLayer);
		ToolsX.SetLayerRecursively(playerShield.shieldBar.gameObject, screenLayer);
	}

	public virtual void LoadController()
	{
		if (playerCameraScript)
		{
			// The controls prefab is loaded from Resources and parented to the player camera 9
			// units in front of it, so it follows that view.
			GameObject playerControls = (GameObject)Instantiate(Resources.Load("Prefabs/Player/Player_Ctrl", typeof(GameObject)), transform.position, transform.rotation);
			playerControls.name = "Player_Ctrl "+playerNum;
			playerControls.transform.parent = playerCameraScript.playerCameraComponent.transform;
			playerControls.transform.localPosition = new Vector3(0, 0, 9);
			playerControls.layer = screenLayer;
			playerCtrlScript = (PlayerCtrl)playerControls.GetComponent(typeof(PlayerCtrl));
			playerCtrlScript.gameManagerScript = gameManagerScript;
			playerCtrlScript.playerCameraComponent = playerCameraScript.playerCameraComponent;
			playerCtrlScript.playerScript = this;
			playerDirScript.Load(playerCameraScript.playerCameraComponent, true);
			playerCameraScript.cameraOrbit.isDirCtrl = true;
			// The joystick defaults to the screen number. Practice-shoot mode below replaces it
			// with the saved SinglePlayerControl choice.
			playerCtrlScript.joystickID = playerCameraScript.screenNum;
			
			GamepadX.LoadController(playerCameraScript.screenNum);
			if (gameManagerScript.globalGameType != gameType.Online)
				playerCameraScript.LoadTutorial((int)playerCtrlScript.joystickID);
			
			// A non-negative keyboard id marks a keyboard screen, which is the only case in which
			// razerX is looked up.
			if (GamepadX.keyboardIDs[playerCameraScript.screenNum] >= 0)
				razerX = (RazerX)FindObjectOfType(typeof(RazerX));
			
			if (gameManagerScript.globalGameType == gameType.PracticeShoot && isHuman)
			{
				int controllerNum = PlayerPrefs.GetInt("SinglePlayerControl");
				playerCtrlScript.joystickID = controllerNum;
				playerCameraScript.LoadTutorial(controllerNum);
			}
		}
	}

	public virtual void LoadCameraTracking()
	{
		if (playerCameraScript)
			playerCameraScript.cameraOrbit.LoadPlayer(gameObject);
	}

	public virtual void OnEnable()
	{
		// Only humans get platform highlights, and ShowPaths itself does nothing without a camera.
		if (isHuman)
			StartCoroutine(ShowPaths(transform.position));
	}

	public virtual void PlayAudio(int inTrack, float inVolume)
	{
		// Negative tracks play nothing, which lets callers pass Random.Range(-1, 3) for a sound
		// that is sometimes skipped.
		if (AudioPlayer.isSoundOn && inTrack >= 0)
			audioComponent.PlayOneShot(audioPlaylist[inTrack], inVolume);
	}

	public virtual void EvolvePlayer(int inEvolve)
	{
		// Level 1 = 1, Level 0 = 0
		if (isBoss)
			inEvolve = 1;
		
		// Acts only when the level changes; a boss is always pinned to level 1. The mesh is
		// reloaded for the clan and switched to the new type.
		if (inEvolve != evoState)
		{
			evoState = inEvolve;
			playerMeshScript.LoadCharacters(charClan, PlayerMesh.evoLength);
			
			playerMeshScript.UpdateType(inEvolve);
			if (inEvolve == 0)
			{
				PlayAudio((int)audioGoatIndex.Spawn, 0.6f);
				jump = jumpReset;
			}
			else
			{
				PlayAudio((int)audioGoatIndex.LevelUp, 0.6f);
				// Each level-up lowers the AI shot-delay bound by 0.4, since AiShooter passes
				// ReloadTime + npcReloadSpeed as the maximum delay.
				npcReloadSpeed -= 0.4f;
				levelUpEffectComponent.gameObject.SetActive(true);
				StartCoroutine(levelUpEffectComponent.on());
			}
			
			// Assign to Goat mesh
			fxSpeed.transform.parent = playerMeshScript.ctrlObjs[0].transform;
			fxSpeed.transform.localPosition = new Vector3(0, -0.7f, 0);
			playerShield.shieldMeshRenderer.transform.parent = playerMeshScript.ctrlObjs[0].transform;
			goatMarkerLookout.transform.parent = playerMeshScript.ctrlObjs[0].transform;
			goatMarkerLookout.transform.localPosition = new Vector3(0, 0.6f, 0);
			// A king's crown coroutine is started again toward this player after the mesh swap.
			if (isKing)
				StartCoroutine(gameManagerScript.crownScript.MoveTo(playerNum));
		}
	}

	public virtual void Update()
	{
		if (!gameManagerScript.isGameOver)
		{
			// If the character is charging, make it forwards and move it upwards
			if (isAlive)
			{
				// Launch movement runs before control, so a launch in progress, which clears
				// hasCtrl, overrides any human or AI move this frame.
				LaunchPlayer();
				
				if (isNpc)
					AiCtrl();
				else
				if (isHuman)
					HumanCtrl();
				
				// wasOnGoal drops once the goat falls to start-platform height, which lets the
				// next climb count as a new goal visit.
				if (wasOnGoal)
				{
					if (transform.position.y <= (gameManagerScript.startPlatforms[0].position.y))
						wasOnGoal = false;
				}
				FaceForwardUpdate();
			}
			else
			{
				if (isNpc)
					AiRecovery();
				
				LeaveGoalPlatform();

				// Died runs on every frame while dead, so the item and weapon drops it starts
				// carry their own guards against repeating.
				Died();
				StopLaunch();
				RecoveryUpdate();
			}
			// These checks run whether the goat is alive or dead.
			KillZone();
			Timeout();
			Capture();
			
			SpeedUpdate();
			playerShield.ShieldUpdate();
			UiUpdate();
			playerAttack.AttackTrailUpdate();
			KillSpreeUpdate();
		}
		else
		{
			LeaveGoalPlatform();
			ShowPlayerOnTop(false);
			HideUi();
		}
		// The goal timer and the shake run even after game over, so the timer display can settle
		// and the shake can decay.
		GoalTimerUpdate();
		Shake();
	}

	public virtual void HumanCtrl()
	{
		if (!isOnGoal)
		{
			// Check if any events changes trigger a move
			if (isPlatformSelected)
			{
				MovePlayer();
				// Vector3.MoveTowards lands exactly on the target, so exact equality is enough to
				// end the move.
				if (transform.position == targetPlatform)
					StopPlayer();
			}
			
			// LoadGoalPlatform sets isOnGoal before its first yield, so this starts it only once
			// per arrival.
			if (transform.position == gameManagerScript.goalPlatform.position)
				StartCoroutine(LoadGoalPlatform());
		}
	}

	public virtual void AiCtrl()
	{	
		// Reset Ai's Sight based on Delay
		if (!isOnGoal)
		{
			// A new plan is made only when no target is selected. Moving waits for delayStart, and
			// a moving-platform ride may swap the target first.
			if (!isPlatformSelected)
				AiPathfinder();
			else
			if (transform.position != targetPlatform)
			{
				if (Time.fixedTime > delayStart)
				{
					// AiShooter runs on every frame the goat sits on the goal; it starts
					// LoadGoalPlatform itself on the first frame.
					AiMovingPlatform();
					MovePlayer();
				}
			}
			else
			if (transform.position == targetPlatform)
				StopPlayer();
		}
		
		// On Platform
		if (transform.position == gameManagerScript.goalPlatform.position)
			AiShooter();
	}

	public virtual void FindHeighestTarget(float highestSelect, float reloadTime)
	{
		// Starts from a random index. If that slot is this goat, it steps one index forward,
		// wrapping around.
		highestTarget = Mathf.Abs(Random.Range(0, gameManagerScript.globalCharCount)); // First random target
			
		// Avoid self
		if ((bool)gameManagerScript.playerScripts[highestTarget] 
		    && gameManagerScript.playerScripts[highestTarget].gameObject == this.gameObject)
			highestTarget = (int)Mathf.Repeat(highestTarget+1, gameManagerScript.globalCharCount);
		
		if ((bool)gameManagerScript.playerScripts[highestTarget])
				heightestPlayer = gameManagerScript.playerScripts[highestTarget].gameObject;
		// Find Highest on Nav or Keep going until lowest
		for (int i = 0; i < gameManagerScript.globalCharCount; i++)
		{
			// Walks the indices from the start point. Each valid opponent can replace the pick if
			// it stands higher, and after each check the loop stops with probability 1 -
			// highestSelect. For example, 0.8 stops 20% of the time per opponent, so higher
			// weights scan more goats.
			highestTarget = (int)Mathf.Repeat(highestTarget+1, gameManagerScript.globalCharCount);
			if ((bool)gameManagerScript.playerScripts[highestTarget]
			    && gameManagerScript.playerScripts[highestTarget].gameObject != this.gameObject)
			{
				if ((bool)heightestPlayer)
				{
					if (gameManagerScript.playerScripts[highestTarget].transform.position.y > heightestPlayer.transform.position.y)
						heightestPlayer = gameManagerScript.playerScripts[highestTarget].gameObject;
				}
				else
					heightestPlayer = gameManagerScript.playerScripts[highestTarget].gameObject;
				
				if (Random.value > highestSelect)
					break;
			}
		}
		
		// ShootCtrl
		gameManagerScript.shootCtrlScript.Shoot(heightestPlayer.transform.position);
		// The next shot is allowed between 0.6 seconds and the reload bound from now.
		nextStrike = Time.fixedTime + Random.Range(0.6f, reloadTime);
	}

	public virtual void FindRandomPlatform()
	{
		// Uses the full jump radius. If nothing is in reach, the target stays unchanged.
		platformColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump, platformLayer);
		if(platformColliders.Length > 0)
			SetMoveTarget(platformColliders[Random.Range(0, platformColliders.Length)].transform);
	}

	public virtual void FindUpwardPlatform(float upSelect)
	{
		if (platformColliders.Length > 0)
		{
			// Works on the platformColliders left by the last AiGetPlatforms or FindRandomPlatform
			// call.
			Transform highestPlatform = FindHighestPlatform(platformColliders);
			bool isSelected = false;
			float randomUp = Random.value;
			// One roll picks the branch. With upSelect 0.6, rolls below 0.2 pick a random platform
			// above the goat, rolls below 0.6 pick the single highest, and the rest fall through
			// to a random one.
			if (randomUp < upSelect/3f
			    && highestPlatform.position != currentPlatform)
			{
				Transform[] highestPlatforms = FindHighestPlatforms(platformColliders);
				if(highestPlatforms.Length > 0)
				{
					SetMoveTarget(highestPlatforms[Random.Range(0, highestPlatforms.Length)]);
					isSelected = true;
				}
			}
			else
			if (randomUp < upSelect
			    && highestPlatform.position != currentPlatform)
			{
				SetMoveTarget(highestPlatform);
				isSelected = true;
			}
			
			if(!isSelected)
			{
				highestPlatform = platformColliders[Random.Range(0, platformColliders.Length)].transform;
				// If the random pick is the platform the goat already stands on, it waits up to 2
				// seconds instead of moving.
				if (highestPlatform.position == currentPlatform)
					delayStart = Time.fixedTime+Random.Range(0, 2f);
				else
					SetMoveTarget(highestPlatform.transform);
			}
		}
	}

	public virtual void FindNearestPlatform(Collider inTarget, Collider[] inColliders)
	{
		Transform selectedPlatform = FindNearestPlatform(inTarget.transform.position, inColliders);
		if (selectedPlatform)
			SetMoveTarget(selectedPlatform);
	}

	public virtual Transform FindNearestPlatform(Vector3 inTarget, Collider[] inColliders)
	{
		Transform selectedColliderPlatform = null;
		// Distances are truncated to ints, so 2.1 and 2.9 both count as 2 and the first one seen
		// wins. Returns null when the array is empty or every entry is lastPlatform.
		closeDistance = 100;
		if(inColliders != null && inColliders.Length > 0)
		{
			foreach (Collider coll in inColliders)
			{
				if (coll.transform.position != lastPlatform) // avoid last platform
				{
					currentDistance = (int)Vector3.Distance(coll.transform.position, inTarget);
					if (currentDistance < closeDistance)
					{
						closeDistance = currentDistance;
						selectedColliderPlatform = coll.transform;
					}
				}
			}
		}
		return selectedColliderPlatform;
	}

	public virtual Transform FindHighestPlatform(Collider[] inColliders)
	{
		// Needs at least one collider. On equal heights the earlier entry is kept.
		Transform selectedPlatform = inColliders[0].transform; // Just in case nothing lower happens'
		
		foreach (Collider coll in inColliders)
		{
			if (coll.transform.position.y > selectedPlatform.transform.position.y)
				selectedPlatform = coll.transform;
		}
		return selectedPlatform;
	}

	public virtual Transform[] FindHighestPlatforms(Collider[] inColliders)
	{
		UnityScript.Lang.Array selectedPlatforms = new UnityScript.Lang.Array();
		
		foreach (Collider coll in inColliders)
		{
			// Compares with the goat's own height, so this returns every reachable platform above
			// it, or an empty array when there are none.
			if (coll.transform.position.y > transform.position.y)
				selectedPlatforms.Push(coll.transform);
		}
		return selectedPlatforms.ToBuiltin(typeof(Transform)) as Transform[];
	}

	public virtual void FindFurthestPlatform(Vector3 inCurrentPos, Vector3 inAvoidPos)
	{
		int fartherDistance = 0;
		// Direction from the spot to avoid toward the goat; platforms are judged by their angle to
		// it.
		Vector3 avoidPosQueue = (inCurrentPos - inAvoidPos);
		Quaternion avoidDirection = Quaternion.LookRotation(avoidPosQueue);
		// Searches 1.5 times the jump radius around the current position, not around the spot
		// being avoided.
		Collider[] platformJumpColliders = Physics.OverlapSphere(inCurrentPos + jumpOffset, jump*1.5f, platformLayer); // Don't find faraway platform

		if(platformJumpColliders.Length > 0)
		{
			foreach (Collider coll in platformJumpColliders)
			{
				Vector3 platformPos = coll.transform.position - inAvoidPos;
				if (platformPos != Vector3.zero)
				{
					Quaternion platformDirection = Quaternion.LookRotation(platformPos);
					float platformAngle = Quaternion.Angle(avoidDirection, platformDirection);
					
					if (coll.transform.position != lastPlatform) // avoid last platform
					{
						if(platformAngle < 90) // Just to right facing away - must be divisible to work
						{
							// SetMoveTarget is called for every new farthest candidate, so the
							// last call, the farthest platform behind the goat, is the one that
							// stands.
							currentDistance = (int)Vector3.Distance(coll.transform.position, inAvoidPos);
							if (currentDistance > fartherDistance)
							{
								fartherDistance = currentDistance;
								SetMoveTarget(coll.transform);
							}
						}
					}
				}
			}
		}
	}

	public virtual bool CheckOnTopPlatform()
	{
		bool resultCheck = false;
		// Matches only on exact position, so it is true just while the goat rests on a top
		// platform.
		foreach(Transform platformTop in gameManagerScript.topPlatforms)
		{
			if (transform.position == platformTop.position)
			{
				resultCheck = true;
				break;
			}
		}
		return resultCheck;
	}

	public virtual void AiGetPlatforms()
	{
		// With jump 3 the reach radii are 2.5 for platforms, 9 for players and 6 for specials. The
		// goat's own collider is then removed from the player list.
		platformColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump-0.5f, platformLayer);
		playerColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump*3, playerLayer);
		specialColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump*2, specialLayer);
		playerColliders = ToolsX.SubtractFromArray(playerColliders, transform);
		
		foreach(Transform platformTop in gameManagerScript.topPlatforms)
		{
			// Remove Boss and Goal Platforms
			if (transform.position == platformTop.position)
			{
				// When standing on a top platform, the other top platforms are removed from the
				// candidates.
				platformColliders = ToolsX.SubtractArrays(platformColliders, gameManagerScript.topPlatforms);
				break;
			}
		}
		UnityScript.Lang.Array selectPlatfoms = new UnityScript.Lang.Array();
		UnityScript.Lang.Array selectPlayers = new UnityScript.Lang.Array();
		UnityScript.Lang.Array selectSpecial = new UnityScript.Lang.Array();
		shieldAttempt = 1;
		trapAttempt = 1;
		// A single roll decides both avoid checks. With AvoidTrap 0.5 and AvoidShield 0.8, a roll
		// of 0.6 avoids shielded goats but not traps.
		randomAvoid = Random.value;
		
		foreach (Collider platform in platformColliders)
		{
			platformCheck = false;
			// Specials
			if (specialColliders.Length > 0 && randomAvoid < charAIs[(int)aiIndex.AvoidTrap])
			{
				// A platform is marked when a collider named "Trap" sits exactly on it.
				foreach (Collider special in specialColliders)
				{
					specialCheck = false;
					string specialName = special.name;
					if (specialName == "Trap")
					{
						if (platform.transform.position == special.transform.position)
						{
							platformCheck = true;
							specialCheck = true;
							trapAttempt++;
						}
					}
					// Kept specials and players are added once per platform they did not match, so
					// the rebuilt lists can repeat entries. If the roll skips a branch, that list
					// comes back empty.
					if (!specialCheck)
						selectSpecial.Add(special);
				}
			}
			
			// Players
			if (playerColliders.Length > 0 && randomAvoid < charAIs[(int)aiIndex.AvoidShield])
			{
				foreach (Collider otherCollider in playerColliders)
				{
					playerCheck = false;
					Player playerColliderScript = (Player)otherCollider.gameObject.GetComponent(typeof(Player));
					if (playerColliderScript)
					{
						// A shielded rival off the goal within 0.5 units of the platform marks it,
						// but only while this goat's own shield is in burst.
						if (playerColliderScript.shield > 0
						    && playerColliderScript != this
						    && playerShield.isBlockBurst 
						    && playerColliderScript.isOnGoal == false
						    && Vector3.Distance(platform.transform.position, otherCollider.transform.position) < 0.5f)
						{
							platformCheck = true;
							playerCheck = true;
							shieldAttempt++;
						}
					}
					if (!playerCheck)
						selectPlayers.Add(otherCollider);
				}
			}
			
			// Marked platforms are dropped until an attempt counter reaches the platform count,
			// after which every later platform is kept.
			if (!platformCheck || shieldAttempt >= platformColliders.Length || trapAttempt >= platformColliders.Length)
				selectPlatfoms.Add(platform);
		}
		
		// All three lists are replaced by the filtered versions used by AiPathfinder.
		specialColliders = selectSpecial.ToBuiltin(typeof(Collider)) as Collider[];
		playerColliders = selectPlayers.ToBuiltin(typeof(Collider)) as Collider[];
		platformColliders = selectPlatfoms.ToBuiltin(typeof(Collider)) as Collider[];

	}

	public virtual void AiMovingPlatform()
	{
		// Applies only while parented to an object named "MovingPlatform".
		if (transform.parent && transform.parent.name == "MovingPlatform")
		{
			if (!aiIsMovingPlatform)
			{
				aiIsMovingPlatform = true;
				// The ride lasts 0.5 to 2.5 seconds from first noticing the parent.
				aiMovingPlatformTime = Time.time + Random.Range(0.5f, 2.5f);
				ShowPlayerOnTop(false);
			}
			
			// The target follows the platform only while it keeps moving and stays at or below y
			// -2.5; otherwise the goat leaves on a random jump.
			if (Time.time <= aiMovingPlatformTime
					&& (transform.parent && aiPrevMovingPlatformPos != transform.parent.position)
			        && transform.parent.position.y <= -2.5f)
			{
				targetPlatform = transform.parent.position;
				aiPrevMovingPlatformPos = transform.parent.position;
			}
			else
			{
				if (aiIsMovingPlatform)
				{
					// Picks a random reachable platform and un-parents the goat. isMoving is
					// cleared so MovePlayer starts a fresh jump toward it.
					FindRandomPlatform();
					transform.parent = null;
					isMoving = false;
					aiIsMovingPlatform = false;
				}
			}
		}
	}

	public virtual void AiActionPlatform()
	{
		// Every 0.5 to 2 seconds any running action is released. If an action platform is
		// available, a new roll against ActionSelect decides whether to eat again.
		if (Time.time > aiActionPlatformTime)
		{
			if (aiIsAction)
			{
				aiIsAction = false;
				Action(false);
			}
			
			if (isActionAvailable)
			{
				aiActionPlatformTime = Time.time + Random.Range(0.5f, 2f);
				aiIsAction = Random.value < charAIs[(int)aiIndex.ActionSelect];
				Action(aiIsAction);
			}
		}
	}

	public virtual void AiPathfinder()
	{
		// Plans only while the goat stands idle with control. Perception is refreshed only after a
		// change of position or when the last scan found no platforms.
		bool goalSelected = false;
		// Get All Close Colliders Per Jump
		if (!isMoving
		    && !playerMeshScript.charAnimation.isPlaying
		    && hasCtrl)
		{
			if (transform.position != previousPosition || platformColliders.Length == 0)
			{
				previousPosition = transform.position;
				
				AiGetPlatforms();
				
				// One roll per scan is compared against several weights below, so the choices
				// behave like nested thresholds instead of independent chances.
				randomSelection = Random.value;
				goalSelected = false;
				// Reset Score
				if (Time.fixedTime > delayStart)
				{
					// Back Up Ai
					if (aiIsAttack)
						Attack(false);
					// After the delay, any AI attack or block from the previous plan is released.
					aiIsAttack = false;
					isBlocking = false;
				}
				
				// check for danger
				bombColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump*1.5f, 1 << LayerMask.NameToLayer ("Bomb"));
			}
			// Bombs within 1.5 times the jump radius may trigger a block lasting 0.3 to 0.75
			// seconds, unless the shield is already in burst.
			if (bombColliders.Length > 0
			    && !playerShield.isBlockBurst
			    && Random.value < charAIs[(int)aiIndex.ShieldAttacks])
			{
					delayStart = Time.fixedTime+Random.Range(0.3f, 0.75f);
					isBlocking = true;
			}
			else
			if (platformColliders.Length > 0)
			{
				// For Each Mode
				gameMode selectedGameMode = gameManagerScript.globalGameMode;
				switch (selectedGameMode)
				{
				
					case gameMode.Treasure:
						// The chance to chase items shrinks as the goat fills up: ObjectiveSelect
						// 0.8 while carrying 1 of 4 gives 0.8 * (1 - 0.25) = 0.6. A full goat
						// marks goalSelected and heads up instead.
						if (collectNum < gameManagerScript.gameCollectManager.maxCarryItems
							&& randomSelection < charAIs[(int)aiIndex.ObjectiveSelect]*(1-((float)collectNum/gameManagerScript.gameCollectManager.maxCarryItems)))
						{
							// Looks 5 jumps out for items and steers toward the platform nearest
							// the first one found.
							collectColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump*5, collectLayer);
							collectCollidersLength = collectColliders.Length;
							if (collectCollidersLength > 0)
								FindNearestPlatform(collectColliders[0], platformColliders);
						}
						else
							goalSelected = true;
						break;
						
					case gameMode.Capture:
						break;
				}
				
				// If Goal not Selected then try to choose nearest platform
				if (!isPlatformSelected)
				{
					if (!goalSelected)
					{
						// The normal plan runs only while this goat's countdownTimer is above 10.
						// An AI goat without a camera always takes the EndPanic upward branch.
						if (playerCameraScript && playerCameraScript.countDownTimer > 10)
						{
							// Action Platform
							AiActionPlatform();
							if (aiIsAction)
								delayStart = Time.fixedTime + Random.Range(0.5f, 1.5f);
							else
							// Special Platform
							if (specialColliders.Length > 0
								&& randomSelection < charAIs[(int)aiIndex.SpecialSelect] 
								&& triggerComponents[0].enabled)
								FindNearestPlatform(specialColliders[Random.Range(0, specialColliders.Length)], platformColliders);
							else
							// Player
							if (playerColliders.Length > 0
								&& randomSelection < charAIs[(int)aiIndex.PlayerAttacks])
							{
								// One random nearby player is picked. The goat then tries to
								// block, charge, throw a skill, or climb, in that order.
								Collider playerCollider = playerColliders[Random.Range(0, playerColliders.Length)];
								float playerDistance = Vector3.Distance(playerCollider.transform.position, transform.position);
								
								// Block
								if (!playerShield.isBlockBurst
									&& playerDistance < jump*1.5f
									&& Random.value < charAIs[(int)aiIndex.ShieldAttacks])
								{
									delayStart = Time.fixedTime + Random.Range(0.3f, 2);
									isBlocking = true;
								}
								else
								// Attack
								if (attackState == 0
									&& Random.value < charAIs[(int)aiIndex.ChargeAttacks])
								{
									aiIsAttack = true;
									Attack(true);
									delayStart = Time.fixedTime + Random.Range(1f, 3f);
									FindNearestPlatform(playerCollider, platformColliders);
								}
								else
								// Skill Shot Top
								if(playerSkill.total >= playerSkill.currentNum
									 && !CheckOnTopPlatform()
									 && Time.fixedTime > delaySkill
									 && Random.value < charAIs[(int)aiIndex.SkillAttacks]
									 && playerColliders.Length > 1)
								{
									// Only Skill(true) triggers the throw; the false call right
									// after it does nothing.
									Skill(true);
									Skill(false);
									delayStart = Time.fixedTime + Random.Range(0.2f, 1);
									// The skill throw sets a 2 to 6 second cooldown before the
									// next one.
									delaySkill = Time.fixedTime + Random.Range(2f, 6); // delay between throwing
								}
								else
								// Upward
								{
									// No attack fitted, so the goat climbs using the normal
									// UpSelect weight.
									FindUpwardPlatform(charAIs[(int)aiIndex.UpSelect]);
								}
							}
							else
							// Upward
							{
								FindUpwardPlatform(charAIs[(int)aiIndex.UpSelect]);
							}
						}
						else
						// Upward
						{
							// These branches use the EndPanic weight in place of UpSelect.
							FindUpwardPlatform(charAIs[(int)aiIndex.EndPanic]);
						}
					}
					else
					// Upward
					{
						FindUpwardPlatform(charAIs[(int)aiIndex.EndPanic]);
					}
				}
			}
		}
	}

	public virtual void AiShooter()
	{
		// always go
		if (isOnGoal == false)
		{
			// Reset Turn Timer
			nextStrike = Time.fixedTime + Random.Range(0.5f, 1.8f);
			// The first frame on the goal sets a 0.5 to 1.8 second pause before the first shot and
			// starts the goal routine.
			StartCoroutine(LoadGoalPlatform());
		}
		// Goat on goal, choice, time to throw
		if (hasCtrl
		    && Time.fixedTime > nextStrike)
		{
			// Fab Four King Players
			playerColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump, playerLayer);
			playerColliders = ToolsX.SubtractFromArray(playerColliders, transform);
			
			bool isPlayerShield = false;
			if (playerColliders.Length > 0)
			{
				Player targetScript = (Player)playerColliders[0].gameObject.GetComponent(typeof(Player));
				// Only the first rival found is checked for a shield.
				isPlayerShield = (targetScript.shield > 0 && Random.value < charAIs[(int)aiIndex.AvoidShield]) ? true : false;
			}
			
			// Fab Four King Players
			if (playerColliders.Length > 0
			    && Random.value < charAIs[(int)aiIndex.DismountAttacks]
			    && !isPlayerShield
			    && gameManagerScript.globalGameType == gameType.Local)
			{
				// In Local games a nearby unshielded rival may make the goat jump down to a random
				// top platform and give up the goal.
				SetMoveTarget(gameManagerScript.topPlatforms[Random.Range(0, gameManagerScript.topPlatforms.Length)]);
				isMoving = false;
				gameManagerScript.shootCtrlScript.goatOnTop = null;
				LeaveGoalPlatform();
			}
			
			// Shoot at something when ammo
			else if (gameManagerScript.shootCtrlScript.shotsAvailable > 0)
			{
				// Dismount randomly to be not so boring
				if (Random.value < charAIs[(int)aiIndex.DismountSelect]
				    || (gameManagerScript.globalGameMode == gameMode.Treasure
				        && Random.value < charAIs[(int)aiIndex.ObjectiveSelect]))
				{
					// Find Platform
					SetMoveTarget(gameManagerScript.topPlatforms[Random.Range(0, gameManagerScript.topPlatforms.Length)]);
					isMoving = false;
					gameManagerScript.shootCtrlScript.goatOnTop = null;
					LeaveGoalPlatform();
				}
				else
					FindHeighestTarget(charAIs[(int)aiIndex.HighestAttacks], charAIs[(int)aiIndex.ReloadTime]+npcReloadSpeed);
			}
			// Disable Shot Reload when done
			else
			if (Time.fixedTime > nextStrike + 10)
			{
				// Ten seconds past the strike time with no shots left, every bullet is reset.
				if (gameManagerScript.shootCtrlScript.shotsAvailable == 0)
				{
					for (int shotCounter = 0; shotCounter < gameManagerScript.shootCtrlScript.shotBulletScripts.Length; shotCounter++)
					{
						gameManagerScript.shootCtrlScript.shotBulletScripts[shotCounter].ShotReset();
					}
				}
			}
		}
	}

	public virtual void AiRecovery()
	{
		if (isRecoveryAvailable)
		{
			// Once per recovery window, this sets a 0.2 to 0.7 second reaction delay and rolls the
			// Recoveries weight to decide whether to press recover at all.
			if (!aiIsRecoveryStarted)
			{
				aiIsRecoveryStarted = true;
				aiRecoveryTime = Time.time + Random.Range(0.2f, 0.7f);
				aiIsRecovery = Random.value < charAIs[(int)aiIndex.Recoveries];
			}
			
			if (aiIsRecovery)
			{
				if (Time.time > aiRecoveryTime)
				{
					RecoverAction(true);
					aiIsRecovery = false;
				}				
			}
		} 
		else
		{
			// Ai Reset
			RecoverAction(false);
			// When the window closes, the press is released and the next window rolls again.
			aiIsRecoveryStarted = false;
		}
	}

	public virtual void Timeout()
	{
		if (!isOnGoal)
		{
			// Any movement restarts the stillness clock; standing on the goal is never timed.
			if (transform.position != prevPosTimeout)
				timeOut = Time.fixedTime;
			prevPosTimeout = transform.position;
			
			// After 3 still seconds, the goat checks for ground within half a jump.
			if (Time.fixedTime > timeOut + 3)
				CheckPlatform(0.5f);
		}
	}

	public virtual void CheckPlatform(float inDist)
	{
		// Check platforms nearby stuck
		Collider[] platformChecker = Physics.OverlapSphere(transform.position, jump*inDist, platformLayer|platformDisabledLayer);

		// Both enabled and disabled platforms count as ground here.
		if (platformChecker.Length == 0)
		{
			StartRecovery();
			// With no ground under it, the goat falls. If it has been still for more than 6
			// seconds in total, it is also ejected.
			if (Time.fixedTime > timeOut + 6)
				EjectGoat();
		}
	}

	public virtual void EjectGoat()
	{
		// Called every frame: it tilts and pushes the goat forward, then Died runs once no
		// animation is playing.
		transform.Rotate(Vector3.right * Time.deltaTime * 50);
		transform.Translate(Vector3.forward * Time.deltaTime * 4);
		if (!playerMeshScript.charAnimation.isPlaying)
		{
			Died();
			print("Eject Goat "+gameObject.name);
		}
	}

	public virtual void LoadMode()
	{
		gameMode selectedGameMode = gameManagerScript.globalGameMode;
		switch (selectedGameMode)
		{
			case gameMode.Treasure:
				// Treasure mode shows the carry counter and sizes the carry array from
				// maxCarryItems.
				collectCounter.gameObject.SetActive(true);
				CollectClear();
				break;
		}
	}

	public virtual void Capture()
	{
		// Fires only when isKing changes: the marker rises to 0.28 for a king and drops back to
		// 0.1 otherwise.
		if (isKing != prevIsKing)
		{
			if (isKing)
			{
				if (playerMarker)
					playerMarker.transform.localPosition = playerMarker.transform.localPosition.With(y : 0.28f);
			}
			else
			{
				if (playerMarker)
					playerMarker.transform.localPosition = playerMarker.transform.localPosition.With(y : 0.1f);
				
				if (playerCameraScript)
					gameManagerScript.CountDownUpdate(11, playerCameraScript, teamNum);		
			}
			prevIsKing = isKing;
		}
	}

	public virtual void CollectAdd(GameObject inObj)
	{
		// Items beyond the carry limit are ignored. Each item is stored at the current count
		// before the count goes up.
		if (collectNum < gameManagerScript.gameCollectManager.maxCarryItems)
		{
			collects[collectNum] = (Collect)inObj.GetComponent(typeof(Collect));
			StartCoroutine(collects[collectNum].PickUp(this));
			collectNum += 1;
			collectCounter.text = collectNum.ToString();
			isDrop = false;
			PlayAudio((int)audioGoatIndex.Score, 0.6f);
		}
	}

	public virtual void CollectClear()
	{
		collectNum = 0;
		collectCounter.text = collectNum.ToString();
		// A new, empty array of maxCarryItems slots; the old references are dropped.
		collects = new Collect[gameManagerScript.gameCollectManager.maxCarryItems];
	}

	public virtual IEnumerator CollectGoal()
	{
		// A haul of 10 or more gets a bonus of 2, so 10 items bank 12.
		if (collectNum >= 10)
			collectNum += 2;
		
		if (collectNum > 0)
		{
			for(int i = 0; i < collectNum; i++)
			{
				// Slots past the array, which exist only through the bonus, are skipped for
				// animation but still count toward the total.
				if (i < collects.Length && collects[i])
				{
					collects[i].transform.parent = gameManagerScript.gameCollectManager.goalStorage;
					StartCoroutine(collects[i].MoveToTarget(gameManagerScript.gameCollectManager.goalStorage));
					// Items fly to storage 0.1 seconds apart. For screen goats the timer ticks up
					// through the running total with a coin sound each time.
					yield return new WaitForSeconds(0.1f);
					if (playerCameraScript)
					{
						PlayAudio((int)audioGoatIndex.Score, 0.6f); //Extra coin sound
						playerCameraScript.TimerUpdate(collectTotal+i, 0);
					}
				}
			}
			collectTotal += collectNum;
			goalTargetNum = collectTotal;
			CollectClear();
			// Banks the haul, empties the carry slots and refreshes storage. A win is declared
			// once the total reaches the goal count.
			gameManagerScript.gameCollectManager.CheckItemsInStorage();
			
			// Check for Win
			if (collectTotal >= gameManagerScript.gameCollectManager.goalCount)
				gameManagerScript.GameFinished();
		}
	}

	public virtual IEnumerator CollectDrop()
	{
		// Runs only once per death, and only while carrying items.
		if (!isDrop && collectNum > 0)
		{
			isDrop = true;
			int lastIndex = 0;
			
			// Pick Spots
			for (int i = 0; i < collects.Length; i++)
			{
				if (collects[i])
				{
					// Each item asks for its own nearby platform. A negative result leaves that
					// item where it is.
					int platformTarget = gameManagerScript.gameCollectManager.GetNearPlatform(transform.position, 2, 5);
					if (platformTarget >= 0)
					{
						Transform dropSpot = gameManagerScript.platforms[platformTarget];
						collects[i].transform.parent = dropSpot;
						StartCoroutine(collects[i].MoveToTarget(dropSpot));
						// lastIndex ends on the last item sent, or stays 0 when none was sent.
						lastIndex = i; // pick last for note below
					}
				}
			}
			
			// Wait for last item to finish
			while (collects[lastIndex] && collects[lastIndex].isMoving)
			{
				// Waits frame by frame until that item stops moving, then turns every carried item
				// back on and empties the carry slots.
				yield return null;
			}
			
			// Turn on colliders
			for (int i = 0; i < collects.Length; i++)
			{
				if (collects[i])
					collects[i].Activate();
			}
			CollectClear();
		}
	}

	public virtual void WeaponDrop()
	{
		// Drops at most once per death; isWeaponDrop is cleared on the next pickup.
		if (playerWeapon.weapon
		    && !isWeaponDrop)
		{
			isWeaponDrop = true;
			playerWeapon.weapon.transform.parent = null;
			playerWeapon.weapon.Drop();
			playerWeapon.weapon = null;
		}
	}
	
	public virtual void GoalTimerUpdate()
	{
		if (gameManagerScript.globalGameMode == gameMode.King)
		{
			// Ticks at most once per second, or every frame while isOverride is set (without
			// changing the count).
			if (!gameManagerScript.isGameOver && (Time.time > prevTime + 1f || isOverride))
			{
				prevTime = Time.time;
				
				// Each tick adds 1 while on the goal and takes away 1 while off it.
				if (isOnGoal)
				{
					if (!isOverride)
						goalTargetNum++;
					goalRuntime = Time.time - goalStartTime;
					
					// For example, with goalTimeLimit 61, the 61st tick on the goal wins the game,
					// marks the stage complete and plays the win animation.
					if (goalTargetNum >= goalTimeLimit)
					{
						// Win
						StageAchievements.AddCounter(1, this); // Win a Game
						StageAchievements.isComplete[(int)PlayerDataX.difficultyLevel] = true;
						gameManagerScript.GameFinished();
						playerMeshScript.charAnimation.Play("Win");
						goalRunTimeLimit = 0;
					}
					else
					if (goalTargetNum >= goalTimeLimit-goalTimeWarning)
					{
						// From 10 ticks before the limit, the countdown shows what is left: at 55
						// of 61 it shows 6.
						if(playerCameraScript)
							gameManagerScript.CountDownUpdate((int)(goalTimeLimit-goalTargetNum), playerCameraScript, teamNum);		
						else
							gameManagerScript.CountDownUpdate((int)(goalTimeLimit-goalTargetNum), null, -2);		
						
						// LED
						RazerX.OnGoal(playerNum, (goalTimeLimit-goalTargetNum));
					}
				}
				else
				{
					if (!isOverride)
						goalTargetNum--;
				}
				// The floor keeps earned time. After 3 goal visits goalRunTimeLimit is 6, so the
				// count never drains below 6.
				goalTargetNum =  Mathf.Clamp(goalTargetNum, goalRunTimeLimit, goalTimeLimit);
			}
			
			// PRACTICE SHIELD - BOSS CONTROLLER
			if (gameManagerScript.globalGameType == gameType.PracticeShield)
			{
				// HUMAN
				if (isHuman)
					goalTargetNum = gameManagerScript.playerScripts[1].goalTargetNum;
				
				// BOSS
				if (isBoss)
				{
					// In PracticeShield the human mirrors player 1's score, and the boss's reload
					// bound grows with the shown score (goalNum 30 gives 2) while its dismount
					// weights are zeroed.
					charAIs[(int)aiIndex.ReloadTime] = goalNum / 15f;
					npcReloadSpeed = 1f;
					charAIs[(int)aiIndex.DismountAttacks] = 0;
					charAIs[(int)aiIndex.DismountSelect] = 0;
				}
			}
			
			// Eases the display toward the real count at a rate of 4 per second, within 0 to the
			// limit.
			goalNum = Mathf.Lerp(goalNum, goalTargetNum, Time.deltaTime*4f);
			goalNum = Mathf.Clamp(goalNum, 0, goalTimeLimit);
			
			// Screen goats show the smoothed score and the floor, both truncated to ints.
			if (playerCameraScript)
				playerCameraScript.TimerUpdate((int)goalNum, (int)goalRunTimeLimit);
		}
	}

	public virtual void UpdateGoalLimit(int inCount)
	{
		if (playerCameraScript)
			playerCameraScript.GoalUpdate(inCount);

		// Floor = visits * 2, capped 10 below the limit. With limit 61, 3 visits give 6, and 30
		// visits cap at 51.
		goalRunTimeLimit = inCount * goalTimeCut;
		goalRunTimeLimit = Mathf.Clamp(goalRunTimeLimit, 0, goalTimeLimit - goalTimeWarning);
	}

	public virtual IEnumerator LoadGoalPlatform()
	{
		// Visits are counted only in Local and Online games, and only when wasOnGoal shows a new
		// climb.
		if (!wasOnGoal)
		{
			if (gameManagerScript.globalGameType == gameType.Local
			    || gameManagerScript.globalGameType == gameType.Online)
			{
				// Each visit raises the score floor; the tenth visit also sets an achievement.
				goalCount++;
				UpdateGoalLimit(goalCount);
				if (goalCount >= 10)
					CharAchievements.SetProgress(0, this); // The Closer
			}
		}
		wasOnGoal = true;
		isOnGoal = true;

		skillIndicator.SetActive(false);
		
		// The goal becomes the current platform, and the run time is measured from here.
		goalStartTime = Time.fixedTime;
		currentPlatform = targetPlatform;
		RazerX.OnGoal(playerNum, 10);
		
		// End Game Points for People dancing on Goal
		if (gameManagerScript.GameTime() < 6
			&& gameManagerScript.GameTime() > 1)
			CharAchievements.SetProgress(20, this); 
		
		if (playerCameraScript)
		{
			playerCameraScript.UpdateTutorial(0);
			playerCameraScript.ShowShootTarget(false);
			playerCameraScript.boarderHighlight.gameObject.SetActive(true);
			if (playerCtrlScript)
				playerCtrlScript.isShootEnabled = true;
		}
		
		ShowPlayerOnTop(false);
		ShowDirArrows(false);
		
		// If Collect assigned check gameManager turn off colliders
		if (gameManagerScript.globalGameMode == gameMode.Treasure)
			StartCoroutine(CollectGoal());
		
		// Goat Bump
		if (gameManagerScript.globalGameType != gameType.Online)
		{
			// Outside Online games, a rival already on top is knocked off and counted as attacked,
			// while a teammate simply dismounts.
			Player prevGoatOnTop = gameManagerScript.shootCtrlScript.goatOnTop;
			if (prevGoatOnTop && prevGoatOnTop != this)
			{
				if (teamNum < 0 || teamNum != prevGoatOnTop.teamNum)
				{
					prevGoatOnTop.transform.Translate(Vector3.up * Time.deltaTime * 4);
					prevGoatOnTop.isAlive = false;
					prevGoatOnTop.isAttacked = true;
				}
				else
				{
					prevGoatOnTop.Dismount();
				}
			}
		}
		
		// Load Ammo in Queue
		while (gameManagerScript.shootCtrlScript.goatOnTop != this && isOnGoal)
		{
			// Keeps asking for ammo each frame until the shoot controller names this goat as
			// goatOnTop or the goat leaves the goal.
			gameManagerScript.shootCtrlScript.LoadAmmo(playerNum);
			yield return null;
		}
	}

	public virtual void LeaveGoalPlatform()
	{
		// Returns at once unless the goat is on the goal, so calling it every frame while dead is
		// harmless.
		if (isOnGoal)
		{
			isOnGoal = false;
			
			skillIndicator.SetActive(true);
			
			// The time just spent on the goal is added to the total, and the pending shots are
			// cleared.
			goalTimeTotal += goalRuntime;
			goalFinishTime = Time.fixedTime;
			goalStartTime = 0;
			goalRuntime = 0;
			// Clears queued ammo and cancels any shots in flight.
			gameManagerScript.shootCtrlScript.CleanAmmo();
			gameManagerScript.shootCtrlScript.CancelShots();
			
			
			if (playerCameraScript)
			{
				if (playerCtrlScript)
					playerCtrlScript.isShootEnabled = false;
				gameManagerScript.CountDownUpdate(11, playerCameraScript, teamNum);
				
				playerCameraScript.UpdateTutorial(1);
				playerCameraScript.ShowShootTarget(true);
				playerCameraScript.boarderHighlight.gameObject.SetActive(false);
			}
			else
				gameManagerScript.CountDownUpdate(11, null, -2);
				
			
			// Turn off Shocker immediately
			RazerX.OnGoal(-1, 10);
		}

	}

	public virtual void Dismount()
	{
		// Jumps to a random top platform. JumpPlatform may refuse the move, but goatOnTop and
		// isOnGoal are cleared either way.
		Transform randomPlatform = gameManagerScript.topPlatforms[Random.Range(0, gameManagerScript.topPlatforms.Length)];
		targetPlatform = randomPlatform.position;
		gameManagerScript.shootCtrlScript.goatOnTop = null;
		playerMeshScript.charAnimation.Stop();
		JumpPlatform(randomPlatform);
		LeaveGoalPlatform();
	}

	public virtual void ShowPlayerOnTop(bool inBool)
	{
		// Only toggles the overlap camera when its state differs, avoiding repeated SetActive
		// calls.
		if(playerCameraScript
		   && playerCameraScript.playerOverlapCameraComponent.gameObject.activeSelf != inBool)
			playerCameraScript.playerOverlapCameraComponent.gameObject.SetActive(inBool);
	}

	public virtual void ShowDirArrows(bool inBool)
	{
		if (playerDirScript
		    && playerDirScript.dirArrowsParent
		    && playerDirScript.dirArrowsParent.gameObject.activeSelf != inBool)
			playerDirScript.dirArrowsParent.gameObject.SetActive(inBool);
	}

	public virtual void UiUpdate()
	{
		// The marker faces this goat's own camera, or the main camera for goats without a screen.
		if (playerCameraScript)
			goatMarkerLookout.transform.LookAt(playerCameraScript.playerCameraComponent.transform);
		else
			goatMarkerLookout.transform.LookAt(Camera.main.transform);
	}

	public virtual void HideUi()
	{
		if (goatMarkerLookout && goatMarkerLookout.gameObject.activeSelf)
			goatMarkerLookout.SetActive(false);
		
		if (playerDirScript)
			playerDirScript.Move(new Vector2(0, 0));
	}

	public virtual void KillsCount(int inNum)
	{
		// isOverride goats skip kill counting; points come from the caller (2 for a hit-kill, 1
		// for a head bonk).
		if (!isOverride)
		{
			kills++;
			KillingSpree(inNum);
		}
		
		
		// Practice Shooting points
		if (gameManagerScript.globalGameType == gameType.PracticeShoot
		    && isHuman)
		{
			// In practice-shoot mode each human kill also raises goalCount and the score floor.
			goalCount++;
			UpdateGoalLimit(goalCount);
		}
	}

	public virtual void KillingSpree(int inNum)
	{
		// A zero or negative value resets the spree only for an unevolved goat, so an evolved goat
		// keeps its meter through KillSelf.
		if (inNum <= 0)
		{
			if (evoState == 0)
				killingSpree = 0;
		}
		else
		{
			// Over 30 spree points unlocks an achievement.
			killingSpree += inNum;
			if (killingSpree > 30)
				CharAchievements.SetProgress(17, this); // Max Out Evolve Meter
		}
	}

	public virtual void KillSpreeUpdate()
	{
		if (playerCameraScript)
		{
			// For example, killingSpree 3 with evoMax 5 gives 0.6; values at or above 5 clamp to
			// 1.
			float progress = Mathf.Clamp01(killingSpree / evoMax);
			if (progress != playerCameraScript.imgEvoFill.fillAmount)
			{
				// The fill moves toward the target at 0.5 per second.
				playerCameraScript.imgEvoFill.fillAmount = Mathf.MoveTowards(playerCameraScript.imgEvoFill.fillAmount, progress, Time.deltaTime*0.5f);
			
				// The color and evolve step run once per new target value. Evolving from the meter
				// happens only for goats with a camera.
				if (prevKillSpree != progress)
				{
					prevKillSpree = progress;
					
					if (progress < 1)
					{
						playerCameraScript.imgEvoFill.color = playerCameraScript.evoFillColors[0];
					}
					else
					{
						// Active EvoMaxed Color
						playerCameraScript.imgEvoFill.color = playerCameraScript.evoFillColors[1];
						// Evolve
						EvolvePlayer(1);
					}
				}
			}
		}
	}

	public virtual void LoadSpeed()
	{
		// All three fields start equal, so no boost is active at load.
		speed = charStats[(int)statsIndex.Speed];
		defaultSpeed = charStats[(int)statsIndex.Speed];
		speedBoost = charStats[(int)statsIndex.Speed];
	}

	public virtual void SpeedBoost(float inSpeed)
	{
		speedBoost += inSpeed;
	}

	public virtual void SpeedUpdate()
	{
		// Speed Boost
		if (speed < speedBoost && speedBoost != defaultSpeed)
		{
			// Activate Reset Class
			fxSpeed.SetActive(false);
			// Toggling the effect off and on restarts it for a new boost, and the speed jumps to
			// the boosted value.
			fxSpeed.SetActive(true);
			speed = speedBoost;
		}
		
		// Removed Boost
		if (speed > speedBoost 
		    && speedBoost == defaultSpeed
		    && fxSpeed.activeSelf)
		{
			// When the boost has been reset to default and the speed is still above it, the speed
			// drops back and the effect is hidden.
			fxSpeed.SetActive(false);
			speed = speedBoost;
		}
			
	}

	public virtual void SlowDown(int inTime, float inSpeed)
	{
		// LED
		if (razerX)
			razerX.ExplodeControls(1);
		
		// Sets the requested rate and shows the slow effect until the timer resets both to
		// default.
		speedBoost = inSpeed;
		fxSlow.SetActive(true);
		// Started by name so that SlowDownReset can stop it. A second call starts another timer;
		// whichever ends first resets and stops the rest by name.
		StartCoroutine("SlowDownDelay", inTime);
	}

	public virtual IEnumerator SlowDownDelay(int inTime)
	{
		yield return new WaitForSeconds(inTime);
		SlowDownReset();
	}

	public virtual void SlowDownReset()
	{
		StopCoroutine("SlowDownDelay");
		speedBoost = defaultSpeed;
		speed = defaultSpeed;
		fxSlow.SetActive(false);
	}

	public virtual void Stuck(int inTime, string inAnim)
	{
		// LED
		if (razerX)
			razerX.ExplodeControls(1);
		
		fxStuck.SetActive(true);
		playerMeshScript.charAnimation.Play(inAnim);
		// Control is removed for the duration while the given animation plays.
		hasCtrl = false;
		// Started by name for the same reason as SlowDownDelay; StuckReset stops every pending
		// copy.
		StartCoroutine("StuckDelay", inTime);
	}

	public virtual IEnumerator StuckDelay(int inTime)
	{
		yield return new WaitForSeconds(inTime);
		StuckReset();
	}

	public virtual void StuckReset()
	{
		StopCoroutine("StuckDelay");
		playerMeshScript.charAnimation.Stop();
		hasCtrl = true;
		fxStuck.SetActive(false);
	}

	public virtual IEnumerator ShowPaths(Vector3 inPos)
	{
		if (playerCameraScript)
		{
			// Waits one frame before scanning.
			yield return null;
			// Only platforms within one jump of the given spot are candidates.
			Collider[] highlightPlatformColliders = Physics.OverlapSphere(inPos + jumpOffset, jump, platformLayer);
			
			if(highlightPlatformColliders.Length > 0)
			{
				UnityScript.Lang.Array selectedPlatformHighlight = new UnityScript.Lang.Array();
				
				for(int i = 0; i < highlightPlatformColliders.Length; i++)
				{
					// Action, moving and launch platforms are never highlighted. The reach test
					// uses the far rule without the minimum-distance check.
					if (highlightPlatformColliders[i].gameObject.name != "ActionPlatform"
							&& highlightPlatformColliders[i].gameObject.name != "MovingPlatform"
							&& highlightPlatformColliders[i].gameObject.name != "LaunchPlatform"
					    	&& CheckJumpPlatform(inPos, highlightPlatformColliders[i].transform.position, false, 1))
					{
						selectedPlatformHighlight.Push((HighlightPlatform)highlightPlatformColliders[i].gameObject.GetComponent(typeof(HighlightPlatform)));
					}
				}
				
				if (selectedPlatformHighlight.length > 0)
				{
					HighlightPlatform[] updatePlatformHighlights = selectedPlatformHighlight.ToBuiltin(typeof(HighlightPlatform)) as HighlightPlatform[];
					playerCameraScript.highlightCamera.UpdatePlatform(updatePlatformHighlights);
				}
			}
		}
	}

	public virtual void JumpPlatform(Transform inTarget)
	{
		// A jump is refused while dead, animating, without control, already heading to that
		// platform, out of reach, or with a move already selected.
		if(isAlive
		    && playerMeshScript.charAnimation
		    && !playerMeshScript.charAnimation.isPlaying
		    && hasCtrl
		    && targetPlatform != inTarget.position
		    && CheckJumpPlatform(transform.position, inTarget.position, true, 1)
		    && !isPlatformSelected) // Too close to second jump
		{
			SetMoveTarget(inTarget);
			if (isHuman)
				StartCoroutine(ShowPaths(targetPlatform));
		}
	}

	public virtual bool CheckJumpPlatform(Vector3 inPos, Vector3 inTarget, bool inNear, float inScale)
	{
		// With jump 3 and jumpOffset (0, 0.5, 0), a target within 3 passes. A target up to 3 + 1 =
		// 4 away passes only if it lies below the start.
		float distance = Vector3.Distance(inPos + jumpOffset, inTarget);
		bool passes;
		if (inNear)
		{
			passes = distance > jump*inScale ? false : true;
			if (!passes)
			{
				passes = distance > ((jump*inScale)+(jumpOffset.y*2)) ? false : true;
				if (passes)
					passes = inPos.y > inTarget.y;
			}
			// The near rule also rejects targets within 0.6, so a goat cannot jump onto its own
			// spot.
			if (passes)
				passes = distance > 0.6f ? true : false;
		}
		else
		{
			passes = distance > jump*inScale ? false : true;
			if (!passes)
			{
				passes = distance > ((jump*inScale)+(jumpOffset.y*2)) ? false : true;
				if (passes)
					passes = inPos.y > inTarget.y;
			}
		}
		return passes;
	}

	public virtual void SetMoveTarget(Transform inTarget)
	{
		if (inTarget)
		{
			// Barrier-tagged targets are accepted only while an attack is active.
			if (!string.Equals(inTarget.gameObject.tag, "Barrier") || playerAttack.isActive)
			{
				if (goatMarkerLookout && !goatMarkerLookout.activeSelf)
					goatMarkerLookout.SetActive(true);
				
				if (gameManagerScript)
				{
					// Array.IndexOf gives -1 when the transform is not in allPlatforms.
					targetIndex = System.Array.IndexOf(gameManagerScript.allPlatforms, inTarget);
				}
				targetPlatform = inTarget.position;
				isPlatformSelected = true;
			}
		}
	}

	public virtual IEnumerator PlayAnimation()
	{
		// Waits one frame so the Stop below cuts any animation left from the previous frame.
		yield return 0;
		playerMeshScript.charAnimation.Stop();
		// Characters numbered 1 or more alternate legs on each jump. Character 0 picks Jump 01
		// when going up and Jump 02 otherwise.
		if (playerMeshScript.charNum >= 1)
		{
			if (!isLeftLeg)
			{
				playerMeshScript.charAnimation.Play("Jump 01");
				isLeftLeg = true;
			}
			else
			{
				playerMeshScript.charAnimation.Play("Jump 02");
				isLeftLeg = false;
			}
		}
		else
		{
			if (targetPlatform.y > transform.position.y)
				playerMeshScript.charAnimation.Play("Jump 01");
			else
				playerMeshScript.charAnimation.Play("Jump 02");		
		}
	}

	public virtual void MovePlayer()
	{
		if (hasCtrl)
		{
			// The first frame of a move sets up the jump: the start time, facing, distance and
			// animation speed.
			if(!isMoving)
			{
				isMoving = true;
				if (!isOverride)
					jumpTime = gameManagerScript.GameTime();
				
				transform.parent = null;
				SetForwardDirection(targetPlatform);
				targetDist = Vector3.Distance(transform.position, targetPlatform);
				// Example: speed 7, jump 3 and a 2.5-unit hop give 7/7 * (3 - 0.5) / 2.5 = 1, so
				// the animation plays at normal speed.
				playerMeshScript.charAnimation["Jump 01"].speed = speed/7;
				// The distance is clamped to 0.01..jump*3, so short hops speed the animation up
				// and long ones slow it down without dividing by zero.
				playerMeshScript.charAnimation["Jump 01"].speed *= (jump-jumpOffset.magnitude)/Mathf.Clamp(targetDist, 0.01f, jump*3);
				playerMeshScript.charAnimation["Jump 01"].speed *= ToolsX.NanSafeNum(onlineSyncSpeed, 1);
				playerMeshScript.charAnimation["Jump 02"].speed = playerMeshScript.charAnimation["Jump 01"].speed;
				StartCoroutine(PlayAnimation());
				ShowPlayerOnTop(true);
			}
			
			// Stuck for 5 Seconds, set target outward!
			if ((gameManagerScript && gameManagerScript.GameTime() > jumpTime + 5) // stuck outside platform
			    || targetDist > jump*2)
			{
				// A jump still unfinished after 5 seconds, or one longer than two jumps, is
				// redirected to the nearest platform within two jumps of the goat. If even that is
				// too far, the goat is ejected.
				jumpTime = gameManagerScript.GameTime();
				currentPlatform = Vector3.zero;
				
				isMoving = true;
				isAlive = true;
				
				platformColliders = Physics.OverlapSphere(transform.position + jumpOffset, jump*2, platformLayer);
				FindNearestPlatform(colliderComponent, platformColliders);
				
				// Eject
				targetDist = Vector3.Distance(transform.position + jumpOffset, targetPlatform);
				if (targetDist > jump*2)
					EjectGoat();
			}
			
			// Move
			if (targetDist <= jump*2)
				transform.position = Vector3.MoveTowards(transform.position, targetPlatform, Time.deltaTime*speed*onlineSyncSpeed);
		}
	}

	public virtual void StopPlayer()
	{
		// Ends the move, then drops the goat into a fall if no platform lies within 0.2 of a jump.
		isMoving = false;
		isPlatformSelected = false;
		ShowPlayerOnTop(false);
		CheckPlatform(0.2f);
		
		// lastPlatform changes only when the goat actually landed somewhere new.
		if (currentPlatform != targetPlatform)
		{
			lastPlatform = currentPlatform;
			currentPlatform = targetPlatform;
		}
	}

	public virtual void SetOutwardDirection()
	{
		// Faces away from the vertical axis through the origin, keeping only the yaw.
		forwardDirection = Quaternion.LookRotation((transform.position - new Vector3(0, transform.position.y)));
		forwardDirection.eulerAngles = forwardDirection.eulerAngles.With(x : 0);
		forwardDirection.eulerAngles = forwardDirection.eulerAngles.With(z : 0);
	}

	public virtual void SetForwardDirection(Vector3 inTarget)
	{
		if (inTarget != transform.position)
		{
			// The full look rotation, including pitch, goes to the attack effect; the body keeps
			// only its yaw.
			forwardDirection = Quaternion.LookRotation(inTarget - transform.position);
			forwardMovement = forwardDirection;
			playerAttack.fxAttack.transform.rotation = forwardDirection; // set
			forwardDirection.eulerAngles = forwardDirection.eulerAngles.With(x : 0);
			forwardDirection.eulerAngles = forwardDirection.eulerAngles.With(z : 0);
		}
	}

	public virtual void FaceForwardUpdate()
	{
		// Turns the body toward the stored facing at a rate scaled by speed. This is skipped on
		// the goal, for NaN quaternions and for the identity default.
		if (!isOnGoal && ToolsX.IsQuaterionNanSafe(forwardDirection) && forwardDirection != Quaternion.identity)
		{
			transform.localRotation = Quaternion.Lerp(transform.localRotation, forwardDirection, Time.deltaTime*speed);
			if (isAttacking)
				playerAttack.fxAttack.transform.rotation = Quaternion.Lerp(playerAttack.fxAttack.transform.rotation, forwardMovement, Time.deltaTime*speed);
		}
	}

	public virtual void StartLaunch(Vector3 inTarget)
	{
		launchTarget = inTarget;
		targetPlatform = inTarget;
		SetForwardDirection(targetPlatform);
		// A launch takes control away until StopLaunch.
		hasCtrl = false;
		launchTime = Time.time;
		
		float distanceLaunch = Vector3.Distance(transform.position, inTarget);
		launchSpeed = speed+1;
		// Example: speed 7 gives launchSpeed 8, and a 10-unit launch gives (8/7) * (2.5/10), about
		// 0.29.
		playerMeshScript.charAnimation["Jump 01"].speed = (launchSpeed/defaultSpeed)*((jump-jumpOffset.magnitude)/Mathf.Clamp(distanceLaunch, 0.01f, jump*10));
		playerMeshScript.charAnimation["Jump 02"].speed = playerMeshScript.charAnimation["Jump 01"].speed;
		launchState = 1;
		
		if (isHuman)
			StartCoroutine(ShowPaths(targetPlatform));
	}

	public virtual void LaunchPlayer()
	{
		if (launchState > 0)
		{
			// A launch ends on arrival or after 1.3 seconds, whichever comes first.
			if (transform.position != launchTarget 
			    && Time.time < launchTime+1.3f)
			{
				// For the first 0.1 seconds the goat dips down as a crouch.
				if (Time.time < launchTime+0.1f)
				    transform.position = Vector3.Lerp(transform.position, transform.position+new Vector3(0, -0.3f, 0), Time.deltaTime*10);
				else
				{
					// The jump animation starts once, at the move from state 1 to state 2.
					if (launchState == 1)
					{
						launchState = 2;
						StartCoroutine(PlayAnimation());
					}
		
					// Up to 0.7 seconds the height eases toward one unit above the higher of the
					// current and target heights.
					if (Time.time < launchTime+0.7f)
					{
						float newY = Mathf.SmoothDamp(transform.position.y, Mathf.Max(transform.position.y, launchTarget.y)+1, ref launchVelocity, 0.2f);
						transform.position = transform.position.With(y: newY);
					}
					// Horizontal and vertical travel toward the target runs at launchSpeed
					// throughout the flight.
					transform.position = Vector3.MoveTowards(transform.position, launchTarget, Time.deltaTime*launchSpeed);
				}
			}
			else
			{
				// On timeout the goat snaps onto the target so it always lands there.
				transform.position = launchTarget;
				StopLaunch();
			}
		}
	}

	public virtual void StopLaunch()
	{
		// Called every frame while dead as well, which also clears any pending launch.
		isActionActive = false;
		hasCtrl = true;
		launchState = 0;
	}

	public virtual void Action(bool inAction)
	{
		// Needs control, the three Eat clips, and no death animation.
		if (hasCtrl
		    && playerMeshScript.charAnimation["Eat"]
		    && playerMeshScript.charAnimation["EatDown"]
		    && playerMeshScript.charAnimation["EatUp"]
		    && playerMeshScript.charAnimation.IsPlaying("Death") == false)
		{
			// Pressing starts EatDown once and then loops Eat. Releasing or moving plays EatUp,
			// and the state returns to 0 when it ends.
			if (!isMoving && inAction != false)
			{
				if (actionState != 1)
				{
					playerMeshScript.charAnimation.Play("EatDown");
					actionState = 1;
				}
				if (actionState == 1 && playerMeshScript.charAnimation.IsPlaying("EatDown") == false)
					playerMeshScript.charAnimation.Play("Eat");
			}
			else
			{
				if (actionState == 1)
				{
					playerMeshScript.charAnimation.Play("EatUp");
					actionState = 2;
				}
				if (actionState == 2 && playerMeshScript.charAnimation.IsPlaying("EatUp") == false)
					actionState = 0;
			}	
		}
		// isAction is true only when the action is requested while the goat has control, stands
		// still and is not dying.
		isAction = inAction != true ? false : (!hasCtrl ? false : (isMoving ? false : (playerMeshScript.charAnimation.IsPlaying("Death") ? false : true)));
	}

	public virtual void ShowAction(bool inBool)
	{
		// Only updates the tutorial image and control color when the visibility actually changes.
		isActionAvailable = inBool;
		
		if (playerCameraScript
		    && playerCameraScript.imgTutorials[(int)imgTutorialIndex.Action].gameObject.activeSelf != inBool)
		{
			playerCameraScript.imgTutorials[(int)imgTutorialIndex.Action].gameObject.SetActive(inBool);
			RazerX.ActiveControlColor(playerCameraScript.screenNum, 4, inBool);
		}
	}

	public virtual void Block(bool inBool)
	{
		// A block is refused after game over, when released, while dead, while moving, or while
		// the shield is in burst.
		isBlocking = gameManagerScript.isGameOver || !inBool ? false : (!isAlive ? false : (isMoving ? false : (playerShield.isBlockBurst ? false : true)));
		// Direction arrows hide while blocking.
		playerDirScript.gameObject.SetActive(!isBlocking);
	}

	public virtual void Attack(bool inAttack)
	{
		if (gameManagerScript.isGameOver != true 
		    && hasCtrl)
		{
			// Only records the request, and only while the game runs and the goat has control.
			isAttack = inAttack;
		}
	}

	public virtual void Skill(bool inSkill)
	{
		if (gameManagerScript.isGameOver != true
		    && hasCtrl)
		{
			if (inSkill)
				playerSkill.Skill();
		}
	}

	public virtual void StartRecovery()
	{
		// Marks the goat dead without the attacked flag, so RecoveryUpdate takes the plain-fall
		// path.
		isAlive = false;
		prevGoatActive = false;
		isAttacked = false;
		
		// Turning kinematic off lets physics pull the goat down.
		rigidComponent.isKinematic = false;
	}

	public virtual void RecoveryUpdate()
	{
		// Two paths: a plain fall recovers on its own, while a knock-off needs bounces and recover
		// presses.
		if (!isAttacked)
		{
			// Check collision before recovery
			if (!isAlive)
			{
				// With jump 3, recovery starts once the goat is 4.5 below its target height.
				if (transform.position.y < targetPlatform.y-(jump*1.5f))
				{
					recoveryColliders = Physics.OverlapSphere(transform.position, jump, platformLayer);
					// More than one platform within a jump lets it recover at once. Otherwise it
					// is drawn toward x = 0, z = 0.
					if (recoveryColliders.Length > 1)
						Recover(recoveryColliders);
					else
					{
						float recoveryX = Mathf.SmoothDamp(transform.position.x, 0, ref recoveryVelocity.x, recoveryRate);
						transform.position = transform.position.With(x : recoveryX);
						float recoveryZ = Mathf.SmoothDamp(transform.position.z, 0, ref recoveryVelocity.y, recoveryRate);
						transform.position = transform.position.With(z : recoveryZ);	
					}
				}
			}
		}
		else
		{
			// Bounces stop after the allowed presses are spent or two bounces have happened.
			if (!isAlive 
				&& recoveryAttempts <= maxRecoveryAttempts) //Recovery Attempt
			{
				if (platformHitCount < 2)
				{
					if (transform.position.y < targetPlatform.y-(jump*1.5f))
					{
						float recoveryX = Mathf.SmoothDamp(transform.position.x, 0, ref recoveryVelocity.x, recoveryRate);
						transform.position = transform.position.With(x : recoveryX);
						float recoveryZ = Mathf.SmoothDamp(transform.position.z, 0, ref recoveryVelocity.y, recoveryRate);
						transform.position = transform.position.With(z : recoveryZ);	
						recoveryState = 0;
					}
					
					// Touching a platform, that is more than one within 0.5, while falling
					// triggers a bounce.
					recoveryColliders = Physics.OverlapSphere(transform.position, 0.5f, platformLayer);
					if (recoveryState == 0 && recoveryColliders.Length > 1)
					{
						targetPlatform = transform.position;
						// The bounce throws the goat up and outward by a sixth of its offset: at
						// (6, y, -3) it gets (1, 6, -0.5).
						rigidComponent.velocity = new Vector3(transform.position.x/6, 6, transform.position.z/6);
						recoveryState = 1;
						fxBounce.gameObject.SetActive(false);
						isRecovered = false;
					}
				}
				// Once the bounce lifts it back to the old target height, the recover window opens
				// and the remaining presses are shown.
				if (transform.position.y >= targetPlatform.y && recoveryState == 1) // recovery action available
				{
					if (playerCameraScript)
					{
						playerCameraScript.UpdateTutorial(2); // Show Multiple Jump
						playerCameraScript.recoverNumber.gameObject.SetActive(true);
						playerCameraScript.recoverNumber.UpdateNumbers(
							Mathf.Clamp(maxRecoveryAttempts - recoveryAttempts, 0, maxRecoveryAttempts)
						);
					}
					
					// The bounce effect's active flag makes each bounce count once.
					if (!fxBounce.gameObject.activeSelf)
					{
						platformHitCount++;
						fxBounce.gameObject.SetActive(true);
						fxBounce.Play();
					}
					
					isRecoveryAvailable = true;
					
					// Pressing recover during the window pulls the goat to the nearest platform
					// within 1.5 jumps.
					if (isRecoveryAction)
					{
						recoveryColliders = Physics.OverlapSphere(transform.position, jump*1.5f, platformLayer);
						
						if (recoveryColliders.Length > 0)
						{
							Recover(recoveryColliders); // Multiple Bounce
							// isRecovered is reset on each bounce, so the achievement counts once
							// per bounce.
							if (!isRecovered)
							{
								isRecovered = true;
								CharAchievements.AddProgress(1, 5, this); // Revivalist
							}
						}
					}
				}
			}
				
			// Hit Other Platform - Reset Action
			if (isRecoveryAvailable)
			{
				// Falling below the target height closes the window and hides the hint.
				if (transform.position.y < targetPlatform.y)
				{
					if(playerCameraScript)
						playerCameraScript.UpdateTutorial(-1);
					isRecoveryAvailable = false;
					fxBounce.Stop();
				}
			}
		}
	}

	public virtual void Recover(Collider[] inColliders)
	{
		// Jumps to the nearest platform among the given colliders and revives the goat; skipped
		// while isOverride is set.
		if (!isOverride)
		{
			FindNearestPlatform(colliderComponent, inColliders);
			StartCoroutine(SyncRecover());
		}
	}

	public virtual IEnumerator SyncRecover()
	{
		// Revive puts the goat back in control before the move, and MovePlayer then carries it to
		// the chosen platform.
		Revive();
		fxRecover.SetActive(false);
		fxRecover.SetActive(true);
		isRecover = true;
		if (isHuman)
			StartCoroutine(ShowPaths(targetPlatform));
		
		// Waits for arrival before switching the tutorial back to movement.
		while (transform.position != targetPlatform)
		{
			yield return null;
		}
		if(playerCameraScript)
			playerCameraScript.UpdateTutorial(1);
	}

	public virtual void RecoverAction(bool inBool)
	{
		// Acts only on a new press; holding the button does not count more attempts.
		if (!prevRecoverAction)
		{
			isRecoveryAction = inBool;
			if (inBool)
			{
				// Each press uses one attempt. The counter hides when none are left.
				recoveryAttempts++;
				
				if (playerCameraScript)
				{
					playerCameraScript.recoverNumber.UpdateNumbers(
						Mathf.Clamp(maxRecoveryAttempts - recoveryAttempts, 0, maxRecoveryAttempts)
					);
					
					// out of turn
					if (maxRecoveryAttempts - recoveryAttempts <= 0)
						playerCameraScript.recoverNumber.gameObject.SetActive(false);
				}
			}
		}

		prevRecoverAction = inBool;
	}

	public virtual void Died()
	{
		// Both drops guard against repeats, since this runs on every dead frame.
		StartCoroutine(CollectDrop());
		WeaponDrop();
		
		
		// The kinematic reset runs once per death, because it turns isKinematic off here.
		if(rigidComponent.isKinematic)
		{
			isRecover = false;
			isSpawn = false;
			rigidComponent.isKinematic = false;
			
			if(playerCameraScript)
				playerCameraScript.UpdateTutorial(-1);
		}
		
		// Death plays once and is not restarted every frame.
		if(playerMeshScript.charAnimation.IsPlaying("Death") == false)
			playerMeshScript.charAnimation.Play("Death");
		
		HideUi();
	}

	/// <summary>
	/// Respawns any goat outside the box of ±40 on x and z and from -55 to 20 on y.
	/// </summary>
	public virtual void KillZone()
	{
		// Dead
		if (transform.position.x < -40 || transform.position.x > 40
		    || transform.position.y < -55 || transform.position.y > 20
		    || transform.position.z < -40 || transform.position.z > 40)
		    PreSpawn();
	}

	public virtual void Shake()
	{
		if (playerCameraScript)
		{
			// A fresh death sets the shake to 0.15, which fades by 0.001 per frame, about 150
			// frames.
			if (isAlive != prevGoatActive)
			{
				if (!isAlive)
				{
					shakeIntensity = 0.15f;
				}
			}
			
			prevGoatActive = isAlive;
			
			if (!isAlive && shakeIntensity > 0)
			{
				playerCameraScript.playerCameraComponent.transform.localPosition = cameraResetPos + Random.insideUnitSphere * shakeIntensity;
				shakeIntensity -= 0.001f;
				
				if (playerCtrlScript)
				{
					// Rumble is full strength for a direct hit and half strength for a side hit,
					// and stops once the shake falls to 0.01.
					if (shakeIntensity > 0.01f)
						if (isAttacked) // main hit
							GamepadX.Vibrate((int)playerCtrlScript.joystickID, shakeIntensity, shakeIntensity);
						else // side hit
							GamepadX.Vibrate((int)playerCtrlScript.joystickID, shakeIntensity/2, shakeIntensity/2);
					else
							GamepadX.Vibrate((int)playerCtrlScript.joystickID, 0, 0);
				}
			}
			else
			{
				if (playerCameraScript.playerCameraComponent.transform.localPosition != cameraResetPos)
					playerCameraScript.playerCameraComponent.transform.localPosition = Vector3.MoveTowards(playerCameraScript.playerCameraComponent.transform.localPosition, cameraResetPos, Time.deltaTime*2);
			}
		}
	}

	// Hit Platform or Weapon
	public virtual void OnCollisionEnter(Collision other)
	{
		string tag = other.gameObject.tag;
		{
			if (tag == "ShotStrike")
			{
				// A bullet name is handled once, until Spawn clears prevShotCollision.
				if (other.gameObject.name != prevShotCollision)
				{
					prevShotCollision = other.gameObject.name;
					ShootBullet shootBulletScript = (ShootBullet)other.gameObject.GetComponent(typeof(ShootBullet));
					if (shootBulletScript.goatShooter)
					{
						Player shootingGoatPlayer = shootBulletScript.goatShooter;
						
						// Shots from teammates and from this goat itself are ignored.
						if (teamNum < 0 || teamNum != shootingGoatPlayer.teamNum)
						{
							if (this != shootBulletScript.goatShooter 
							    && shootingGoatPlayer != null)
							{
								// Online, only the owning client reports the hit, and every client
								// runs HitShot through the RPC.
								if (gameManagerScript.globalGameType == gameType.Online) // preserve hits
								{
									if (photonView.isMine)
										photonView.RPC("HitShot", PhotonTargets.All, shootingGoatPlayer.playerNum, shield);	
								}
								else
								{
									// Offline the hit is applied locally and the bullet is marked
									// as having hit.
									HitShot(shootingGoatPlayer.playerNum, shield);
									shootBulletScript.isHit = true;
								}
							}
							
						}
					}
				}
			}
			else
			if (tag == "KillZone")
			{
				PreSpawn();
			}
			else
			if (tag == "PlayerWeapon")
			{
				if (shield == 0)
				{
					// Deflect if wasn't hit
					if (other.transform.parent.parent.gameObject != goatMarkerLookout)
					{
						// A weapon whose grandparent is this goat's own marker is skipped. Any
						// other weapon kills this unshielded goat and credits its holder.
						PlayerWeapon playerWeaponScript = (PlayerWeapon)other.gameObject.GetComponentInParent(typeof(PlayerWeapon));
						playerWeaponScript.Hit();
						CharAchievements.SetProgress(4, playerWeaponScript.playerScript);
						KillSelf();
					}
				}
			}
		}
	}

	// Hit other platform/shield
	[PunRPC]
	public virtual void HitShot(int shooterPlayerNum, int otherShield)
	{
		// The shield value passed in decides the result: 0 or below kills the goat, 1 is used up,
		// and 2 absorbs the shot unchanged.
		if (otherShield <= 0)
		{
			shield = 0;
			isAttacked = true;
			isAlive = false;
			timeOut = Time.fixedTime;
			playerMeshScript.charAnimation.Play("Jump 01");
			// Random.Range(-1, 3) gives -1 to 2, so one time in four no sound plays.
			PlayAudio(Random.Range(-1, 3), 0.6f);
			if (isKing)
			{
				isKing = false;
				// A king shot down gives the crown to the shooter.
				gameManagerScript.crownScript.enabledCollider(triggerComponents[1]);
				StartCoroutine(gameManagerScript.crownScript.MoveTo(shooterPlayerNum));
			}
			
			// The shooter gets credit and a kill.
			StageAchievement(2, gameManagerScript.playerScripts[shooterPlayerNum]);
			gameManagerScript.playerScripts[shooterPlayerNum].KillsCount(1);
			
			// LED
			if (razerX)
				razerX.ExplodeControls(0);

		}
		else
		if (otherShield == 1)
		{
			shield = 0;
			StageAchievement(6, this);
		}
		else
		if (otherShield == 2)
		{
			// An absorbed shot counts toward stage and character achievements, and in
			// PracticeShield raises the score floor.
			StageAchievement(6, this); //Meanie
			CharAchievements.AddProgress(21, 5, this); // Locked & Loaded	
			
			if (gameManagerScript.globalGameType == gameType.PracticeShield)
			{
				goalCount++;
				UpdateGoalLimit(goalCount);
			}
		}
	}

	public virtual void PreSpawn()
	{
		if (!isOverride)
		{
			// Starts at a random start platform and steps forward, wrapping around, up to
			// globalCharCount times. It stops at the first one with no goat within half a jump.
			startPos = Random.Range(0, gameManagerScript.startPlatforms.Length);
			
			// find unoccupant platform
			for (int i = 0; i < gameManagerScript.globalCharCount; i++)
			{
				playerColliders = Physics.OverlapSphere(gameManagerScript.startPlatforms[startPos].position + jumpOffset, jump/2, playerLayer);
				if(playerColliders.Length == 0)
					break;
				// If every tried platform is occupied, the last one tried is used.
				startPos++;
				startPos %= gameManagerScript.startPlatforms.Length;
			}
			
			isSpawn = true;
			Spawn(startPos);
		}
	}

	public virtual void Spawn(int inPos)
	{
		// Respawning always drops back to the base level.
		EvolvePlayer(0);
		targetPlatform = gameManagerScript.startPlatforms[inPos].position;
		currentPlatform = targetPlatform;
		if (isHuman)
			StartCoroutine(ShowPaths(targetPlatform));
		
		transform.position = gameManagerScript.startPlatforms[inPos].position;
		SetOutwardDirection();

		// Releases the goal slot if this goat held it.
		if (gameManagerScript.shootCtrlScript && gameManagerScript.shootCtrlScript.goatOnTop == this)
			gameManagerScript.shootCtrlScript.goatOnTop = null;
		
		wasOnGoal = false;
		// One second of blinking invincibility follows every spawn.
		StartCoroutine(DelayedInvinciblity(1));
		playerMeshScript.charAnimation.Play("Jump 01");
		charWeapon = savedWeapon;
		playerShield.BlockRestore();
		Revive();
		KillingSpree(0);
		playerSkill.Reset();
		isAttacked = false;
		prevTriggerCollider = null;
		prevShotCollision = string.Empty;
		SlowDownReset();
		StuckReset();
		
		PlayAudio((int)audioGoatIndex.Spawn, 0.5f);
	}

	public virtual void Revive()
	{
		// Un-parents the goat from any moving platform and restores its control, speed, effects
		// and flags.
		transform.parent = null;
		
		if (playerCameraScript)
		{
			playerCameraScript.UpdateTutorial(1);
			playerCameraScript.imgTutorials[(int)imgTutorialIndex.Action].gameObject.SetActive(false);
			RazerX.ActiveControlColor(playerCameraScript.screenNum, 4, false);
			playerCameraScript.recoverNumber.gameObject.SetActive(false);
		}
		
		isOnGoal = false;
		isAlive = true;
		isMoving = false;
		isAction = false;
		isActionActive = false;
		hasCtrl = true;
		aiIsMovingPlatform = false;
		
		playerAttack.TrailOff();
		playerAttack.AttackOff();
		
		speedBoost = defaultSpeed;
		speed = defaultSpeed;
		fxSpeed.SetActive(false);
		fxDamage.SetActive(false);
		
		// Physics is turned off again, so movement is fully driven by transform code.
		rigidComponent.isKinematic = true;
		playerShield.shieldMeshRenderer.transform.localPosition = playerShield.shieldMeshRenderer.transform.localPosition.With(y : 0);
		// Any shield is cleared.
		shield = 0;
		if (goatMarkerLookout)
			goatMarkerLookout.SetActive(true);
	}

	public virtual IEnumerator DelayedInvinciblity(float inTime)
	{
		// The trigger capsules are off while blinking, so no goat can hit this one.
		Vincible(false);
		float startTime = Time.time;
		while (Time.time < startTime + inTime)
		{
			// invinsiblity mesh blink
			yield return new WaitForSeconds(0.075f); // On Time
			playerMeshScript.ShowMesh(false);
			// The off gap shrinks as time runs out: with 1 second left it is 1/50 + 0.02 = 0.04
			// seconds.
			yield return new WaitForSeconds(((startTime + inTime)-Time.time)/50+0.02f); //Off Time
			playerMeshScript.ShowMesh(true);
		}
		playerMeshScript.ShowMesh(true);
		Vincible(true);
	}

	public virtual void Vincible(bool inBool)
	{
		// Both triggers switch together.
		triggerComponents[0].enabled = inBool;
		triggerComponents[1].enabled = inBool;
	}

	public virtual IEnumerator ResetTriggerCollider(int inTime)
	{
		// After the wait, the same trigger can start a hit check again.
		yield return new WaitForSeconds(inTime);
		prevTriggerCollider = null;
	}

	// Hit Other Player
	public virtual void OnTriggerEnter(Collider other)
	{
		// Each trigger is processed once per 2-second window.
		if ((other.gameObject.tag == "PlayerTrigger")
		    && other != prevTriggerCollider)
		{
			prevTriggerCollider = other;
			StartCoroutine(ResetTriggerCollider(2));
			// The trigger's parent carries the other goat's Player component.
			Player otherPlayer = (Player)other.transform.parent.gameObject.GetComponent(typeof(Player));
			if (otherPlayer 
			    && otherPlayer.isAlive) 
			{
				if (teamNum < 0 || teamNum != otherPlayer.teamNum)
				{
					if (gameManagerScript.globalGameType == gameType.Online)
					{
						if (photonView.isMine)
						{
							// Online, the owner sends the opponent its own verdict and also
							// records the verdict from this side.
							otherPlayer.OnlineHitPlayer(playerNum, otherPlayer.HitCheck(playerNum));
							
							onlineHitPlayerNum = otherPlayer.playerNum;
							// This goat's own verdict is stored for the pairing done in
							// OnlineHitPlayer.
							onlineHitPlayerResult = HitCheck(otherPlayer.playerNum);
						}
					}
					else
					{
						HitPlayer(otherPlayer.playerNum);
					}
				}
			}
		}
		
		// Collect Coins
		if (other.gameObject.layer == LayerMask.NameToLayer("Collect")
		    && !string.Equals(other.gameObject.name, prevCollect))
		{
			// Items and weapons are picked up once per name, and weapons only with empty hands.
			prevCollect = other.gameObject.name;
			CollectAdd(other.gameObject);
		}

		// Weapons
		if (other.gameObject.layer == LayerMask.NameToLayer("Weapon")
		    && !string.Equals(other.gameObject.name, prevWeaponPickup)
		    && !playerWeapon.weapon)
		{
			// Hands the weapon to this goat and re-arms the drop guard.
			prevWeaponPickup = other.gameObject.name;
			Weapon weaponScript = (Weapon)other.GetComponent(typeof(Weapon));
			weaponScript.PickUp(this);
			isWeaponDrop = false;
		}
	}

	public virtual void OnlineHitPlayer(int otherPlayerNum, bool inResult)
	{
		// player mod correction. override kills less than bumps
		if (otherPlayerNum >= 0)
		{
			// The first call for an opponent stores its verdict. A second call for the same
			// opponent either fires KillOpponent over RPC with the agreed winner or clears the
			// pending hit.
			if (firstHitPlayerNum == otherPlayerNum)
			{
				if (firstHitBool == inResult)
				{
					// A true verdict makes this goat the winner; otherwise the opponent's view
					// sends the kill.
					if (firstHitBool)
						photonView.RPC("KillOpponent", PhotonTargets.All, otherPlayerNum);
					else
						gameManagerScript.playerScripts[otherPlayerNum].photonView.RPC("KillOpponent", PhotonTargets.All, playerNum);
				}
				else
				{
					// Disagreeing verdicts cancel the hit.
					onlineHitPlayerNum = -1;
				}
				
				firstHitPlayerNum = -1;
			}
			else
			{
				// The first report for this opponent is kept until its pair arrives.
				firstHitBool = inResult;
				firstHitPlayerNum = otherPlayerNum;
			}
		}

		else
			onlineHitPlayerNum = -1;
	}

	public virtual void HitPlayer(int otherPlayerNum)
	{
		// Both goats must be alive; HitCheck picks the winner, who then kills the loser.
		if(isAlive && gameManagerScript.playerScripts[otherPlayerNum].isAlive)
		{
		    if (HitCheck(otherPlayerNum))
				KillOpponent(otherPlayerNum);
			else
				gameManagerScript.playerScripts[otherPlayerNum].KillOpponent(playerNum);
		}
	}

	public virtual bool HitCheck(int otherPlayerNum)
	{
		bool result;
		// Returns true when this goat wins the bump. The goal decides first when both target the
		// same platform, then shield 2, attack trails, shield level, attacking, action, moving,
		// and finally jump time.
		if (targetPlatform == gameManagerScript.playerScripts[otherPlayerNum].targetPlatform)
		{
			if (isOnGoal)
				result = false;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].isOnGoal)
				result = true;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].shield == 2)
				result = false;
			else
			if (shield == 2)
				result = true;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].playerAttack.AttackTrailLength > 0)
				result = false;
			else
			if (playerAttack.AttackTrailLength > 0)
				result = true;
			else
			if (shield < gameManagerScript.playerScripts[otherPlayerNum].shield)
				result = false;
			else
			if (shield > gameManagerScript.playerScripts[otherPlayerNum].shield)
				result = true;
			else
			if (!isAttacking && gameManagerScript.playerScripts[otherPlayerNum].isAttacking)
				result = false;
			else
			if (isAttacking && !gameManagerScript.playerScripts[otherPlayerNum].isAttacking)
				result = true;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].isActionActive)
				result = false;
			else
			if (isActionActive)
				result = true;
			else
			if (!isMoving)
				result = false;
			else
			if (!gameManagerScript.playerScripts[otherPlayerNum].isMoving)
				result = true;
			else
			if (targetPlatform == gameManagerScript.playerScripts[otherPlayerNum].targetPlatform)
			{
				// With the same target, the earlier jumper loses.
				if (jumpTime<gameManagerScript.playerScripts[otherPlayerNum].jumpTime)
					result = false;
				else
					result = true;
			}
			else
			{
				if (jumpTime>gameManagerScript.playerScripts[otherPlayerNum].jumpTime)
					result = false;
				else
					result = true;
			}
		}
		else
		{
			// Same ladder as above, without the goal checks.
			if (gameManagerScript.playerScripts[otherPlayerNum].shield == 2)
				result = false;
			else
			if (shield == 2)
				result = true;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].playerAttack.AttackTrailLength > 0)
				result = false;
			else
			if (playerAttack.AttackTrailLength > 0)
				result = true;
			else
			if (shield < gameManagerScript.playerScripts[otherPlayerNum].shield)
				result = false;
			else
			if (shield > gameManagerScript.playerScripts[otherPlayerNum].shield)
				result = true;
			else
			if (!isAttacking && gameManagerScript.playerScripts[otherPlayerNum].isAttacking)
				result = false;
			else
			if (isAttacking && !gameManagerScript.playerScripts[otherPlayerNum].isAttacking)
				result = true;
			else
			if (gameManagerScript.playerScripts[otherPlayerNum].isActionActive)
				result = false;
			else
			if (isActionActive)
				result = true;
			else
			if (!isMoving)
				result = false;
			else
			if (!gameManagerScript.playerScripts[otherPlayerNum].isMoving)
				result = true;
			else
			if (targetPlatform == gameManagerScript.playerScripts[otherPlayerNum].targetPlatform)
			{
				if (jumpTime<gameManagerScript.playerScripts[otherPlayerNum].jumpTime)
					result = false;
				else
					result = true;
			}
			else
			{
				// With different targets, the goat with the later jump loses.
				if (jumpTime>gameManagerScript.playerScripts[otherPlayerNum].jumpTime)
					result = false;
				else
					result = true;
			}
		}
		
		return result;
	}

	public virtual void LoadHit()
	{
		// One hit effect is created per goat and parented to it, then reused for every hit.
		fxHit = (GameObject)Instantiate(this.hitPrefab[0], transform.position, transform.rotation);
		fxHit.name = this.hitPrefab[0].name;
		fxHit.transform.parent = gameObject.transform;
		fxHitComponent = (Effects)fxHit.GetComponent(typeof(Effects));
	}

	[PunRPC]
	public virtual void KillOpponent(int otherPlayerNum)
	{
		// Any pending online verdicts on both goats are cleared first.
		onlineHitPlayerNum = -1;
		gameManagerScript.playerScripts[otherPlayerNum].onlineHitPlayerNum = -1;
		// Only a contact where both goats are alive scores. The loser's KillSelf below runs in
		// every case.
		if (isAlive && gameManagerScript.playerScripts[otherPlayerNum].isAlive)
		{
			// Platform Hit
			if (isHuman && !isOverride)
			{
				PlayAudio((int)audioGoatIndex.Hit, 1.0f);
				charRecs[(int)recIndex.PlayerHits]++;
				
				// Hit Opponent First
				if(currentPlatform == gameManagerScript.goalPlatform.position)
					CharAchievements.AddProgress(5, 3, this); // King Killer
			}
			
			// A hit-and-kill needs attacking, evolution, a stronger shield, or an opponent on the
			// goal; anything else is a head bonk worth 1.
			if (isAttacking 
			    || evoState >= 1 
			    || shield > gameManagerScript.playerScripts[otherPlayerNum].shield
			    || gameManagerScript.playerScripts[otherPlayerNum].isOnGoal) // Hit & Kill
			{
				// Multiple Hit Attempt So Turn off before final
				fxHit.SetActive(true);
				// The effect is switched off before restarting it, so back-to-back hits replay it.
				fxHitComponent.off();
				StartCoroutine(fxHitComponent.on());
				gameManagerScript.playerScripts[otherPlayerNum].fxDamage.SetActive(true);
				gameManagerScript.playerScripts[otherPlayerNum].isAttacked = true;
				PlayAudio((int)audioGoatIndex.HitAttack, 1);
				KillsCount(2);
				// Two hits during one attack earn an achievement; attackHitCount is not reset
				// here.
				if (playerAttack.isActive)
				{
					StageAchievement(4, this); // Band Together
					attackHitCount++;
					if (attackHitCount >= 2)
						CharAchievements.SetProgress(8, this); // Two for One
				}
				
				if (isBlocking)
				{
					CharAchievements.AddProgress(23, 5, this); // Holden
					StageAchievement(6, this); // Activate Shield
				}
			}
			else // Head Bonk
			{
				KillsCount(1);
				fxHeadbutt.SetActive(false);
				fxHeadbutt.SetActive(true);
			}
			
			// King Captured
			if (gameManagerScript.playerScripts[otherPlayerNum].isKing)
			{
				// The crown moves from a captured king to this goat.
				gameManagerScript.playerScripts[otherPlayerNum].isKing = false;
				
				// Crown Moves to current
				StartCoroutine(gameManagerScript.crownScript.MoveTo(playerNum));
			}
		}
		// Both goats lose their shields: this one here, and the loser through KillSelf, which sets
		// it to -1.
		shield = 0;
		gameManagerScript.playerScripts[otherPlayerNum].KillSelf();
	}

	public virtual void KillSelf()
	{
		// The jump clip plays as the goat is knocked away.
		playerMeshScript.charAnimation.Play("Jump 01");
		PlayAudio(Random.Range(-1, 3), 0.6f);
		isAlive = false;
		
		recoveryAttempts = 0;
		platformHitCount = 0;
		recoveryState = -1;
		// A shield of -1 means weapons ignore the dead goat, since their check needs a shield of
		// exactly 0.
		shield = -1;
		timeOut = Time.fixedTime;

		KillingSpree(0);
		
		// LED
		if (razerX)
			razerX.ExplodeControls(0);
	}

	public virtual void StageAchievement(int inStage, Player inPlayer)
	{
		// Counts only below God difficulty, for tasks not yet done, on stages not yet complete.
		if (PlayerDataX.difficultyLevel != difficultyIndex.God 
			&& !StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, inStage] 
			&& !StageAchievements.isComplete[(int)PlayerDataX.difficultyLevel]
		   )
		{
			int stageCount = StageAchievements.AddCounter(inStage, inPlayer);
			// Reaching the stage total unlocks the stage. Otherwise the notice replaces <N> with
			// the count still needed, for example 5 - 3 gives "2".
			if (stageCount >= StageAchievements.totals[(int)PlayerDataX.difficultyLevel, inStage])
			{
				gameManagerScript.ShowTopNotice(LanguageX.GetText("Text Stage Unlocked"));
				StageAchievements.isComplete[(int)PlayerDataX.difficultyLevel] = true;
			}
			else
			if (stageCount > 0)
				gameManagerScript.ShowTopNotice(LanguageX.GetText("Text Stage Challenge "+inStage).Replace("<N>", 
					(StageAchievements.totals[(int)PlayerDataX.difficultyLevel, inStage]-StageAchievements.counters[(int)PlayerDataX.difficultyLevel, inStage]).ToString()).ToUpper());
		}
	}


}
