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
		StageMap(menu);
		return go;
	}

	static void StageMap(StagesMenu menu)
	{
		GameObject go = menu.gameObject;
		menu.achievementBar = UI("Slider Achievements", go).AddComponent<Slider>();
		menu.stageDesc = Label("Text Stage Desc", go);
		menu.achievementsDesc = Label("Text Achievements Desc", go);
		menu.missionDesc = Label("Text Mission", go);
		menu.countDesc = Label("Text Count", go);
		menu.stageParent = Obj("Stage Map", go);
		menu.locatorPin = Obj("Locator Pin", menu.stageParent);
		menu.newHighlights = Array.ConvertAll(Enum.GetNames(typeof(stageIndex)), stage => Obj("New", Art<MeshRenderer>("Highlight", Obj(stage, menu.stageParent)).gameObject));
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
	// copies for every further player.
	static CharacterSelect CharacterSelect(string name, int players, menuIndex next)
	{
		GameObject go = Obj(name, mainManager.gameObject);
		go.SetActive(false);
		CharacterSelect select = go.AddComponent<CharacterSelect>();
		select.charLength = players;
		select.nextMenu = next;
		select.playerCameraComponents = new[] { CharacterEditorSetup.Build("Player Camera", go).GetComponent<Camera>() };
		return select;
	}
}
