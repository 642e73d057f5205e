using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The play menus: Play, Mode, Difficulty, Stages, Local and PracticeCharacter (with their character selects),
// Practice, Tutorial and Credits. Each has the buttons its OnClick and MenuOpen compare by name.
public static partial class Scenes
{
	static void Btns(GameObject menu, Action<Button> onClick, params string[] names)
	{
		foreach (string name in names) Btn(name, menu, onClick);
	}

	static GameObject BuildPlayMenu()
	{
		PlayMenu menu = Menu<PlayMenu>("Menu Play", canvas);
		Btns(menu.gameObject, menu.OnClick, "Btn Local", "Btn Online", "Btn Practice", "Btn Back", "Btn Exit");
		return menu.gameObject;
	}

	static GameObject BuildModeMenu()
	{
		ModeMenu menu = Menu<ModeMenu>("Menu Mode", canvas);
		foreach (string mode in Enum.GetNames(typeof(gameMode))) Btn("Btn " + mode, menu.gameObject, menu.OnClick);
		Btns(menu.gameObject, menu.OnClick, "Btn Back", "Btn Exit");
		return menu.gameObject;
	}

	static GameObject BuildDifficultyMenu()
	{
		DifficultyMenu menu = Menu<DifficultyMenu>("Menu Difficulty", canvas);
		string[] levels = Enum.GetNames(typeof(difficultyIndex));
		foreach (string level in levels) Btn("Btn " + level, menu.gameObject, menu.OnClick);
		Btns(menu.gameObject, menu.OnClick, "Btn Back", "Btn Exit");
		menu.progressBars = Array.ConvertAll(levels, level => UI("Slider " + level, menu.gameObject).AddComponent<Slider>());
		return menu.gameObject;
	}

	// The stage map: a marker per stageIndex name (its first child carries the highlight renderer), a "new" badge
	// per stage, the locator pin and the texts of the chosen stage.
	static GameObject BuildStagesMenu()
	{
		StagesMenu menu = Menu<StagesMenu>("Menu Stages", canvas);
		GameObject go = menu.gameObject;
		menu.nextButton = Btn("Btn Game", go, menu.OnClick);
		Btns(go, menu.OnClick, "Btn Random", "Btn Back");
		menu.achievementBar = UI("Slider Achievements", go).AddComponent<Slider>();
		menu.stageDesc = Label("Text Stage Desc", go);
		menu.achievementsDesc = Label("Text Achievements Desc", go);
		menu.missionDesc = Label("Text Mission", go);
		menu.countDesc = Label("Text Count", go);
		menu.stageParent = Obj("Stage Map", go);
		menu.locatorPin = Obj("Locator Pin", menu.stageParent);
		string[] stages = Enum.GetNames(typeof(stageIndex));
		menu.newHighlights = Array.ConvertAll(stages, stage => Obj("New", Art<MeshRenderer>("Highlight", Obj(stage, menu.stageParent)).gameObject));
		return go;
	}

