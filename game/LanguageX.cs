/*
 * Localizes on-screen labels by loading a saved language choice from PlayerPrefs and a dictionary
 * table, then looking up each label's text by its GameObject name and the language's name.
 * UpdateAllLabels stores the chosen language, rewrites every TextMesh and UI Text under manager,
 * then runs Next, which sends manager a ScriptInput message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


[System.Serializable]
public class LanguageX : MonoBehaviour {

	public static string gameName = "GoatPunks";
	public static string gameID = "goatPunks";
	public static float gameVersion = 0.25f;
	public static string[,] dictionary;
	public static dict currentLanguage;
	public GameObject manager;
	public Text loadingLabel;

	public static dict LoadLanguage () {
		// A missing key defaults to 0, which maps to dict.en.
		if(!PlayerPrefs.HasKey("Language")) PlayerPrefs.SetInt("Language", 0);
		currentLanguage = (dict)PlayerPrefs.GetInt("Language");
		// The table is loaded once and reused by later calls.
		if(dictionary == null) dictionary = ToolsX.CsvToMultiArray("Language/Dict");
		return currentLanguage;
	}

	public static string GetText (string inKey) {
		string outString = ToolsX.GetStringFromMultiArray(inKey, currentLanguage.ToString(), dictionary);
		if(!string.IsNullOrEmpty(outString)) {
			// Example: a stored value "Ver <GV><RE>OK" becomes "Ver 0.25", a line break, then
			// "OK".
			outString = outString.Replace("<RE>", "\n");
			outString = outString.Replace("<GV>", gameVersion.ToString());
		}
		return outString;
	}

	public static void UpdateLanguage (dict inLanguage) {
		currentLanguage = inLanguage;
		PlayerPrefs.SetInt("Language", (int)inLanguage);
	}

	public static void UpdateAllChildLabels (GameObject inParent) {
		// Passing true includes inactive children, so hidden labels are translated too.
		TextMesh[] labels = inParent.GetComponentsInChildren<TextMesh>(true);
		foreach(TextMesh label in labels) {
			UpdateLabel(label);
		}
		Text[] text = inParent.GetComponentsInChildren<Text>(true);
		foreach(Text label in text) {
			UpdateLabel(label);
		}
	}

	public static void UpdateLabel (TextMesh inText) {
		string newString = GetText(inText.gameObject.name);
		// An empty or missing entry leaves the label's existing text unchanged.
		if(!string.IsNullOrEmpty(newString)) inText.text = newString;
	}

	public static void UpdateLabel (Text inText) {
		string newString = GetText(inText.gameObject.name);
		if(!string.IsNullOrEmpty(newString)) inText.text = newString;
	}

	public virtual void Start () {
		// Only runs when a language was saved earlier; otherwise labels keep their text until
		// UpdateAllLabels is called.
		if(PlayerPrefs.HasKey("Language")) UpdateAllLabels((int)LoadLanguage());
	}

	public virtual void UpdateAllLabels (int inLanguage) {
		LoadLanguage();
		UpdateLanguage((dict)inLanguage);
		UpdateAllChildLabels(manager);
		// Stopping first restarts Next rather than running two copies at once.
		StopCoroutine("Next");
		StartCoroutine("Next");
	}

	public virtual IEnumerator Next () {
		// For ru or fr with a label set, a dot is added every 0.1 s for 7 s, about 70 dots, before
		// the message.
		if(loadingLabel) if(currentLanguage == dict.ru || currentLanguage == dict.fr) {
			float startTime = Time.time;
			loadingLabel.text = string.Empty;
			while(Time.time < startTime + 7f) {
				loadingLabel.text += ".";
				yield return new WaitForSeconds(0.1f);
			}
		}
		manager.SendMessage("ScriptInput", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
