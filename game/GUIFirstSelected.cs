/*
 * On enable, selects a starting UI object. While enabled, each frame, releasing the gamepad bottom
 * button clicks the selected Button or flips the selected Toggle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class GUIFirstSelected : MonoBehaviour
{
	public EventSystem eventSystem;
	public GameObject firstSelected;
	bool isEnabled;
	
	void OnEnable()
	{
		eventSystem.SetSelectedGameObject(firstSelected);
		isEnabled = true;
		StartCoroutine("UpdateInput");
	}
	public void Stop()
	{
		isEnabled = false;
		StopCoroutine("UpdateInput");
	}
	void OnDisable() { Stop(); }
	System.Collections.IEnumerator UpdateInput()
	{
		while(isEnabled)
		{
			if(GamepadX.GetAllButtonUp(buttonIndex.Bottom) && eventSystem)
			{
				if(eventSystem.currentSelectedGameObject)
				{
					Button menuButton = (Button)eventSystem.currentSelectedGameObject.GetComponent(typeof(Button));
					if(menuButton && menuButton.interactable) menuButton.onClick.Invoke();
				}
				// The selection is read again because the click handler can change or clear it; an
				// object with both a Button and a Toggle gets both actions.
				if(eventSystem.currentSelectedGameObject)
				{
					Toggle menuToggle = (Toggle)eventSystem.currentSelectedGameObject.GetComponent(typeof(Toggle));
					if(menuToggle && menuToggle.interactable) menuToggle.isOn = !menuToggle.isOn;
				}
			}
			yield return null;
		}
	}
}
