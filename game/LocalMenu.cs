/*
 * Runs the local-play side menu. Enabling it shows the menu, the character select object and the
 * divider. Every button except Btn Exit goes through MenuOpen. MenuOpen waits for Close's hide
 * animation, then goes back or opens the Stages menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LocalMenu : MonoBehaviour
{
	MainManager mainManager;
	Animation animComponent;
	public GameObject characterSelectObj;
	public GameObject divider;

	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType (typeof(MainManager));
		animComponent = (Animation)GetComponent (typeof(Animation));
	}

	public virtual void OnEnable ()
	{
		Open ();
	}

	public virtual void OnDisable ()
	{
		// The divider is checked here before use.
		if (divider) {
			divider.SetActive (false);
		}
	}

	public virtual void Open ()
	{
		animComponent.Play ("ShowSideMenu");
		characterSelectObj.SetActive (true);
		divider.SetActive (true);
	}

	public virtual IEnumerator Close ()
	{
		divider.SetActive (false);
		animComponent.Play ("HideSideMenu");
		characterSelectObj.SetActive (false);
		yield return new WaitForSeconds (animComponent ["HideSideMenu"].length);

	}

	public virtual void OnClick (Button inButton)
	{
		AudioPlayer.PlaySound ((int)soundIndex.Press);
		string objectName = inButton.gameObject.name;

		// Btn Exit only plays the press sound.
		if (objectName == "Btn Exit") {
			return;
		} else {

			StartCoroutine (MenuOpen (inButton));
			return;
		}
	}

	public virtual IEnumerator MenuOpen (Button inButton)
	{
		yield return StartCoroutine (Close ());
		string objectName = inButton.gameObject.name;
		if (objectName == "Btn Back") {
			mainManager.MenuBack ();
			yield break;
		} else if (objectName == "Btn Next") {
			mainManager.MenuOpen (menuIndex.Stages);
			yield break;
		}
	}

	public virtual void Main ()
	{
	}
}
