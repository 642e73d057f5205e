/*
 * Builds the Custom (profile) menu and the Settings menu under the shared canvas, and fills each
 * menu component's fields with the controls and helper objects its handlers use. Both run from
 * BuildMenu while the Main scene is set up. They depend on the mainManager and canvas statics,
 * which BuildMain assigns first. Custom also creates a character editor and an on-screen keyboard.
 * Settings also builds a gamepad mapping panel whose confirm images are stored by buttonIndex.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The Custom (profiles) and Settings menus.
public static partial class Scenes
{
	/// <summary>
	/// The Find calls below look up buttons by the names used in this loop; if the two disagree,
	/// Find gives null and GetComponent throws.
	/// </summary>
	static GameObject BuildCustomMenu()
	{
		CustomMenu menu = Menu<CustomMenu>("Menu Custom", canvas);
		GameObject go = menu.gameObject;
		Tgl("Toggle Edit", go, menu.OnToggle);
		foreach (string name in new[] { "Btn Save Profile", "Btn Delete Profile", "Btn Delete All Profiles", "Btn Previous Profile", "Btn Next Profile", "Btn Back" })
			Btn(name, go, menu.OnClick);
		menu.btnSaveProfile = go.transform.Find("Btn Save Profile").GetComponent<Button>();
		menu.btnDeleteProfile = go.transform.Find("Btn Delete Profile").GetComponent<Button>();
		// Parented to the Main Manager rather than to this menu, so mainManager must already be
		// set when this runs.
		menu.charEditorScript = CharacterEditorSetup.Build("Custom Camera", mainManager.gameObject);
		menu.charEditorScript.gameObject.SetActive(false);
		// Index 2 is the editor's third carousel script; an editor with fewer than three makes
		// this throw.
		menu.profileCarousel = menu.charEditorScript.carouselScripts[2];
		menu.createSelect = go.AddComponent<CreateSelect>();
		menu.createSelect.charEditorScript = menu.charEditorScript;
		menu.keyboard = OnScreenKeyboard(canvas);
		return go;
	}

	// The on-screen keyboard: a key's label is named "Label Key" and holds its letter; the other keys are told apart
	// by their label's name (GUIKeyboard.OnKey). It lies outside the menu it types for, whose controls it disables.
	static GUIKeyboard OnScreenKeyboard(GameObject parent)
	{
		GameObject go = UI("Keyboard", parent);
		go.SetActive(false);
		GUIKeyboard keyboard = go.AddComponent<GUIKeyboard>();
		keyboard.animComponent = go.AddComponent<Animation>();
		keyboard.textLabel = UI("Input Text", go).AddComponent<InputField>();
		keyboard.keyboardTitle = Label("Label Title", go);
		// Makes one key: a button with a child label whose click hands that label to OnKey, so
		// OnKey can read both the label's name and its text.
		Func<string, string, string, Button> key = (name, labelName, text) =>
		{
			Button button = UI(name, go).AddComponent<Button>();
			Text label = Label(labelName, button.gameObject);
			label.text = text;
			button.onClick.AddListener(() => keyboard.OnKey(label));
			return button;
		};
		// Letters A to Z sit at indices 0 to 25, each label's text being its letter. Space,
		// Backspace, Cancel and Submit follow at 26 to 29, with labels named "LabelSta Space" and
		// so on and the word as text. firstButton below is therefore the A key.
		keyboard.keyButton = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Select(c => key("Key " + c, "Label Key", c.ToString()))
			.Concat(new[] { "Space", "Backspace", "Cancel", "Submit" }.Select(n => key("Btn " + n, "LabelSta " + n, n))).ToArray();
		keyboard.firstButton = keyboard.keyButton[0].gameObject;
		return keyboard;
	}

	static GameObject BuildSettingsMenu()
	{
		SettingsMenu menu = Menu<SettingsMenu>("Menu Settings", canvas);
		GameObject go = menu.gameObject;
		Toggle[] toggles = { Tgl("Toggle Sound", go, menu.OnToggle), Tgl("Toggle Music", go, menu.OnToggle) };
		// In the order of the stored language value (dict), as Open selects them; like a ToggleGroup, one turned on
		// first turns the others off. Dutch and Spanish, which OnToggle does not offer, hold their places hidden.
		menu.languageToggles = new[] { "English", "Chinese", "Chinese Simplified", "Japanese", "Russian", "French", "Italian", "Dutch", "Spanish", "German", "Korean" }
			.Select(n => Tgl("Toggle " + n, go, null)).ToArray();
		// These indices are cast dict values, so the language list above must follow dict's
		// numeric order.
		menu.languageToggles[(int)dict.nl].gameObject.SetActive(false);
		menu.languageToggles[(int)dict.es].gameObject.SetActive(false);
		foreach (Toggle toggle in menu.languageToggles)
		{
			// Added before the OnToggle listener, so it runs first. Turning French on while
			// English is on switches English off, which fires OnToggle(English), and only then
			// does OnToggle(French) run. Setting isOn on a toggle that is already off fires
			// nothing.
			toggle.onValueChanged.AddListener(on => { if (on) foreach (Toggle other in menu.languageToggles) if (other != toggle) other.isOn = false; });
			toggle.onValueChanged.AddListener(on => menu.OnToggle(toggle));
		}
		// 13 entries: sound and music at 0 and 1, then the 11 languages, so language toggle i is
		// allToggles[i + 2].
		menu.allToggles = toggles.Concat(menu.languageToggles).ToArray();
		menu.scrollBar = UI("Scrollbar", go).AddComponent<Scrollbar>();

		menu.resList = RowList("List Resolutions", go, "Btn Resolution", menu.OnClick);

		menu.panelConfirmAnim = UI("Panel Confirm", go).AddComponent<Animation>();
		menu.resetConfirmButton = Btn("Btn Reset Yes", menu.panelConfirmAnim.gameObject, menu.OnClick);
		Btn("Btn Reset No", menu.panelConfirmAnim.gameObject, menu.OnClick);
		menu.panelConfirmAnim.gameObject.SetActive(false);

		GamepadMapping mapping = UI("Gamepad Mapping", go).AddComponent<GamepadMapping>();
		mapping.confirmColor = new Color(0, 1, 0, 1);
		mapping.emptyColor = new Color(1, 0, 0, 1);
		mapping.gamepadNameLabel = Label("Label Gamepad Name", mapping.gameObject);
		// Each toggle's confirm image sits at its buttonIndex slot; slots no toggle sets stay empty.
		mapping.toggleConfirmImages = new Image[Enum.GetValues(typeof(buttonIndex)).Length];
		// slots and names are parallel lists of 15. The toggle for names[i] gets its confirm image
		// at slots[i], so "Action" lands at Top and "Up" at DPadUp. Reorder both lists or neither.
		var slots = new[] { buttonIndex.Top, buttonIndex.Bottom, buttonIndex.Right, buttonIndex.Left, buttonIndex.Start, buttonIndex.L1, buttonIndex.R1,
			buttonIndex.DPadUp, buttonIndex.DPadDown, buttonIndex.DPadRight, buttonIndex.DPadLeft,
			buttonIndex.SecondAnalogUp, buttonIndex.SecondAnalogDown, buttonIndex.SecondAnalogRight, buttonIndex.SecondAnalogLeft };
		string[] names = { "Action", "Attack", "Skill", "Block", "Start", "L1", "R1", "Up", "Down", "Right", "Left", "Up Second", "Down Second", "Right Second", "Left Second" };
		mapping.toggles = names.Select(n => Tgl("Toggle Settings Gamepad " + n, mapping.gameObject, mapping.OnToggle)).ToArray();
		for (int i = 0; i < slots.Length; i++)
			mapping.toggleConfirmImages[(int)slots[i]] = UI("Img Confirm", mapping.toggles[i].gameObject).AddComponent<Image>();
		mapping.buttons = new[] { Btn("Btn Settings Gamepad Clear", mapping.gameObject, mapping.OnClick) };
		mapping.configSingleButton = Btn("Btn Settings Gamepad Config Single", mapping.gameObject, mapping.OnClick);
		mapping.configAllButton = Btn("Btn Settings Gamepad Config All", mapping.gameObject, mapping.OnClick);
		menu.gamepadMapping = mapping;

		// Six entries: the four menu buttons, wired to the menu's OnClick, then the mapping's two
		// config buttons at 4 and 5, which stay wired to the mapping's OnClick.
		menu.allButtons = new[] { "Btn FullScreen", "Btn Reset", "Btn Reset Steam", "Btn Back" }.Select(n => Btn(n, go, menu.OnClick))
			.Concat(new[] { mapping.configSingleButton, mapping.configAllButton }).ToArray();
		return go;
	}
}
