/*
 * Holds the in-game menu references and connects the settings toggles and menu buttons to
 * AudioPlayer, GameManager and saved PlayerPrefs. Awake hides clearCamera and calls Open. Open
 * finds the scene's GameManager and copies the stored sound, music, tutorial and CPU-screen
 * settings into the toggles. OnToggle and OnClick are UI callbacks that choose their action by the
 * sender's GameObject name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MainCamera : MonoBehaviour
{
	public UnityEngine.EventSystems.EventSystem eventSystem;

	public Camera clearCamera;

	public GameObject menuStats;

	public GUITimer guiTimer;

	public GUIAtlas guiVS;

	public GUIButton[] guiButtons;

	public UnityEngine.UI.Button resumeButton;

	public GameObject menuSettings;

	public GameObject[] endGameBanners;

	public GUIButton[] weaponInventoryButtons;

	public Renderer[] weaponsInventoryRenderers;

	public TextMesh newChallengerLabel;

	public TextMesh newChallengerLabelDark;

	public TextMesh kingOfTheHillLabel;

	public TextMesh kingOfTheHillLabelDark;

	public TextMesh bossWinLabel;

	public TextMesh bossWinLabelDark;

	public TextMesh winnerGuiLabel;

	public TextMesh titleGuiLabel;

	public TextMesh scoresGuiLabel;

	public Transform playerIcon;

	public Transform towerIcon;

	public Transform crownIcon;

	/// <summary>
	/// TutorialManager reads index 1 of this array to tint the dummy player's marker, so it needs
	/// at least two entries.
	/// </summary>
	public Color[] humanColors;

	public Color[] teamColors;

	public Color[] flagColors;

	public Toggle soundToggle;

	public Toggle musicToggle;

	public Toggle tutorialToggle;

	public Toggle cpuToggle;

	public UnityEngine.UI.Button restartButton;

	public GUIListManager achievementsList;

	/// <summary>
	/// Set by Open, and null if no GameManager is in the scene; the tutorial, CPU and button
	/// handlers depend on it being set.
	/// </summary>
	private GameManager gameManager;

	public virtual void Awake()
	{
		clearCamera.gameObject.SetActive(false);
		Open();
	}

	public virtual void Open()
	{
		gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
		if ((bool)gameManager)
		{
			soundToggle.isOn = AudioPlayer.isSoundOn;
			musicToggle.isOn = AudioPlayer.isMusicOn;
			// The tutorial and CPU toggles change only when a value has been saved, and otherwise
			// keep their scene defaults; a saved tutorial setting is also pushed to the
			// GameManager.
			if (PlayerPrefs.HasKey("TutorialOn"))
			{
				gameManager.UpdateTutorial(PlayerPrefsX.GetBool("TutorialOn"));
				tutorialToggle.isOn = PlayerPrefsX.GetBool("TutorialOn");
			}
			if (PlayerPrefs.HasKey("ShowCPUScreen"))
			{
				cpuToggle.isOn = PlayerPrefsX.GetBool("ShowCPUScreen");
			}
		}
	}

	public virtual void OnToggle(Toggle inToggle)
	{
		string toggleName = inToggle.gameObject.name;
		// Dispatch is by GameObject name, so renaming a toggle in the scene disconnects it, and
		// unknown names do nothing.
		if (toggleName == "Toggle Sound")
		{
			AudioPlayer.UpdateSoundSettings(inToggle.isOn);
		}
		else if (toggleName == "Toggle Music")
		{
			AudioPlayer.UpdateMusicSettings(inToggle.isOn);
			// The main track is restarted after the music setting changes, whether it was switched
			// on or off.
			AudioPlayer.PlayMusic((int)musicIndex.Main, true, AudioPlayer.defaultVolume);
		}
		else if (toggleName == "Toggle Tutorial")
		{
			gameManager.UpdateTutorial(inToggle.isOn);
			PlayerPrefsX.SetBool("TutorialOn", inToggle.isOn);
		}
		else if (toggleName == "Toggle CPU")
		{
			gameManager.ResizeCPUScreen(inToggle.isOn);
			PlayerPrefsX.SetBool("ShowCPUScreen", inToggle.isOn);
		}
	}

	public virtual void OnClick(UnityEngine.UI.Button inButton)
	{
		// The press sound plays for every button, including names that match no branch.
		AudioPlayer.PlaySound((int)soundIndex.Press);
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Restart")
		{
			gameManager.Restart();
		}
		else if (buttonName == "Btn Resume")
		{
			StartCoroutine_Auto(gameManager.Resume());
		}
		else if (buttonName == "Btn Exit")
		{
			gameManager.Exit();
		}
	}

	public virtual void Main()
	{
	}
}
