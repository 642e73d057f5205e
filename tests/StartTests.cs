/*
 * Covers the startup scenes: the first-run language choice and its relabelling, skipping the intro
 * one stage per press, and Main's music, Back, and reopening of a saved menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : EngineTest
{
	/// <summary>
	/// Looks up a label by GameObject name among all loaded Text components.
	/// </summary>
	static string LabelText(string name) { return GameObject.FindObjectsOfType(typeof(Text)) is Text[] texts ? System.Array.Find(texts, t => t.name == name).text : null; }

	[Fact]
	public void FirstRunLanguageChoiceRelabelsThenAuthThenIntro()
	{
		Load("Start");
		// Two frames give the language screen time to appear before the click.
		Frames(2);
		Click("Btn German");
		Assert.Equal((int)dict.de, PlayerPrefs.GetInt("Language"));
		Assert.Equal("Weiter", LabelText("Text Next"));
		Click("Btn Next");
		Seconds(1f);
		Assert.Equal("Intro", ActiveScene);
	}

	[Fact]
	public void IntroLogoAndVideoSkipWithStartThenMain()
	{
		Load("Intro");
		Seconds(1f);
		// The first escape skips only the logo, so four seconds later the video is still playing.
		// The second escape ends the video and Main loads.
		Input.Press("escape");
		Seconds(4f);
		Assert.False(PlayVideo.isDone);
		Input.Press("escape");
		Seconds(2f);
		Assert.True(PlayVideo.isDone);
		Assert.Equal("Main", ActiveScene);
	}

	[Fact]
	public void MainMenuOpensGoesBackAndReopensTheSavedMenu()
	{
		Load("Main");
		Seconds(2f);
		MainManager main = Find<MainManager>();
		Assert.Equal("Music 9", AudioPlayer.audioComponents[0].clip.name);
		Assert.True(AudioPlayer.audioComponents[2].isPlaying, "first launch keeps the environment loop on");
		Click("Btn Play");
		Assert.Equal((int)menuIndex.Play, main.currentMenu);
		Input.Press("escape");
		Seconds(1f);
		Assert.Equal((int)menuIndex.Main, main.currentMenu);
		Assert.True(main.menus[0].activeSelf);

		// A match saves the menu to come back to; Main reopens it.
		PlayerPrefs.SetInt("Menu", (int)menuIndex.Play);
		Load("Main");
		Seconds(1f);
		Assert.Equal((int)menuIndex.Play, Find<MainManager>().currentMenu);
		// Main deletes the saved key once it has used it, so the saved menu is reopened only once.
		Assert.False(PlayerPrefs.HasKey("Menu"));
	}
}
