/*
 * Runs an on-screen keyboard for a calling GameObject. Show clears the text, locks the caller's
 * buttons and toggles, plays the rising animation and selects firstButton. OnKey edits the text,
 * or submits or cancels. Hide unlocks the caller, waits for the closing animation, and returns
 * focus to the caller's first child before deactivating. Show must run before Hide, since Hide
 * uses the controls and caller stored by Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class GUIKeyboard : MonoBehaviour
{
	public Button[] keyButton;

	public InputField textLabel;

	public GameObject submit;

	public Animation animComponent;

	private Button[] buttons;

	private Toggle[] toggles;

	public GameObject firstButton;

	public EventSystem[] eventSystems;

	public Text keyboardTitle;

	public GUIKeyboard()
	{
	}

	public virtual void Awake()
	{
		// The event systems are collected only here, so ones created later are never given
		// selection.
		eventSystems = (EventSystem[])UnityEngine.Object.FindObjectsOfType(typeof(EventSystem));
	}

	public virtual void Show(GameObject inObj, string inTitle)
	{
		textLabel.text = string.Empty;
		keyboardTitle.text = inTitle;
		gameObject.SetActive(true);
		submit = inObj;
		buttons = inObj.GetComponentsInChildren<Button>();
		toggles = inObj.GetComponentsInChildren<Toggle>();
		EnableButtons(buttons, toggles, false);
		animComponent.Play("ShowMenuUp");
		FirstSelected(firstButton);
	}

	public virtual void EnableButtons(Button[] inButtons, Toggle[] inToggles, bool inBool)
	{
		if (inButtons.Length > 0)
		{
			for (int i = 0; i < inButtons.Length; i++)
			{
				inButtons[i].interactable = inBool;
			}
		}
		if (inToggles.Length > 0)
		{
			for (int j = 0; j < inToggles.Length; j++)
			{
				inToggles[j].interactable = inBool;
			}
		}
	}

	public virtual void FirstSelected(GameObject inObj)
	{
		for (int i = 0; i < eventSystems.Length; i++)
		{
			eventSystems[i].SetSelectedGameObject(inObj);
		}
	}

	public virtual IEnumerator Hide()
	{
		// Hide does nothing when the animation object is inactive.
		if (animComponent.gameObject.activeSelf)
		{
			animComponent.Play("HideMenuDown");
			EnableButtons(buttons, toggles, true);
			// Deactivation waits the clip's full length so the closing animation can finish.
			yield return new WaitForSeconds(animComponent["HideMenuDown"].length);
			FirstSelected(submit.transform.GetChild(0).gameObject);
			gameObject.SetActive(false);
		}
	}

	public virtual void OnKey(Text inKey)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		// Keys are told apart by their GameObject name, not their text. Unmatched names only play
		// the sound.
		switch (inKey.gameObject.name)
		{
		case "Label Key":
			textLabel.text = textLabel.text + inKey.text;
			break;
		case "LabelSta Submit":
			if (textLabel.text.Length > 0)
			{
				// The caller may lack an OnKeyboard method without raising an error.
				submit.SendMessage("OnKeyboard", textLabel.text, SendMessageOptions.DontRequireReceiver);
			}
			StartCoroutine_Auto(Hide());
			break;
		case "LabelSta Space":
			textLabel.text = textLabel.text + " ";
			break;
		case "LabelSta Cancel":
			StartCoroutine_Auto(Hide());
			break;
		case "LabelSta Backspace":
			if (textLabel.text.Length > 0)
			{
				// For example, "abc" becomes "ab".
				textLabel.text = textLabel.text.Substring(0, textLabel.text.Length - 1);
			}
			break;
		}
	}

	public virtual void Main()
	{
	}
}
