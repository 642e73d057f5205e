/*
 * Steps through a series of start-screen menus and then loads the Intro scene. SelectMenu toggles
 * the given entry of menus and appends its index to the prevMenus history that Back reads. Next
 * opens the following menu; after the last one it waits, starts the fade and polls fade.isDone
 * each frame before loading. UserInput maps gamepad and Escape input onto Back and onto the
 * selected UI button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class StartManager : MonoBehaviour
{
	public EventSystem eventSystem;

	public GameObject[] menus;

	private int[] prevMenus;

	private int currentMenu;

	public GUIFade fade;

	public StartManager()
	{
	}

	public virtual void Awake()
	{
		eventSystem = (EventSystem)MonoBehaviour.FindObjectOfType(typeof(EventSystem));
		SelectMenu(0);
		GamepadX.LoadJoysticks();
	}

	public virtual void Update()
	{
		UserInput();
	}

	public virtual void SelectMenu(int inSelect)
	{
		ToolsX.SingleObjectToggle(menus[inSelect], menus, true);
		prevMenus = ToolsX.AddToIntArray(prevMenus, inSelect);
	}

	public virtual void Back()
	{
		// Back needs at least two history entries, so from the first menu there is nothing to
		// return to.
		if (prevMenus.Length > 1)
		{
			SelectMenu(prevMenus.Length - 2);
			prevMenus = ToolsX.RemoveLastFromIntArray(prevMenus, 2);
		}
	}

	public virtual System.Collections.IEnumerator Next()
	{
		currentMenu++;
		if (currentMenu < menus.Length)
		{
			SelectMenu(currentMenu);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(fade.Fade(1f, 0.3f));
			while (!fade.isDone)
			{
				yield return null;
			}
			SceneManager.LoadScene("Intro");
		}
	}

	public virtual void ScriptInput(GameObject inObj)
	{
		// Setting currentMenu to the index of inObj makes Next open the menu after it.
		currentMenu = ToolsX.GetArrayIndex(menus, inObj);
		StartCoroutine(Next());
	}

	public virtual void UserInput()
	{
		// The Start button, the Esc button, or releasing Escape all go back.
		if (GamepadX.GetAllButtonUp(buttonIndex.Start) || Input.GetButtonUp("Esc") || Input.GetKeyUp(KeyCode.Escape))
		{
			Back();
		}
		// Releasing the gamepad's Bottom button clicks the selected button, but only when that
		// button is interactable.
		if (!GamepadX.GetAllButtonUp(buttonIndex.Bottom))
		{
			return;
		}
		if (eventSystem.currentSelectedGameObject)
		{
			Button button = (Button)eventSystem.currentSelectedGameObject.GetComponent(typeof(Button));
			if (button)
			{
				if (button.interactable)
				{
					button.onClick.Invoke();
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
