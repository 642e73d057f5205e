/*
 * Runs a settings side panel. On enable it slides in, sets the language, sound and music toggles
 * from stored state, and selects its first child for navigation. Button clicks are dispatched by
 * GameObject name. Reset buttons open a confirm panel whose one confirm button is renamed to pick
 * a plain reset or one that also resets SteamX stats. Resolution rows change the screen mode, and
 * any other button closes the panel. While the confirm panel shows, the buttons, toggles and
 * scrollbar are disabled.
 */
#pragma warning disable 109

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class SettingsMenu : MonoBehaviour
{
	private Toggle soundToggle;

	private Toggle musicToggle;

	public Toggle[] languageToggles;

	private int prevLanguage;

	public GamepadMapping gamepadMapping;

	public Animation panelConfirmAnim;

	private MainManager mainManager;

	private Animation animComponent;

	public Button[] allButtons;

	public Toggle[] allToggles;

	public Scrollbar scrollBar;

	public Resolution[] resolutions;

	public List resList;

	public Button resetConfirmButton;

	public virtual void Awake()
	{
		mainManager = (MainManager)UnityEngine.Object.FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
		soundToggle = (Toggle)transform.Find("Toggle Sound").GetComponent(typeof(Toggle));
		musicToggle = (Toggle)transform.Find("Toggle Music").GetComponent(typeof(Toggle));
	}

	public virtual void Start()
	{
		resolutions = Screen.resolutions;
		LoadResolutions();
	}

	public virtual void LoadResolutions()
	{
		// Holds the existing buttons, then the row prefab's button in the extra slot, then one
		// button per resolution. This lets EnableButtonsAndToggles lock the resolution rows too.
		Button[] buttons = new Button[allButtons.Length + resolutions.Length + 1];
		for (int i = 0; i < allButtons.Length; i++)
		{
			buttons[i] = allButtons[i];
		}
		buttons[allButtons.Length] = resList.rowPrefab.button;
		string[] labels = new string[resolutions.Length];
		int[] indexes = new int[resolutions.Length];
		bool[] isInteractable = new bool[resolutions.Length];
		for (int i = 0; i < resolutions.Length; i++)
		{
			// Labels are stored in reverse order, and indexes[i] holds the matching resolution.
			// With 3 resolutions, slot 0 gets the label of resolutions[2] and the index 2, so each
			// slot's label and index describe the same mode.
			labels[resolutions.Length - i - 1] = resolutions[i].width + "x" + resolutions[i].height;
			indexes[i] = resolutions.Length - i - 1;
			isInteractable[i] = true;
			// resList.listRow must already contain at least one row per resolution before Populate
			// runs.
			buttons[allButtons.Length + i + 1] = resList.listRow[i].button;
		}
		allButtons = buttons;
		resList.Populate(labels, indexes, isInteractable);
	}

	public virtual void OnEnable()
	{
		StartCoroutine_Auto(Open());
	}

	public virtual IEnumerator Open()
	{
		animComponent.Play("ShowSideMenu");
		// The stored Language value is used as a position in languageToggles. A value outside the
		// array turns every toggle off.
		SingleToggleSelect(languageToggles, PlayerPrefs.GetInt("Language"));
		soundToggle.isOn = AudioPlayer.isSoundOn;
		musicToggle.isOn = AudioPlayer.isMusicOn;
		// The selection is cleared, and after one frame the first child is selected, so keyboard
		// and gamepad navigation start there.
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
	}

	public virtual IEnumerator Close()
	{
		if (panelConfirmAnim.gameObject.activeSelf)
		{
			StartCoroutine_Auto(HideConfirmPanel());
		}
		animComponent.Play("HideSideMenu");
		// Waits for the hide animation to finish, so MenuOpen acts only after the panel is out of
		// view.
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}

	public virtual void OnToggle(Toggle inToggle)
	{
		string toggleName = inToggle.gameObject.name;
		if (toggleName == "Toggle Sound")
		{
			AudioPlayer.UpdateSoundSettings(inToggle.isOn);
		}
		else if (toggleName == "Toggle Music")
		{
			AudioPlayer.UpdateMusicSettings(inToggle.isOn);
			// Turning music on or off also restarts the main track at the default volume.
			AudioPlayer.PlayMusic((int)musicIndex.Main, true, AudioPlayer.defaultVolume);
		}
		else if (toggleName == "Toggle English")
		{
			// The numbers passed here are language codes, not positions in languageToggles.
			UpdateLanguage(0);
		}
		else if (toggleName == "Toggle Chinese")
		{
			UpdateLanguage(1);
		}
		else if (toggleName == "Toggle Chinese Simplified")
		{
			UpdateLanguage(2);
		}
		else if (toggleName == "Toggle Japanese")
		{
			UpdateLanguage(3);
		}
		else if (toggleName == "Toggle Korean")
		{
			UpdateLanguage(10);
		}
		else if (toggleName == "Toggle Russian")
		{
			UpdateLanguage(4);
		}
		else if (toggleName == "Toggle German")
		{
			UpdateLanguage(9);
		}
		else if (toggleName == "Toggle French")
		{
			UpdateLanguage(5);
		}
		else if (toggleName == "Toggle Italian")
		{
			UpdateLanguage(6);
		}
	}

	public virtual void OnClick(Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Reset Steam Yes")
		{
			StartCoroutine_Auto(HideConfirmPanel());
			SteamX.ResetStats();
			PlayerPrefs.DeleteAll();
			SceneManager.LoadScene("Start");
		}
		else if (buttonName == "Btn Reset Yes")
		{
			StartCoroutine_Auto(HideConfirmPanel());
			PlayerPrefs.DeleteAll();
			SceneManager.LoadScene("Start");
		}
		else if (buttonName == "Btn Reset No")
		{
			StartCoroutine_Auto(HideConfirmPanel());
		}
		else if (buttonName == "Btn Reset")
		{
			// The name is changed so the next click on the confirm button is dispatched to the
			// matching reset branch.
			resetConfirmButton.gameObject.name = "Btn Reset Yes";
			ShowConfirmPanel();
		}
		else if (buttonName == "Btn Reset Steam")
		{
			resetConfirmButton.gameObject.name = "Btn Reset Steam Yes";
			ShowConfirmPanel();
		}
		else if (buttonName == "Btn Resolution")
		{
			// The clicked button is a child of its ListRow. The row's descLabel text must parse to
			// a valid index into resolutions, or int.Parse or the array access throws.
			ListRow listRow = (ListRow)inButton.transform.parent.gameObject.GetComponent(typeof(ListRow));
			int index = int.Parse(listRow.descLabel.text);
			Screen.SetResolution(resolutions[index].width, resolutions[index].height, true);
		}
		else if (buttonName == "Btn FullScreen")
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
		else
		{
			// Every unmatched button closes the panel, and only Btn Back then goes further,
			// through MainManager.
			StartCoroutine_Auto(MenuOpen(inButton));
		}
	}

	public virtual void EnableButtonsAndToggles(bool inBool)
	{
		for (int i = 0; i < allButtons.Length; i++)
		{
			allButtons[i].interactable = inBool;
		}
		for (int i = 0; i < allToggles.Length; i++)
		{
			allToggles[i].interactable = inBool;
		}
		scrollBar.interactable = inBool;
		// The gamepad mapping is disabled along with the panel, but enabling the panel again does
		// not re-enable it.
		if (!inBool && gamepadMapping.isEnabled)
		{
			gamepadMapping.EnableButtonsAndToggles(false);
		}
	}

	public virtual void ShowConfirmPanel()
	{
		panelConfirmAnim.gameObject.SetActive(true);
		EnableButtonsAndToggles(false);
		panelConfirmAnim.Play("ShowMenuUp");
		mainManager.eventSystem.SetSelectedGameObject(panelConfirmAnim.transform.GetChild(0).gameObject);
	}

	public virtual IEnumerator HideConfirmPanel()
	{
		if (panelConfirmAnim.gameObject.activeSelf)
		{
			panelConfirmAnim.Play("HideMenuDown");
			// Controls come back at the start of the hide animation, before the panel is
			// deactivated.
			EnableButtonsAndToggles(true);
			yield return new WaitForSeconds(panelConfirmAnim["HideMenuDown"].length);
			panelConfirmAnim.gameObject.SetActive(false);
			mainManager.eventSystem.SetSelectedGameObject(null);
			yield return null;
			mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
		}
	}

	public virtual IEnumerator MenuOpen(Button inButton)
	{
		// Waits until Close has finished its animation before acting on the clicked button.
		yield return StartCoroutine_Auto(Close());
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Back")
		{
			mainManager.MenuBack();
		}
	}

	public virtual void DefaultSettings()
	{
		AudioPlayer.LoadSettings();
	}

	public virtual void UpdateLanguage(int inLanguage)
	{
		LanguageX.UpdateLanguage((dict)inLanguage);
		// Relabels everything under the MainManager object, so text already on screen shows the
		// new language.
		LanguageX.UpdateAllChildLabels(mainManager.gameObject);
	}

	public virtual void SingleToggleSelect(Toggle[] inToggles, int inSelect)
	{
		for (int i = 0; i < inToggles.Length; i++)
		{
			// Exactly one toggle is on when inSelect is a valid position in the array.
			inToggles[i].isOn = (i == inSelect);
		}
	}
}