	static GameObject BuildLocalMenu()
	{
		LocalMenu menu = Menu<LocalMenu>("Menu Local", canvas);
		Btns(menu.gameObject, menu.OnClick, "Btn Next", "Btn Back", "Btn Exit");
		menu.divider = Obj("Divider", mainManager.gameObject);
		menu.divider.SetActive(false);
		// The in-game camera script whose player colours the character selects read (found by type).
		MainCamera colours = Add<MainCamera>("Main Camera", mainManager.gameObject);
		colours.clearCamera = Art<Camera>("Clear Camera", colours.gameObject);
		colours.humanColors = new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(0, 1, 0, 1), new Color(1, 1, 0, 1) };
		menu.characterSelectObj = CharacterSelect("Character Select", 4, menuIndex.Stages).gameObject;
		return menu.gameObject;
	}

	static GameObject BuildPracticeMenu()
	{
		PracticeMenu menu = Menu<PracticeMenu>("Menu Practice", canvas);
		Btns(menu.gameObject, menu.OnClick, "Btn Shot Practice", "Btn Shield Practice", "Btn Back");
		return menu.gameObject;
	}

	static GameObject BuildPracticeCharacterMenu()
	{
		PracticeCharacterMenu menu = Menu<PracticeCharacterMenu>("Menu PracticeCharacter", canvas);
		Btns(menu.gameObject, menu.OnClick, "Btn Next", "Btn Back");
		menu.playerAvatar = Add<GUIAvatar>("Avatar", menu.gameObject);
		menu.playerAvatar.profileImage = Art<Image>("Img Avatar", menu.playerAvatar.gameObject);
		menu.playerAvatar.nameLabel = Label("Text Username", menu.playerAvatar.gameObject);
		menu.characterSelect = CharacterSelect("Practice Character Select", 1, menuIndex.Practice);
		return menu.gameObject;
	}

	static GameObject BuildTutorialMenu()
	{
		TutorialMenu menu = Menu<TutorialMenu>("Menu Tutorial", canvas);
		for (int i = 0; i < 9; i++) Btn("Btn " + i, menu.gameObject, menu.OnClick);
		Btns(menu.gameObject, menu.OnClick, "Btn Back", "Btn Exit");
		return menu.gameObject;
	}

	static GameObject BuildCreditsMenu()
	{
		CreditsMenu menu = Menu<CreditsMenu>("Menu Credits", canvas);
		Btns(menu.gameObject, menu.OnClick, "Btn Back", "Btn Next", "Btn Exit");
		return menu.gameObject;
	}

	// A character select, inactive until its menu opens: one player camera with its editor, which the select
	// copies for every further player. The editor's mesh loads the character models, blank placeholders here.
	static CharacterSelect CharacterSelect(string name, int players, menuIndex next)
	{
		CharacterModels();
		GameObject go = Obj(name, mainManager.gameObject);
		go.SetActive(false);
		CharacterSelect select = go.AddComponent<CharacterSelect>();
		select.charLength = players;
		select.nextMenu = next;
		Camera camera = Art<Camera>("Player Camera", go);
		select.playerCameraComponents = new[] { camera };
		GameObject e = camera.gameObject;
		GUICharacterEditor editor = e.AddComponent<GUICharacterEditor>();
		editor.playerMeshScript = Add<PlayerMesh>("Player Mesh", e);
		editor.playerMeshScript.loadMeshOnStart = meshStartIndex.All;
		editor.imgSelectRenderer = Art<MeshRenderer>("Img Select", e);
		editor.imgSelect = editor.imgSelectRenderer.gameObject;
		editor.selectButton = Add<GUIButton>("Btn Player Select", e);
		editor.selectButtonRenderer = editor.selectButton.gameObject.AddComponent<MeshRenderer>();
		Add<TextMesh>("Text Select", editor.selectButton.gameObject);
		editor.imgController = Atlas("Img Controller", e);
		editor.imgNextButton = Atlas("Img Next Button", e);
		editor.labelPressTo = Add<TextMesh>("Text Press To Continue", e);
		editor.labelReady = Add<TextMesh>("Text Ready", e);
		editor.labelName = Add<TextMesh>("Text Player Name", e);
		// carouselScripts: [0] accessory (style), [1] colour (one slot per GameData swatch), [2] profiles (filled from Profile<n>).
		editor.carouselScripts = new[] { Carousel("Style", e, 10), Carousel("Color", e, 20), Carousel("Profile", e, 0) };
		editor.statBars = Array.ConvertAll(new[] { "Charge", "Speed", "Shield", "Skill" }, stat =>
		{
			GUIBar bar = Add<GUIBar>("Bar " + stat, e);
			bar.barIndicator = Obj("Indicator", bar.gameObject);
			return bar;
		});
		editor.btnClanLeft = Obj("Btn Player Left", e);
		editor.btnClanRight = Obj("Btn Player Right", e);
		return select;
	}

	static GUIAtlas Atlas(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshFilter>();
		return go.AddComponent<GUIAtlas>();
	}

	// A ring that builds its slots from the inactive template (a button with its label and lock) under its centre;
	// its row object is what the select shows and hides, its tag what the editor tells the rings apart by.
	static GUICarousel Carousel(string name, GameObject editor, int count)
	{
		GUICarousel carousel = Add<GUICarousel>("Carousel " + name, Obj("Row " + name, editor));
		carousel.tag = "GUI" + name + "Carousel";
		carousel.center = Obj("Center", carousel.gameObject).transform;
		GameObject slot = Obj("Slot", carousel.gameObject);
		slot.SetActive(false);
		GUIButton button = Add<GUIButton>("Btn Slot", slot);
		Add<TextMesh>("Label", button.gameObject);
		Obj("Lock", button.gameObject);
		carousel.prefab = slot.transform;
		carousel.create = carousel.total = count;
		carousel.guiButtons = new GUIButton[0];
		carousel.guiMainControl = editor;
		carousel.cameraComponent = editor.GetComponent<Camera>();
		return carousel;
	}

	// The character models PlayerMesh loads by Resources path are art: blank placeholders, given the Animation and
	// the ctrlsIndex attach points (head and back take the accessories) that the mesh code looks up.
	static void CharacterModels()
	{
		for (int c = 0; c < PlayerMesh.charLength; c++)
			for (int level = 0; level < PlayerMesh.evoLength; level++)
			{
				GameObject model = (GameObject)Resources.Load("Prefabs/Characters/Char" + c.ToString("00") + "_Level" + level, typeof(GameObject));
				if (model.transform.childCount > 0) continue;
				model.AddComponent<Animation>();
				foreach (string ctrl in Enum.GetNames(typeof(ctrlsIndex))) Obj(ctrl, model);
			}
	}
}
