/*
 * Drives the main side menu of the start screen. Each enable runs Open, which calls Disconnect,
 * CheckWebInvite and CancelInvite on PhotonX, plays the show animation, starts the Secret watcher
 * and focuses the first child one frame later. A click either quits, opens a web page or runs
 * MenuOpen, which waits for the hide animation, asks MainManager for the matching menu and
 * deactivates this object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class StartMenu : MonoBehaviour
{
	private MainManager mainManager;

	private Animation animComponent;

	private PhotonX photonX;

	public StartMenu()
	{
	}

	public virtual void Awake()
	{
		mainManager = (MainManager)MonoBehaviour.FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
	}

	public virtual void OnEnable()
	{
		StartCoroutine(Open());
	}

	public virtual System.Collections.IEnumerator Open()
	{
		// PhotonX is looked up on the first open and then kept.
		if (!photonX)
		{
			photonX = (PhotonX)MonoBehaviour.FindObjectOfType(typeof(PhotonX));
		}
		photonX.Disconnect();
		StartCoroutine(photonX.CheckWebInvite());
		photonX.CancelInvite();
		animComponent.Play("ShowSideMenu");
		// Secret is started by name so that StopCoroutine("Secret") in Close can stop it, because
		// Unity stops coroutines by name only when they were started by name.
		StartCoroutine("Secret");
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
	}

	public virtual System.Collections.IEnumerator Close()
	{
		animComponent.Play("HideSideMenu");
		StopCoroutine("Secret");
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}

	public virtual void OnClick(Button inButton)
	{
		AudioPlayer.PlaySound(7);
		string text;
		text = ((UnityEngine.Component)inButton).gameObject.name;
		string text2;
		text2 = text;
		if (text2 == "Btn Exit")
		{
			Quit();
		}
		else if (text2 == "Btn Full")
		{
			Application.OpenURL("http://store.steampowered.com/app/425450");
		}
		else
		{
			StartCoroutine(MenuOpen(inButton));
		}
	}

	public virtual System.Collections.IEnumerator MenuOpen(Button inButton)
	{
		yield return StartCoroutine(Close());
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Play")
		{
			mainManager.MenuOpen(menuIndex.Play);
		}
		else if (buttonName == "Btn Comp")
		{
			mainManager.MenuOpen(menuIndex.Comp);
		}
		else if (buttonName == "Btn Custom")
		{
			mainManager.MenuOpen(menuIndex.Custom);
		}
		else if (buttonName == "Btn Settings")
		{
			mainManager.MenuOpen(menuIndex.Settings);
		}
		else if (buttonName == "Btn Credits")
		{
			mainManager.MenuOpen(menuIndex.Credits);
		}
		else if (buttonName == "Btn Tutorial")
		{
			mainManager.MenuOpen(menuIndex.Tutorial);
		}
		// The menu deactivates itself after any button other than exit or the web link, even a
		// name that matches no branch above.
		gameObject.SetActive(false);
	}

	public virtual void Quit()
	{
		Application.Quit();
	}

	public virtual System.Collections.IEnumerator Secret()
	{
		string hello;
		hello = "unlock";
		string str;
		str = "02304";
		string check;
		check = null;
		// check holds the last accepted element and is shared by the keyboard and gamepad
		// sequences. A press of element i counts when i is 0 or check equals element i - 1, so
		// progress moves one element at a time. Keys outside the sequence, or elements pressed out
		// of turn, leave check unchanged, and accepting the last element calls Unlock.
		while (true)
		{
			int i;
			i = 0;
			for (i = 0; i < hello.Length; i++)
			{
				if (Input.GetKeyUp(hello[i].ToString()))
				{
					string text;
					text = check;
					string text2;
					text2 = hello[Mathf.Clamp(i - 1, 0, hello.Length)].ToString();
					if (text == text2 || i == 0)
					{
						check = hello[i].ToString();
						if (i == hello.Length - 1)
						{
							Unlock();
						}
					}
				}
			}
			i = 0;
			for (i = 0; i < str.Length; i++)
			{
				// Each character of str is parsed as a digit and cast to a buttonIndex, so the
				// gamepad sequence is a list of button numbers.
				if (GamepadX.GetAllButtonUp((buttonIndex)int.Parse(str[i].ToString())))
				{
					string text5;
					text5 = check;
					string text6;
					text6 = str[Mathf.Clamp(i - 1, 0, str.Length)].ToString();
					if (text5 == text6 || i == 0)
					{
						check = str[i].ToString();
						if (i == str.Length - 1)
						{
							Unlock();
						}
					}
				}
			}
			// Yielding every frame repeats both checks once per frame until Close stops the
			// coroutine.
			yield return null;
		}
	}

	public virtual void Unlock()
	{
		AudioPlayer.PlaySound(15);
		StageAchievements.Unlock();
		CharAchievements.Unlock();
		Debug.Log("Unlocked");
	}

	public virtual void Main()
	{
	}
}
