/*
 * Drives a side menu of tutorial buttons. Enabling it plays the show animation and selects the
 * first child for navigation. Each click plays a sound, and for any button except Btn Exit it
 * waits for the hide animation before acting. Btn Back returns to the previous menu through
 * MainManager, while Btn 0 to Btn 8 store their index in TutorialManager.playTutorial and load the
 * Tutorial scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class TutorialMenu : MonoBehaviour
{
	private MainManager mainManager;
	private Animation animComponent;


	public virtual void Awake()
	{
		mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
	}


	public virtual void OnEnable()
	{
		StartCoroutine(Open());
	}


	public virtual IEnumerator Open()
	{
		animComponent.Play("ShowSideMenu");
		// Selection is cleared now, and the first child is selected one frame later, after the
		// menu has started opening.
		mainManager.eventSystem.SetSelectedGameObject(null);
		
		yield return null;
		
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
	}
	
	
	public virtual IEnumerator Close()
	{
		animComponent.Play("HideSideMenu");
		// Waits for the hide clip's full length, so MenuOpen acts only once the menu is hidden.
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}


	public virtual void OnClick(Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		
		string name = inButton.gameObject.name;
		// Btn Exit only plays the press sound, with no close animation or scene change.
		if(name == "Btn Exit")
	        return;

	    StartCoroutine(MenuOpen(inButton));
	}


	public virtual IEnumerator MenuOpen(Button inButton)
	{
		yield return StartCoroutine(Close());

		string name = inButton.gameObject.name;
		// Names that match no branch still close the menu but do nothing else.
		if(name == "Btn Back")
			mainManager.MenuBack();
		else if(name == "Btn 0")
		{
			// A static field keeps its value across the scene load that follows.
			TutorialManager.playTutorial = 0;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 1")
		{
			TutorialManager.playTutorial = 1;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 2")
		{
			TutorialManager.playTutorial = 2;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 3")
		{
			TutorialManager.playTutorial = 3;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 4")
		{
			TutorialManager.playTutorial = 4;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 5")
		{
			TutorialManager.playTutorial = 5;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 6")
		{
			TutorialManager.playTutorial = 6;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 7")
		{
			TutorialManager.playTutorial = 7;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
		else if(name == "Btn 8")
		{
			TutorialManager.playTutorial = 8;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial");
		}
	}
}
