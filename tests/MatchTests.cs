using System.Linq;
using System.Reflection;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Color = Corale.Colore.Core.Color;

// The match jobs: their scenes are engine scenes with no set-up, so each test builds only what the code reads.
public class MatchTests : EngineTest
{
	/// <summary>
	/// The object starts inactive, so the component's Awake, OnEnable and Start wait until the test
	/// has filled its fields and calls SetActive(true).
	/// </summary>
	static T Off<T>(string name) where T : Component { var go = new GameObject(name); go.SetActive(false); return go.AddComponent<T>(); }
	/// <summary>
	/// GetField with NonPublic finds no private field declared on a base class, so the object must
	/// be of the type that declares the field; an unknown name makes GetField return null and
	/// SetValue then throws.
	/// </summary>
	static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value); }

	// A stage's GameManager, already loaded (its Load needs the stage's art), and its players, as OnGameStart leaves them.
	static GameManager Manager(int stage, params Player[] players)
	{
		// The object is named from GameData.stageNames, so stage must be a valid index into that
		// array.
		GameManager gm = Off<GameManager>(GameData.stageNames[stage]);
		gm.isLoaded = true;
		gm.globalStageSelect = stage;
		gm.playerScripts = players;
		gm.playerCameraScripts = new PlayerCamera[0];
		gm.globalCharCount = players.Length;
		// Human players are typed "Human" and all others "CPU", in the order the players were
		// passed.
		gm.globalCharTypes = players.Select(p => p.isHuman ? "Human" : "CPU").ToArray();
		// Activated only after every field is set, so the manager's start-up code sees it
		// complete.
		gm.gameObject.SetActive(true);
		return gm;
	}

	static Player Player(string name, bool human = false) { Player p = Off<Player>(name); p.charName = name; p.isHuman = human; return p; }

	// The results that the match's end shows: the main camera's stats menu and its labels.
	static GameManager Stats(GameManager gm)
	{
		LanguageX.LoadLanguage();
		gm.mainCameraScript = Off<MainCamera>("Main Camera");
		gm.mainCameraScript.menuStats = new GameObject("Stats");
		gm.mainCameraScript.titleGuiLabel = gm.mainCameraScript.gameObject.AddComponent<TextMesh>();
		gm.mainCameraScript.scoresGuiLabel = new GameObject("Scores").AddComponent<TextMesh>();
		// statsAnimation is private, hence Set.
		Set(gm, "statsAnimation", gm.mainCameraScript.menuStats.AddComponent<Animation>());
		return gm;
	}

	[Fact]
	public void TutorialTeachesDismountThenAttackUntilDoneThenGoesInOrder()
	{
		TutorialManager.playTutorial = -1;
		TutorialManager tutor = Off<TutorialManager>("Tutorial");
		// Each call loads the next lesson and reports its number.
		int Next() { tutor.LoadTutorial(); return tutor.tutorNum; }
		// With no lesson finished the order runs 0, 1, 5; once Dismount is done the next is 3, and
		// once Attack is done the rest run 4 to 8 and then wrap back to 0 and 1.
		Assert.Equal(new[] { 0, 1, 5 }, new[] { Next(), Next(), Next() });
		// Six calls to Counter with 5 are enough for IsDone to report the lesson finished.
		for (int i = 0; i < 6; i++) TutorialManager.Counter("Dismount", 5);
		Assert.True(TutorialManager.IsDone("Dismount"));
		Assert.Equal(3, Next());
		for (int i = 0; i < 6; i++) TutorialManager.Counter("Attack", 5);
		Assert.Equal(new[] { 4, 5, 6, 7, 8, 0, 1 }, Enumerable.Range(0, 7).Select(i => Next()).ToArray());
	}

	/// <summary>
	/// Overrides Start without calling the base, so activation reads the pads, loads the stage and
	/// starts the AI and nothing else.
	/// </summary>
	class MiniGame : MiniGameManager { public override void Start() { GamepadX.LoadJoysticks(); LoadStage(); PlayAI(); } }

	[Fact]
	public void MiniGameSavesTheFiringOrderAsCharacterOrder()
	{
		GameData.charTypes = new[] { "Human", "Human", "Human", "Human" };
		GameManager gm = Off<GameManager>("MiniGame");
		// Four start platforms and four players, one for each controller.
		gm.startPlatforms = Enumerable.Range(0, 4).Select(i => new GameObject("start " + i).AddComponent<ActionPlatform>().transform).ToArray();
		gm.playerScripts = Enumerable.Range(0, 4).Select(i => Player("P" + i)).ToArray();
		foreach (Player p in gm.playerScripts) (p.playerMeshScript = p.gameObject.AddComponent<PlayerMesh>()).charAnimation = p.gameObject.AddComponent<Animation>();
		MiniGame mini = Off<MiniGame>("MiniGameManager");
		mini.gameManager = gm;
		mini.smokeFX = gm.startPlatforms.Select(t => t.gameObject.AddComponent<ParticleSystem>()).ToArray();
		mini.placeImages = gm.startPlatforms.Select(t => t.gameObject.AddComponent<Image>()).ToArray();
		mini.placeAnims = gm.startPlatforms.Select(t => t.gameObject.AddComponent<Animation>()).ToArray();
		mini.prizeSprites = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
		mini.labelCounter = mini.gameObject.AddComponent<Text>();
		// Players 1 and 2 on keyboards 0 and 1, 3 and 4 on pads 3 and 4 (Top is this pad's button 3), as the character select saved them.
		Input.joystickNames = new[] { "", "", "Controller (XBOX 360 For Windows)", "Controller (XBOX 360 For Windows)" }; GamepadX.joystickCount = 0;
		// ControllerType plus the player index holds each player's saved controller kind, written
		// before the mini-game starts so its Start reads it.
		for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("ControllerType" + i, (int)new[] { controllerIndex.KB0, controllerIndex.KB1, controllerIndex.XBox, controllerIndex.XBox }[i]);
		mini.gameObject.SetActive(true);
		// Players fire in the order 2, 0, 3, 1: keyboard players press their Top key by name and
		// pad players their pad's button 3 (joysticks 3 and 4). Three frames between presses keep
		// each press on its own frames.
		foreach (int i in new[] { 2, 0, 3, 1 }) { Input.Press(i < 2 ? "KB" + i + "_" + GamepadX.JoystickToKeyboard(buttonIndex.Top) : "joystick " + (i + 1) + " button 3"); Frames(3); }
		Seconds(1.5f);
		// Input and controller state go back to none, so later tests see no pads or keyboards.
		Input.joystickNames = new string[0]; GamepadX.ResetControllers();
		GamepadX.keyboardIDs = new[] { -1, -1, -1, -1 };
		// The saved order is the firing order, and the place images follow it: prize 0 for player
		// 2, who fired first, and prize 3 for player 1, who fired last.
		Assert.Equal(new[] { 2, 0, 3, 1 }, PlayerPrefsX.GetIntArray("CharacterOrder"));
		Assert.Same(mini.prizeSprites[0], mini.placeImages[2].sprite);
		Assert.Same(mini.prizeSprites[3], mini.placeImages[1].sprite);
	}

	[Fact]
	public void ResultsRankByGoalThenKillsAndTallyTheWinnerOnTheGoal()
	{
		Player al = Player("Al"), bea = Player("Bea", true), cy = Player("Cy");
		al.kills = 3; cy.kills = 5; bea.goalTargetNum = 1; bea.isOnGoal = true;
		GameManager gm = Stats(Manager(1, al, bea, cy));
		gm.GameFinished();
		Assert.True(gm.isGameOver);
		// Only the place and name fields of each scores line are compared. The goal holder ranks
		// first despite having no kills, then 5 kills before 3.
		Assert.Equal(new[] { "1st\tBea", "2nd\tCy", "3rd\tAl" }, gm.mainCameraScript.scoresGuiLabel.text.Split('\n').Take(3).Select(l => string.Join("\t", l.Split('\t').Take(2))));
		// CharacterOrder lists player indices by rank, and PlayerWins counts one win for index 1
		// only, across five slots.
		Assert.Equal(new[] { 1, 2, 0 }, PlayerPrefsX.GetIntArray("CharacterOrder"));
		Assert.Equal(new[] { 0, 1, 0, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerWins"));
	}

	// Job 11: King ends when a player has held the goal for its time limit, Treasure when the delivered total reaches the goal count.
	[Fact]
	public void HoldingTheGoalToTheLimitOrDeliveringTheGoalCountEndsTheMatch()
	{
		Player king = Player("King");
		(king.playerMeshScript = king.gameObject.AddComponent<PlayerMesh>()).charAnimation = king.gameObject.AddComponent<Animation>();
		// goalTimeLimit is private; 31 is the 30 s match plus the 1 that Load adds.
		king.isOnGoal = true; king.goalTargetNum = 30; Set(king, "goalTimeLimit", 31f);
		// One more second on the goal of a 30 s match (Load adds 1 to the limit); it runs before the manager is up, whose Start begins a new round.
		Seconds(1.1f);
		GameManager gm = king.gameManagerScript = Stats(Manager(1, king));
		// A single timer update must find the held time past the limit and end the match.
		king.GoalTimerUpdate();
		Assert.True(gm.isGameOver);

		Player hoard = Player("Hoard");
		gm = hoard.gameManagerScript = Stats(Manager(1, hoard));
		GameCollectManager store = gm.gameCollectManager = Off<GameCollectManager>("Collect");
		// Only the goal storage and the starting total (addItems) are set on the store.
		store.goalStorage = store.transform; store.totalItems = store.addItems;
		hoard.collectCounter = hoard.gameObject.AddComponent<TextMesh>();
		// Room for one full load of maxCarryItems.
		hoard.collects = new Collect[store.maxCarryItems];
		// No frames pass between loads, so each delivery counts in the part of CollectGoal that
		// StartCoroutine runs at once. The match must still be running before each of the three
		// loads and be over after the third.
		for (int s = 0; s < 3; s++) { Assert.False(gm.isGameOver); hoard.collectNum = store.maxCarryItems; hoard.StartCoroutine(hoard.CollectGoal()); }
		Assert.True(gm.isGameOver);
	}

	[Fact]
	public void PauseMenuTogglesAreSaved()
	{
		GameManager gm = Manager(1);
		AudioPlayer audio = Off<AudioPlayer>("Main Camera");
		audio.audioPrefabs = Enumerable.Range(0, 3).Select(i => audio.gameObject.AddComponent<AudioSource>()).ToArray();
		audio.soundPrefabs = new AudioClip[19];
		audio.musicPrefabs = new AudioClip[10];
		MainCamera cam = audio.gameObject.AddComponent<MainCamera>();
		cam.clearCamera = new GameObject("Clear").AddComponent<Camera>();
		cam.soundToggle = new GameObject("Toggle Sound").AddComponent<Toggle>();
		cam.musicToggle = new GameObject("Toggle Music").AddComponent<Toggle>();
		cam.tutorialToggle = new GameObject("Toggle Tutorial").AddComponent<Toggle>();
		cam.cpuToggle = new GameObject("Toggle CPU").AddComponent<Toggle>();
		gm.globalStageSelect = -1;
		audio.gameObject.SetActive(true);
		// OnToggle is called by hand after each toggle is switched off, so the four keys checked
		// next must exist and read false.
		foreach (Toggle t in new[] { cam.soundToggle, cam.musicToggle, cam.tutorialToggle, cam.cpuToggle }) { t.isOn = false; cam.OnToggle(t); }
		foreach (string key in new[] { "AudioSoundOn", "AudioMusicOn", "TutorialOn", "ShowCPUScreen" })
			Assert.True(PlayerPrefs.HasKey(key) && !PlayerPrefsX.GetBool(key), key);
		// Switching one back on saves true, showing the saved value follows the toggle rather than
		// being fixed at false.
		cam.cpuToggle.isOn = true; cam.OnToggle(cam.cpuToggle);
		Assert.True(PlayerPrefsX.GetBool("ShowCPUScreen"));
	}

	[Fact]
	public void BossComesOnGodAndOnTheBossStagesAndAiRisesWithGamesAndFallsWithLosses()
	{
		StageAchievements.Load();
		CharAchievements.Load();
		// Reports whether GetBossStage made the match two characters, the second a Boss whose
		// saved Accessory entry is "10".
		bool Boss(difficultyIndex level, int stage)
		{
			PlayerDataX.difficultyLevel = level;
			GameManager gm = Manager(stage, Player("Ann", true));
			Set(gm, "isHumanAvailable", true);
			gm.GetBossStage();
			return gm.globalCharCount == 2 && gm.globalCharTypes[1] == "Boss" && PlayerDataX.GetData(1)[(int)charIndex.Accessory] == "10";
		}
		// God difficulty brings the boss on stage 1, and stages 2 and 8 bring one even at lower
		// levels.
		Assert.True(Boss(difficultyIndex.God, 1));
		Assert.True(Boss(difficultyIndex.Beginner, 2));
		Assert.True(Boss(difficultyIndex.Advanced, 8));
		// Difficulty goes back to Beginner for the tests that follow.
		PlayerDataX.difficultyLevel = difficultyIndex.Beginner;

		// The AI level rises by one every 5 games (the demo counts 1 stage done), plus 0..2, and drops after losses.
		Player cpu = Player("CPU");
		// Samples LoadDifficulty 200 times for the given game and loss counts and returns the
		// distinct levels, sorted; 200 draws make missing one of three random offsets very
		// unlikely.
		int[] Levels(int games, int losses) { GameManager.gameCount = games; GameManager.lossTally = losses; return Enumerable.Range(0, 200).Select(i => cpu.LoadDifficulty()).Distinct().OrderBy(l => l).ToArray(); }
		Assert.Equal(new[] { 0, 1, 2 }, Levels(0, 0));
		// With 10 games the levels are 2 to 4, and with 40 games only 6, so the level tops out
		// there. One loss brings 10 games back to 0 to 2, and with 0 games to 0 alone.
		Assert.Equal(new[] { 2, 3, 4 }, Levels(10, 0));
		Assert.Equal(new[] { 6 }, Levels(40, 0));
		Assert.Equal(new[] { 0, 1, 2 }, Levels(10, 1));
		Assert.Equal(new[] { 0 }, Levels(0, 1));
		// Static counters are reset so other tests start from zero games and losses.
		GameManager.gameCount = GameManager.lossTally = 0;
	}

	[Fact]
	public void RestartingABossRoundFromThePauseMenuKeepsOneBoss()
	{
		PlayerDataX.difficultyLevel = difficultyIndex.God;
		GameData.charTypes = new[] { "Human" }; GameData.charCount = 1;
		GameManager gm = Stats(Manager(1));
		gm.globalCharTypes = GameData.charTypes; gm.globalCharCount = 1;
		// The new-challenger label reuses the title label, so that a label exists.
		gm.mainCameraScript.newChallengerLabel = gm.mainCameraScript.titleGuiLabel;
		Set(gm, "audioPlayer", Off<AudioPlayer>("Audio"));
		Set(gm, "isHumanAvailable", true);
		gm.GetBossStage();
		// Restart after GetBossStage must keep the list at Human and Boss, with no second Boss
		// appended.
		gm.Restart();
		PlayerDataX.difficultyLevel = difficultyIndex.Beginner;
		Assert.Equal(new[] { "Human", "Boss" }, gm.globalCharTypes);
	}

	[Fact]
	public void ChatSendsTheLineAndAutoBotStopBotHandThePlayerToTheAi()
	{
		Player me = Player("Me", true);
		me.playerCtrlScript = Off<PlayerCtrl>("Player_Ctrl 0");
		OnlinePlayerMessage chat = new GameObject("Online Message").AddComponent<OnlinePlayerMessage>();
		chat.photonView = chat.gameObject.AddComponent<PhotonView>();
		chat.playerCamera = Off<PlayerCamera>("Player Camera");
		chat.playerCamera.playerScript = me;
		chat.sendText = new GameObject("Send").AddComponent<Text>();
		chat.receiveText = new GameObject("Receive").AddComponent<Text>();
		// Say opens typing, types the line with a newline, presses return and lets two frames pass
		// so the line is sent.
		void Say(string line) { chat.StartCoroutine(chat.StartTyping()); Input.Type(line + "\n"); Input.Press("return"); Frames(2); }
		// AutoBot hands the player to the AI (isNpc); StopBot gives it back with its controls
		// enabled again.
		Say("AutoBot");
		Assert.True(me.isNpc);
		Say("StopBot");
		Assert.False(me.isNpc);
		Assert.True(me.playerCtrlScript.isCtrlEnabled);
		// Both sent lines also end up in the local received text, joined by a newline.
		Assert.Equal("AutoBot\nStopBot", chat.receiveText.text);
	}

	[Fact]
	public void DemoShowsStageChallengesAndOpensOnlyStageZero()
	{
		LanguageX.LoadLanguage();
		StageAchievements.Load();
		CharAchievements.Load();
		// In the demo, stage 0's first task has no description, while the others show progress,
		// the goal and a DEMO tag.
		Assert.Equal(string.Empty, StageAchievements.descriptions[0, 0]);
		Assert.Equal("0 / 10\n\nWin 10 times on this stage\nDEMO", StageAchievements.descriptions[0, 2]);
		Assert.Equal("0 / 1\n\nWin 1 times as King\nDEMO", StageAchievements.descriptions[2, 2]);
		// Only stage 0's first task counts as completed, and all nine character counters are saved
		// as 100.
		Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(s => StageAchievements.completedTasks[0, s]));
		Assert.Equal(Enumerable.Repeat(100, 9), PlayerPrefsX.GetIntArray("CharAchievementCounters"));
	}

	/// <summary>
	/// A player whose mesh has an animation set, which players that move or act need.
	/// </summary>
	static Player Animated(string name) { Player p = Player(name); (p.playerMeshScript = p.gameObject.AddComponent<PlayerMesh>()).charAnimation = p.gameObject.AddComponent<Animation>(); return p; }

	// A player of the named clan with its skill loaded as Player.Load does; the skill prefab is art, so its SkillElement
	// and collider are added here.
	static PlayerSkill Skill(string clan)
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/Skills/" + clan, typeof(GameObject));
		// If the prefab already has a SkillElement from an earlier call, nothing is added, so
		// repeated calls leave one element and one collider on it.
		if (!prefab.GetComponent<SkillElement>()) { prefab.AddComponent<SkillElement>(); new GameObject("Collider", typeof(SphereCollider)).transform.parent = prefab.transform; }
		Player p = Animated(clan);
		// The clan must be one of the stage names; otherwise IndexOf gives -1.
		p.charClan = System.Array.IndexOf(GameData.stageNames, clan);
		PlayerSkill skill = p.playerSkill = new GameObject("Skill").AddComponent<PlayerSkill>();
		skill.playerScript = p;
		skill.usedSkillsParent = new GameObject("Used Skills").transform;
		(skill.skillBar = Off<GUIBar>("Skill Bar")).barIndicator = new GameObject("Indicator");
		new GameObject("Prefab").transform.parent = (skill.skillCount = new GameObject("Skill Count").AddComponent<GUIStrikeCount>()).transform;
		// Skills load only after every field they read is set.
		skill.LoadSkills();
		return skill;
	}

	[Fact]
	public void TheClocksOneHealIsLoadedAtSpawnAndCountedSpentOnceUsed()
	{
		PlayerSkill clock = Skill("Clock");
		clock.Reset();
		clock.Skill();
		Frames(2);
		// After Reset, one use and two frames, currentNum equals total: the single heal is counted
		// as spent.
		Assert.Equal(clock.total, clock.currentNum);
	}

	[Fact]
	public void ASecondSkillPressDuringTheAnimationLosesNoMine()
	{
		PlayerSkill candy = Skill("Candy");
		candy.Reset();
		// Two presses in one frame, then two more each followed by two frames. Three elements must
		// have left the skill's transform (been placed), so the doubled press places one mine and
		// loses none.
		candy.Skill(); candy.Skill(); Frames(2);
		candy.Skill(); Frames(2);
		candy.Skill(); Frames(2);
		Assert.Equal(3, candy.skillElementScripts.Count(e => e.transform.parent != candy.transform));
	}

	[Fact]
	public void APooledBlastStartsItsNextUseWithTheCollidersRadius()
	{
		SkillElement ice = Skill("Ice").skillElementScripts[0];
		Set(ice, "isLoaded", true);
		ice.animComponent = ice.gameObject.AddComponent<Animation>();
		ice.gameObject.SetActive(true);
		// After four seconds the blast has put itself away.
		Seconds(4f);
		Assert.False(ice.gameObject.activeSelf);
		ice.gameObject.SetActive(true);
		// Shown again, its child SphereCollider must be back at radius 0.5.
		Assert.Equal(0.5f, ((SphereCollider)ice.GetComponentInChildren(typeof(SphereCollider))).radius);
	}

	// The goal's cannon as GameManager.Load makes it: ShootCtrl's Awake and Start build its bullets from its prefabs (art, so
	// built here with what the code reads), then the rider on slot 0 mounts.
	static ShootCtrl Cannon(Player rider)
	{
		// Loads the weapon data the cannon reads, from a GameData that stays inactive.
		Off<GameData>("GameData").LoadArmsData();
		Transform prefabs = Off<Transform>("Prefabs");
		GameObject bullet = new GameObject("ShootBullet"), target = new GameObject("ShootTarget"), fx = new GameObject("FX");
		bullet.transform.parent = target.transform.parent = prefabs;
		new GameObject("Ring").transform.parent = target.transform;
		fx.transform.parent = bullet.transform;
		new GameObject("Glow").transform.parent = fx.transform;
		ShootBullet shot = bullet.AddComponent<ShootBullet>();
		shot.audioComponent = bullet.AddComponent<AudioSource>();
		shot.capsuleCollideComponent = bullet.AddComponent<CapsuleCollider>();
		// Both clip lists share one 12-entry array, and both effect lists one array holding the
		// same Effects twelve times.
		shot.audioClipTrails = shot.audioClipExplodes = new AudioClip[12];
		shot.shotTrailComponents = shot.shotExplodeComponents = Enumerable.Repeat(fx.AddComponent<Effects>(), 12).ToArray();
		ShootCtrl ctrl = Off<ShootCtrl>("Shoot_Ctrl");
		ctrl.gameObject.AddComponent<PhotonView>();
		new GameObject("Target Ctrl").transform.parent = ctrl.transform;
		// One shot in total, so shotBulletScripts[0] is the only bullet.
		ctrl.shotObjectPrefab = bullet; ctrl.shotTargetPrefab = target; ctrl.shotTotal = 1;
		GameManager gm = ctrl.gameManagerScript = Off<GameManager>("Stage");
		gm.playerScripts = new[] { rider };
		gm.playerCameraScripts = new PlayerCamera[0];
		ctrl.gameObject.SetActive(true);
		// One frame lets Awake and Start run before LoadAmmo.
		Frames(1);
		ctrl.LoadAmmo(0);
		return ctrl;
	}

	[Fact]
	public void AmmoForAnEmptySlotClearsTheCannon()
	{
		// With a null rider on slot 0, LoadAmmo must leave the first target control hidden.
		ShootCtrl ctrl = Cannon(null);
		Assert.False(ctrl.targetCtrls[0].activeSelf);
	}

	[Fact]
	public void TheCannonReadsTheWeaponsDecimalsInAnyLocale()
	{
		ShootCtrl ctrl = Cannon(Animated("Rider"));
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// The culture uses a comma as the decimal separator only around the shot and is restored
		// in finally. The bullet radius must still come out as 0.5, as it would if the weapon's
		// decimals were read with a culture-independent format.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try { ctrl.Shooting(new Vector3(0, 0, 60)); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal(0.5f, ctrl.shotBulletScripts[0].capsuleCollideComponent.radius);
	}

	[Fact]
	public void GameOverReturnsABulletInFlightOnce()
	{
		ShootCtrl ctrl = Cannon(Animated("Rider"));
		// The shot flies for half a second, the match ends, and six more seconds pass. The bullet
		// must return without exploding and the cannon's single shot be available again, counted
		// once.
		ctrl.Shooting(new Vector3(0, 0, 60));
		Seconds(0.5f);
		ctrl.gameManagerScript.GameFinished();
		Seconds(6f);
		Assert.False(ctrl.shotBulletScripts[0].isExploded);
		Assert.Equal(1, ctrl.shotsAvailable);
	}

	[Fact]
	public void CountdownLightsTheGoalHoldersColourAndAHitRipplesThenRestoresTheControls()
	{
		new GameObject("RazerX").AddComponent<RazerX>();
		IKeyboard keyboard = Keyboard.Instance;
		RazerX.AssignControls(0, 0);
		// OnGoal with 1 and 3 leaves number key 2 dark and lights 3 and Escape in blue; with -1
		// and 10, key 9 is dark.
		RazerX.OnGoal(1, 3);
		Assert.Equal(Color.Black, keyboard[Key.D2]);
		Assert.Equal(Color.Blue, keyboard[Key.D3]);
		Assert.Equal(Color.Blue, keyboard[Key.Escape]);
		RazerX.OnGoal(-1, 10);
		Assert.Equal(Color.Black, keyboard[Key.D9]);
		RazerX razer = Find<RazerX>();
		// A hit on player 0 turns G yellow; four seconds later W and G are red again, as the
		// controls were.
		razer.ExplodeControls(0);
		Assert.Equal(Color.Yellow, keyboard[Key.G]);
		Seconds(4f);
		Assert.Equal(Color.Red, keyboard[Key.W]);
		Assert.Equal(Color.Red, keyboard[Key.G]);
	}

	// A stage's number display: a chain of digit atlases under its first child, the number shown at Start.
	static GUINumbers Numbers(float number, int digits)
	{
		GUINumbers numbers = Off<GUINumbers>("Numbers");
		numbers.number = number;
		Transform parent = numbers.transform;
		for (int i = 0; i < digits; i++)
		{
			GameObject digit = new GameObject("Digit " + i);
			// Each digit is a child of the previous one, so the digits nest rather than sit side
			// by side, each starting at local x equal to its index.
			digit.transform.SetParent(parent);
			digit.transform.localPosition = new Vector3(i, 0, 0);
			digit.AddComponent<MeshFilter>(); digit.AddComponent<GUIAtlas>();
			parent = digit.transform;
		}
		numbers.gameObject.SetActive(true);
		// One frame runs Start, which shows the number.
		Frames(1);
		return numbers;
	}

	[Fact]
	public void NumberDisplayPlacesEachDigit()
	{
		GUIAtlas[] digits = Numbers(42, 2).GetComponentsInChildren<GUIAtlas>();
		// For 42, Start leaves the first digit at x 0 and moves the nested second from 1 to local
		// x 0.5.
		Assert.Equal(new[] { 0f, 0.5f }, digits.Select(d => d.transform.localPosition.x));
	}

	[Fact]
	public void NumberDisplayWithOneDigitShowsIt()
	{
		// With one digit, 7 is shown by setting the atlas index to 7.
		Assert.Equal(7, Numbers(7, 1).GetComponentsInChildren<GUIAtlas>()[0].currentIndex);
	}

	// A hit effect: its first child carries the particles and the animation that on() plays.
	static Effects Effect(bool playOnAwake)
	{
		Effects fx = Off<Effects>("FX Hit");
		fx.isPlayOnAwake = playOnAwake;
		GameObject spark = new GameObject("Spark");
		spark.transform.SetParent(fx.transform);
		spark.AddComponent<ParticleSystem>();
		spark.AddComponent<Animation>().clip = new AnimationClip { name = "Spark" };
		fx.gameObject.SetActive(true);
		Frames(1);
		return fx;
	}

	[Fact]
	public void PlayOnAwakeEffectPlaysWhenFirstShown()
	{
		// With play-on-awake on, the Spark child is active after the first frame.
		Assert.True(Effect(true).transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void EffectPlayedAfterStopRunsItsAnimation()
	{
		Effects fx = Effect(false);
		fx.StartCoroutine(fx.on());
		// on() started on an effect that was shown without playing must leave the Spark animation
		// at speed 1.
		Assert.Equal(1f, fx.GetComponentsInChildren<Animation>()[0]["Spark"].speed);
	}

	// The results screen's buttons: an atlas and a label whose renderer is looked up.
	static GUIButton ResultsButton(bool useTextColor)
	{
		GUIButton button = Off<GUIButton>("Btn Next");
		button.guiAtlas = button.gameObject.AddComponent<GUIAtlas>();
		button.gameObject.AddComponent<MeshFilter>();
		// The normal and on frames differ, so the on state can be read from the atlas index.
		button.normalIndex = 1; button.onNormalIndex = 2;
		button.label = new GameObject("Text").AddComponent<TextMesh>();
		button.label.gameObject.AddComponent<MeshRenderer>();
		button.label.transform.SetParent(button.transform);
		button.useTextColor = useTextColor; button.onColor = new UnityEngine.Color(1, 0, 0, 1);
		button.gameObject.SetActive(true);
		return button;
	}

	[Fact]
	public void ResultsButtonWithAnAssignedLabelTakesItsColourWhenEnabled()
	{
		GUIButton button = ResultsButton(true);
		button.OnButtonEnabled(true);
		// With useTextColor set, enabling must apply onColor (red) to the label renderer's
		// material.
		Assert.Equal(new UnityEngine.Color(1, 0, 0, 1), button.label.GetComponent<MeshRenderer>().material.color);
	}

	[Fact]
	public void ButtonOnThenDisabledAndEnabledShowsOn()
	{
		GUIButton button = ResultsButton(false);
		button.OnTouchLoad(true);
		button.OnButtonEnabled(false);
		button.OnButtonEnabled(true);
		// Being on survives being disabled and enabled, and the atlas shows the on frame again.
		Assert.True(button.on);
		Assert.Equal(button.onNormalIndex, button.guiAtlas.currentIndex);
	}

	// A player camera whose highlight list is set before any platform update: the platforms fade in when it renders.
	[Fact]
	public void HighlightCameraLightsItsPlatformsBeforeAnyUpdate()
	{
		GameObject platform = new GameObject("Platform");
		platform.AddComponent<MeshRenderer>();
		GameObject glow = new GameObject("Highlight");
		glow.transform.SetParent(platform.transform);
		HighlightCamera highlight = Off<HighlightCamera>("Player Camera");
		highlight.updatePlatforms = new[] { glow.AddComponent<HighlightPlatform>() };
		highlight.gameObject.SetActive(true);
		Frames(1);
		// OnPreRender is called by hand after one frame, with no platform update having run; the
		// platform material's _Blend must already be above 0.
		highlight.OnPreRender();
		Assert.True(platform.GetComponent<MeshRenderer>().material.GetFloat("_Blend") > 0);
	}

	// An online stage whose manager is still loading: a second Load meanwhile (the crane's StartPlay, an emu's Action) adds no second network view.
	[Fact]
	public void AHazardLoadedTwiceWhileTheManagerLoadsGetsOneNetworkView()
	{
		GameManager gm = Manager(1);
		gm.globalStageSelect = -1;
		// One frame with the manager loaded, then it goes back to loading and online, so the
		// hazards' Load meets a manager still loading.
		Frames(1);
		gm.isLoaded = false; gm.globalGameType = gameType.Online;
		Crane crane = Off<Crane>("Crane");
		Emu emu = Off<Emu>("Emu");
		emu.transform.parent = new GameObject("Emu Platform").transform;
		crane.gameObject.SetActive(true); emu.gameObject.SetActive(true);
		Frames(2);
		// The emu's Action runs a second Load while the manager is still loading. After loading
		// ends, each hazard must hold exactly one PhotonView.
		emu.StartCoroutine(emu.Action(null));
		gm.isLoaded = true;
		Frames(2);
		Assert.Equal(new[] { 1, 1 }, new Component[] { crane, emu }.Select(c => c.GetComponents(typeof(PhotonView)).Length));
	}

	// The stage's physics would find the platform under the player; the engine stand-in's finds none.
	class Rider : Player { public override void StopPlayer() { isMoving = false; } }

	// A player landing exactly on the centre of a crane's platform still readies the crane, which sets off down.
	[Fact]
	public void APlayerCentredOnACranePlatformReadiesTheCrane()
	{
		Rider rider = Off<Rider>("Rider");
		GameManager gm = Manager(1, rider);
		gm.globalStageSelect = -1;
		MovingPlatform pad = Off<MovingPlatform>("Platform");
		Crane crane = Off<Crane>("Crane");
		crane.gameObject.AddComponent<Animation>();
		crane.colliders = new BoxCollider[0];
		crane.movingPlatformScript = pad;
		crane.animState = craneIndex.UpStop;
		pad.controller = crane.gameObject;
		pad.gameObject.SetActive(true); crane.gameObject.SetActive(true);
		// The crane starts at UpStop and the player lands with OnPlatform(0); within five frames
		// the crane must be at Down.
		pad.StartCoroutine(pad.OnPlatform(0));
		Frames(5);
		Assert.Equal(craneIndex.Down, crane.animState);
	}

	// Head and back accessories numbered 01 and 02: all four are attached, so showing 1 hides both 02s.
	[Fact]
	public void AccessoriesSharingANumberLeaveTheNextNumberAttached()
	{
		PlayerMesh mesh = Off<PlayerMesh>("Mesh");
		GameObject body = new GameObject("Char"), head = new GameObject("Ctrl_Head"), back = new GameObject("Ctrl_Back");
		head.transform.parent = back.transform.parent = body.transform;
		GameObject[] items = { new GameObject("Skill Head 01"), new GameObject("Skill Head 02"), new GameObject("Skill Back 01"), new GameObject("Skill Back 02") };
		items[0].transform.parent = items[1].transform.parent = head.transform;
		items[2].transform.parent = items[3].transform.parent = back.transform;
		Set(mesh, "charObjs", new[] { body });
		// charAccessories is private and set as a 1 by 20 grid, one row for the single body.
		Set(mesh, "charAccessories", new GameObject[1, 20]);
		mesh.CreateAccessory(0, 0);
		// After CreateAccessory gathers the items under Ctrl_Head and Ctrl_Back, showing 1 must
		// leave both 01 items active and both 02 items hidden.
		mesh.UpdateAccessory(1);
		Assert.Equal(new[] { true, false, true, false }, items.Select(o => o.activeSelf));
	}
}
