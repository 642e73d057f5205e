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
		MainManager mainManager;
		mainManager = (MainManager)MonoBehaviour.FindObjectOfType(typeof(MainManager));
		this.mainManager = mainManager;
		Animation component;
		component = (Animation)GetComponent(typeof(Animation));
		animComponent = component;
	}

	public virtual void OnEnable()
	{
		StartCoroutine(Open());
	}

	public virtual System.Collections.IEnumerator Open()
	{
		if (!photonX)
		{
			PhotonX val;
			val = (PhotonX)MonoBehaviour.FindObjectOfType(typeof(PhotonX));
			photonX = val;
		}
		// Opening the title menu always leaves any Photon room, checks for a web invite and then
		// cancels pending invites.
		photonX.Disconnect();
		StartCoroutine(photonX.CheckWebInvite());
		photonX.CancelInvite();
		animComponent.Play("ShowSideMenu");
		// Started by name so that Close can stop it by name; StopCoroutine with a string only
		// stops coroutines started that way.
		StartCoroutine("Secret");
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		EventSystem eventSystem;
		EventSystem eventSystem2;
		eventSystem2 = mainManager.eventSystem;
		eventSystem = eventSystem2;
		GameObject val2;
		Transform child;
		child = transform.GetChild(0);
		val2 = child.gameObject;
		eventSystem.SetSelectedGameObject(val2);
	}

	public virtual System.Collections.IEnumerator Close()
	{
		animComponent.Play("HideSideMenu");
		StopCoroutine("Secret");
		AnimationState animationState;
		animationState = animComponent["HideSideMenu"];
		object waitTime;
		waitTime = new WaitForSeconds(animationState.length);
		yield return waitTime;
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
		string text;
		text = ((UnityEngine.Component)inButton).gameObject.name;
		string text2;
		text2 = text;
		if (text2 == "Btn Play")
		{
			mainManager.MenuOpen(menuIndex.Play);
		}
		else if (text2 == "Btn Comp")
		{
			mainManager.MenuOpen(menuIndex.Comp);
		}
		else if (text2 == "Btn Custom")
		{
			mainManager.MenuOpen(menuIndex.Custom);
		}
		else if (text2 == "Btn Settings")
		{
			mainManager.MenuOpen(menuIndex.Settings);
		}
		else if (text2 == "Btn Credits")
		{
			mainManager.MenuOpen(menuIndex.Credits);
		}
		else if (text2 == "Btn Tutorial")
		{
			mainManager.MenuOpen(menuIndex.Tutorial);
		}
		((UnityEngine.Component)this).gameObject.SetActive(false);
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
		// check holds the last accepted character of either sequence. The keyboard and the gamepad
		// share it.
		string check;
		check = null;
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
					// A key is accepted only when it follows the previously accepted character, or
					// when it is the first character of the sequence. The final character calls
					// Unlock.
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
				// Each digit is cast to a buttonIndex value, so str must contain only single
				// digits.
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
