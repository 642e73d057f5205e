/*
 * Walks the local menus from Main. Open loads Main, waits for the menus and clicks the named
 * buttons in order. Each test then checks MainManager's current menu and the values the menus hand
 * to the game scene through MainManager, PlayerDataX, GameData and PlayerPrefs. Input.Press and
 * Hold drive the keys and pads, and joystickNames is static, so the one test that sets it restores
 * it in a finally block.
 */
using UnityEngine;
using Xunit;

public class PlayMenusTests : EngineTest
{
	static MainManager Open(params string[] clicks)
	{
		Load("Main");
		Seconds(2f);
		foreach (string name in clicks) Click(name);
		return Find<MainManager>();
	}

	[Fact]
	public void PlayMenuLocalSetsTheTypeAndPracticeOpensItsCharacterSelect()
	{
		MainManager main = Open("Btn Play", "Btn Local");
		// Local sets the type and opens the mode menu. Back returns to Play, where Practice opens
		// its own character select.
		Assert.Equal(gameType.Local, main.globalGameType);
		Assert.Equal((int)menuIndex.Mode, main.currentMenu);
		Click("Btn Back");
		Click("Btn Practice");
		Assert.Equal((int)menuIndex.PracticeCharacter, main.currentMenu);
	}

	[Fact]
	public void ModeMenuSetsTheModeAndGoesToDifficulty()
	{
		MainManager main = Open("Btn Play", "Btn Local", "Btn Treasure");
		Assert.Equal(gameMode.Treasure, main.globalGameMode);
		Assert.Equal((int)menuIndex.Difficulty, main.currentMenu);
	}

	[Fact]
	public void DifficultyMenuSetsScaleAndLevelThenOpensLocal()
	{
		MainManager main = Open("Btn Play", "Btn Local", "Btn King", "Btn God");
		// God sets the difficulty scale to 1.5.
		Assert.Equal(1.5f, PlayerDataX.difficultyScale);
		Assert.Equal(difficultyIndex.God, PlayerDataX.difficultyLevel);
		Assert.Equal((int)menuIndex.Local, main.currentMenu);
	}

	[Fact]
	public void KeyboardPlayerJoinsConfirmsAndCpuFillsTheRestThenStages()
	{
		MainManager main = Open("Btn Play", "Btn Local", "Btn King", "Btn Beginner");
		// The first attack press joins the keyboard player in slot 0 as P1. The second confirms,
		// the three empty slots become CPU, and the menu moves on to stages.
		Input.Press("KB0_Attack");
		Seconds(1f);
		Assert.Equal("P1", PlayerDataX.GetData(0)[(int)charIndex.Name]);
		Input.Press("KB0_Attack");
		Seconds(1f);
		Assert.Equal((int)menuIndex.Stages, main.currentMenu);
		Assert.Equal(new[] { "Human", "CPU", "CPU", "CPU" }, main.globalCharTypes);
		Assert.Equal((int)controllerIndex.KB0, PlayerPrefs.GetInt("ControllerType0"));
		Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerControl"));
	}

	[Fact]
	public void StageMapStartsTheGameWithGameDataHandedOver()
	{
		// Nobody joins here, so all four slots are CPU. Starting the game also resets the five
		// PlayerWins entries to zero.
		Open("Btn Play", "Btn Local", "Btn Capture", "Btn Advanced", "Btn Next", "Btn Game");
		Seconds(2f);
		Assert.Equal("Tutorial", ActiveScene);
		Assert.Equal(gameMode.Capture, GameData.gameMode);
		Assert.Equal(new[] { "CPU", "CPU", "CPU", "CPU" }, GameData.charTypes);
		Assert.Equal(0, PlayerPrefs.GetInt("StageSelect"));
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerWins"));
	}

	// The stick moved during the second between the start and the load leaves the confirmed stage.
	[Fact]
	public void StickDuringTheStartWaitKeepsTheConfirmedStage()
	{
		Open("Btn Play", "Btn Local", "Btn Capture", "Btn Advanced", "Btn Next");
		Input.Hold("d");
		// Holding d while clicking must not move the selection away from stage 0.
		Click("Btn Game");
		Input.Release("d");
		Seconds(1f);
		Assert.Equal("Tutorial", ActiveScene);
		Assert.Equal(0, PlayerPrefs.GetInt("StageSelect"));
	}

	[Fact]
	public void PracticeCharacterNextThenShotDrillIsHandedToTheSceneLoad()
	{
		MainManager main = Open("Btn Play", "Btn Practice", "Btn Next");
		Assert.Equal((int)menuIndex.Practice, main.currentMenu);
		Click("Btn Shot Practice");
		Seconds(1f);
		Assert.Equal("Tutorial", ActiveScene);
		Assert.Equal(gameType.PracticeShoot, GameData.gameType);
		// Shot Practice hands fixed settings to the scene through GameData: 6 characters and a
		// time limit of 60.
		Assert.Equal(6, GameData.charCount);
		Assert.Equal(60, GameData.timeLimit);
	}

	[Fact]
	public void TutorialMenuReplaysALesson()
	{
		Open("Btn Tutorial", "Btn 3");
		Assert.Equal("Tutorial", ActiveScene);
		// The lesson number chosen in the menu reaches the scene through
		// TutorialManager.playTutorial.
		Assert.Equal(3, TutorialManager.playTutorial);
	}

	[Fact]
	public void CreditsOpenAndGoBack()
	{
		MainManager main = Open("Btn Credits");
		Assert.Equal((int)menuIndex.Credits, main.currentMenu);
		Click("Btn Back");
		Assert.Equal((int)menuIndex.Main, main.currentMenu);
	}

	[Fact]
	public void PadTakesSlotZeroAndTheKeyboardTheNextSlot()
	{
		// A pad with an Xbox 360 name is plugged in. Its button press claims slot 0, so the
		// keyboard's join lands in slot 1 as a Human.
		Input.joystickNames = new[] { "Controller (XBOX 360 For Windows)" };
		try
		{
			MainManager main = Open("Btn Play", "Btn Local", "Btn King", "Btn Beginner");
			Input.Press("joystick 1 button 0");
			Seconds(1f);
			Input.Press("KB0_Attack");
			Seconds(1f);
			Assert.Equal((int)controllerIndex.XBox, PlayerPrefs.GetInt("ControllerType0"));
			Assert.Equal((int)controllerIndex.KB0, PlayerPrefs.GetInt("ControllerType1"));
			Assert.Equal("Human", Find<CharacterSelect>().charTypes[1]);
		}
		finally { Input.joystickNames = new string[0]; }
	}
}
