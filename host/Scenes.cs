/*
 * Registers the Start, Intro and Main set-ups in EngineLoop.sceneSetups and builds those scenes'
 * objects. It also formats the state handed to a scene as one readable line. BuildMain assigns the
 * mainManager and canvas statics before building the menus, because menu builders in this partial
 * class parent to them. HandedOver reads GameData, PlayerPrefs, PlayerDataX and TutorialManager,
 * and calls Profile once per player slot.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneBuilder;

// The scene set-ups: each creates only what that scene's code looks up. Stage, Tutorial, MiniGame, Replay and
// NewCharacter are engine scenes full of art and physics: they have no set-up, and loading one prints what was
// handed to it.
public static partial class Scenes
{
	public static MainManager mainManager;
	public static GameObject canvas;

	/// <summary>
	/// IsBuilt only checks sceneSetups, so it is true for these three names once this has run, and
	/// for any other name put in that dictionary.
	/// </summary>
	public static void Register()
	{
		EngineLoop.sceneSetups["Start"] = BuildStart;
		EngineLoop.sceneSetups["Intro"] = BuildIntro;
		EngineLoop.sceneSetups["Main"] = BuildMain;
	}

	public static bool IsBuilt(string scene) { return EngineLoop.sceneSetups.ContainsKey(scene); }

	/// <summary>
	/// A null charTypes prints as "()". Profiles cover slots 0 to charCount − 1, joined by "; ": a
	/// charCount of 2 prints Profile(0); Profile(1), 0 prints nothing, and a negative count makes
	/// Enumerable.Range throw.
	/// </summary>
	public static string HandedOver()
	{
		return "type " + GameData.gameType + ", mode " + GameData.gameMode + ", players " + GameData.charCount
			+ " (" + string.Join(", ", GameData.charTypes ?? new string[0]) + "), screens " + GameData.screenCount
			+ ", time limit " + GameData.timeLimit + ", StageSelect " + PlayerPrefs.GetInt("StageSelect")
			+ ", difficulty " + PlayerDataX.difficultyLevel + " (scale " + PlayerDataX.difficultyScale + ")"
			+ ", profiles " + string.Join("; ", Enumerable.Range(0, GameData.charCount).Select(Profile))
			+ ", lesson " + TutorialManager.playTutorial;
	}

	/// <summary>
	/// The slot's array is indexed by charIndex, so it must be long enough for Name, Clan, Tint and
	/// Accessory.
	/// </summary>
	static string Profile(int slot)
	{
		string[] data = PlayerDataX.GetData(slot);
		return data[(int)charIndex.Name] + " (clan " + data[(int)charIndex.Clan] + ", colour " + data[(int)charIndex.Tint] + ", accessory " + data[(int)charIndex.Accessory] + ")";
	}

	/// <summary>
	/// A black Image at the given alpha: Start passes 0, so it begins clear, and Intro passes 1, so
	/// it begins fully black.
	/// </summary>
	static GUIFade Fade(float alpha)
	{
		GameObject go = UI("Fade", null);
		GUIFade fade = go.AddComponent<GUIFade>();
		fade.blackTexture = go.AddComponent<Image>();
		fade.blackTexture.color = new Color(0, 0, 0, alpha);
		return fade;
	}

	static void BuildStart()
	{
		Add<EventSystem>("EventSystem");
		Add<SteamX>("Steam");
		StartManager manager = Add<StartManager>("Start Manager");
		manager.fade = Fade(0);
		GameObject language = UI("Menu Language", manager.gameObject);
		LanguageX languageX = language.AddComponent<LanguageX>();
		languageX.manager = manager.gameObject;
		languageX.loadingLabel = Label("Text Loading", language);
		// Indexed by (int)d below, so this list must follow dict's numeric order and have an entry
		// for every dict value, or the loop throws.
		string[] names = { "English", "Chinese", "Chinese Simplified", "Japanese", "Russian", "French", "Italian", "Dutch", "Spanish", "German", "Korean" };
		foreach (dict d in Enum.GetValues(typeof(dict)))
			Btn("Btn " + names[(int)d], language, b => languageX.UpdateAllLabels((int)d));
		GameObject auth = UI("Menu Auth", manager.gameObject);
		Btn("Btn Next", auth, b => manager.ScriptInput(auth));
		manager.menus = new[] { language, auth };
	}

	static void BuildIntro()
	{
		IntroManager intro = Add<IntroManager>("Intro Manager");
		intro.fade = Fade(1);
		intro.logoObj = Obj("Logo");
		intro.videoObj = Obj("Video");
		intro.videoObj.AddComponent<PlayVideo>();
		intro.audioSource = intro.gameObject.AddComponent<AudioSource>();
	}

	static void BuildMain()
	{
		Add<EventSystem>("EventSystem");
		GameData gameData = Add<GameData>("GameData");
		AudioPlayer audio = Add<AudioPlayer>("Audio");
		audio.audioPrefabs = new[] { audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>() };
		// One named clip per soundIndex name, in the enum's value order, so soundPrefabs[k]
		// matches the k-th soundIndex value.
		audio.soundPrefabs = Array.ConvertAll(Enum.GetNames(typeof(soundIndex)), n => new AudioClip { name = "Sound " + n });
		audio.musicPrefabs = Clips("Music", 10);
		audio.environmentPrefab = new AudioClip { name = "Environment" };
		Add<AnalyticsX>("AnalyticsX");
		Add<RazerX>("RazerX");
		PhotonX photonX = Add<PhotonX>("PhotonX");
		// PhotonX hides a notice by switching off the notice's parent, so each has a panel of its own; the invite
		// banner waits hidden with its Join Yes and No buttons.
		photonX.inviteAnim = Art<Animation>("Invite", UI("Invite Panel", photonX.gameObject));
		photonX.inviteAnim.gameObject.SetActive(false);
		photonX.inviteLabel = Label("Text Invite Name", photonX.inviteAnim.gameObject);
		Btn("Btn Join Yes", photonX.inviteAnim.gameObject, photonX.OnClick);
		Btn("Btn Join No", photonX.inviteAnim.gameObject, photonX.OnClick);
		photonX.smallAnim = Art<Animation>("Notice", UI("Notice Panel", photonX.gameObject));
		photonX.smallAnim.gameObject.SetActive(false);
		photonX.smallTitleLabel = Label("Text Notice Title", photonX.smallAnim.gameObject);
		photonX.smallDescLabel = Label("Text Notice Desc", photonX.smallAnim.gameObject);

		MenuCamera menuCamera = Add<MenuCamera>("Menu Camera");
		menuCamera.gameObject.AddComponent<Animation>();
		menuCamera.initCameraPos = Obj("Camera Pos", menuCamera.gameObject).transform;
		menuCamera.initCameraRot = Obj("Camera Rot", menuCamera.gameObject).transform;
		// The target hangs under Camera Pos and the camera under the target, so moving Camera Pos
		// carries both; stageCameraPos is left empty.
		menuCamera.cameraTarget = Obj("Camera Target", menuCamera.initCameraPos.gameObject).transform;
		menuCamera.menuCamera = Art<Camera>("Camera", menuCamera.cameraTarget.gameObject);
		menuCamera.stageCameraPos = new Transform[0];

		// Both statics must be set before the menus are built: BuildCustomMenu parents the
		// character editor to mainManager, and the Custom and Settings menus are created under
		// canvas.
		mainManager = Add<MainManager>("Main Manager");
		canvas = UI("Canvas", mainManager.gameObject);
		// menus[i] is built for (menuIndex)i, which assumes menuIndex values run from 0 to count −
		// 1 with no gaps.
		mainManager.menus = Enumerable.Range(0, Enum.GetValues(typeof(menuIndex)).Length).Select(i => BuildMenu((menuIndex)i)).ToArray();
	}

	// Each menu of menuIndex, on an object named as the code expects, with the children its handlers read.
	static GameObject BuildMenu(menuIndex menu)
	{
		// Any value not listed, not only Tutorial, falls to the default and gets the tutorial
		// menu.
		switch (menu)
		{
			case menuIndex.Main: return BuildMainMenu();
			case menuIndex.Play: return BuildPlayMenu();
			case menuIndex.Mode: return BuildModeMenu();
			case menuIndex.Stages: return BuildStagesMenu();
			case menuIndex.Custom: return BuildCustomMenu();
			case menuIndex.Settings: return BuildSettingsMenu();
			case menuIndex.Credits: return BuildCreditsMenu();
			case menuIndex.Comp: return BuildCompMenu();
			case menuIndex.Local: return BuildLocalMenu();
			case menuIndex.OnlineCharacter: return BuildOnlineCharacterMenu();
			case menuIndex.Online: return BuildOnlineMenu();
			case menuIndex.OnlineStage: return BuildOnlineStageMenu();
			case menuIndex.Practice: return BuildPracticeMenu();
			case menuIndex.CompCharacter: return BuildCompCharacterMenu();
			case menuIndex.CompPlay: return BuildCompPlayMenu();
			case menuIndex.PracticeCharacter: return BuildPracticeCharacterMenu();
			case menuIndex.Difficulty: return BuildDifficultyMenu();
			default: return BuildTutorialMenu();
		}
	}

	static GameObject BuildMainMenu()
	{
		StartMenu menu = Menu<StartMenu>("Menu Main", canvas);
		foreach (string name in new[] { "Btn Play", "Btn Comp", "Btn Custom", "Btn Settings", "Btn Credits", "Btn Tutorial", "Btn Full", "Btn Exit" })
			Btn(name, menu.gameObject, menu.OnClick);
		return menu.gameObject;
	}
}
