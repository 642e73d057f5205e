using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileMenusTests : EngineTest
{
	// Job 18: first open adds the three default profiles; a profile named on the keyboard is saved, then deleted.
	[Fact]
	public void CustomProfileCreatedAndDeleted()
	{
		Load("Main");
		Frames(1);
		Click("Btn Custom");
		Assert.Equal("Indie", PlayerPrefsX.GetStringArray("Profile2")[0]);
		Click("Toggle Edit");
		Click("Toggle Edit");
		foreach (string key in new[] { "Key B", "Key O", "Key B", "Btn Submit" }) Click(key);
		Assert.Equal("Bob", PlayerPrefsX.GetStringArray("Profile3")[0]);
		Click("Btn Delete Profile");
		Assert.False(PlayerPrefs.HasKey("Profile3"));
	}

	// Job 18: the default profiles added at the first open make the next profile step rebuild the carousel; it holds
	// the three profiles and no row of the old ring.
	[Fact]
	public void ProfileCarouselRebuildKeepsOnlyTheProfiles()
	{
		Load("Main");
		Frames(1);
		Click("Btn Custom");
		Click("Btn Next Profile");
		GUICarousel profiles = Find<CustomMenu>().charEditorScript.carouselScripts[2];
		Assert.Equal(new[] { "Charlie", "Gus", "Indie" }, profiles.guiLabels.Select(l => l ? l.text : "destroyed"));
	}

	// Jobs 19 and 33: Dutch picked at the start stays when Settings opens, sound and music off saved, French relabels
	// the scene, screen settings, Reset Steam back to Start.
	[Fact]
	public void SettingsSavedAndReset()
	{
		PlayerPrefs.SetInt("Language", (int)dict.nl);
		Load("Main");
		Frames(1);
		Click("Btn Settings");
		Assert.Equal((int)dict.nl, PlayerPrefs.GetInt("Language"));
		Click("Toggle Sound");
		Click("Toggle Music");
		Assert.False(PlayerPrefsX.GetBool("AudioSoundOn") || PlayerPrefsX.GetBool("AudioMusicOn"));
		Click("Toggle French");
		Assert.Equal(5, PlayerPrefs.GetInt("Language"));
		Assert.Equal("Réglages", Find<MainManager>().GetComponentsInChildren<Text>(true).First(t => t.name == "Text Settings").text);
		Click("Btn FullScreen");
		Assert.False(Screen.fullScreen);
		Find<SettingsMenu>().resList.listRow[2].button.onClick.Invoke();
		Assert.True(Screen.width == 1280 && Screen.fullScreen);
		Click("Btn Reset Steam");
		Click("Btn Reset Steam Yes");
		Assert.Equal("Start", ActiveScene);
		Assert.False(PlayerPrefs.HasKey("Language"));
	}

	// Job 20: the pads plugged in and Settings' Config All open, then the test's own steps; the pads are unplugged after.
	static void ConfigAll(string[] pads, System.Action steps)
	{
		Input.joystickNames = pads;
		GamepadX.joystickCount = 0;
		try
		{
			Load("Main");
			Frames(1);
			Click("Btn Settings");
			Click("Btn Settings Gamepad Config All");
			steps();
		}
		finally { Input.joystickNames = new string[0]; GamepadX.ResetControllers(); GamepadMapping.isDetecting = false; }
	}

	// Job 20: a plugged pad's button and axis are captured into its GamepadSetting, and Clear deletes it.
	[Fact]
	public void GamepadButtonsAndAxesCapturedThenCleared()
	{
		ConfigAll(new[] { "Test Pad" }, () =>
		{
			for (int b = 0; b < 7; b++) { Input.Press("joystick 1 button " + b); Seconds(1); }
			Input.SetAxis("Joy0_Axis2", -1);
			Seconds(1);
			string[] setting = PlayerPrefs.GetString("GamepadSetting_Test Pad").Split(',');
			Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6", "Axis2-" }, new[] { 0, 1, 2, 3, 4, 7, 9, 12 }.Select(i => setting[i]));
			Click("Btn Settings Gamepad Clear");
			Assert.False(PlayerPrefs.HasKey("GamepadSetting_Test Pad"));
		});
	}

	// Job 20: a toggle picked while another waits takes the wait over; the press binds only the picked one.
	[Fact]
	public void PickedToggleTakesTheWaitOver()
	{
		ConfigAll(new[] { "Test Pad" }, () =>
		{
			Input.Press("joystick 1 button 0");
			Seconds(1);
			Click("Toggle Settings Gamepad Up");
			Input.Press("joystick 1 button 5");
			Seconds(1);
			Assert.Equal("5", GamepadX.joystickButtons[0, (int)buttonIndex.DPadUp]);
			Assert.Equal("0", GamepadX.joystickButtons[0, (int)buttonIndex.Bottom]);
		});
	}

	// Job 20: the second pad's stick bound for all pads of the model replaces that pad's own map at the next start.
	[Fact]
	public void ConfigAllAxisOutranksThePadsOwnMap()
	{
		PlayerPrefs.SetString("GamepadSetting_1_Test Pad", "0,,,,,,,,,,,,,,,,,,,,,,,,");
		ConfigAll(new[] { "Test Pad", "Test Pad" }, () =>
		{
			Input.Press("joystick 1 button 0");
			Seconds(1);
			Click("Toggle Settings Gamepad Up");
			Input.SetAxis("Joy1_Axis2", -1);
			Seconds(1);
			Input.SetAxis("Joy1_Axis2", 0);
			GamepadX.joystickCount = 0;
			Load("Main");
			Frames(1);
			Assert.Equal("Axis2-", GamepadX.joystickButtons[1, (int)buttonIndex.LeftAnalogY]);
		});
	}

	// Job 20: five joystick entries (pads that were unplugged keep theirs) load, and Config All captures.
	[Fact]
	public void FiveJoystickEntriesLoadAndCapture()
	{
		ConfigAll(new[] { "Test Pad", "", "", "", "" }, () =>
		{
			Input.Press("joystick 1 button 0");
			Seconds(1);
			Assert.Equal("0", PlayerPrefs.GetString("GamepadSetting_Test Pad").Split(',')[0]);
		});
	}
}
