/*
 * Shows the credits side menu with an animation and gives focus to its first child. A button press
 * plays a sound, and Back plays the hide animation before returning to the previous menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

[Serializable]
public class CreditsMenu : MonoBehaviour
{
	private MainManager mainManager;
	private Animation animComponent;
	
	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
	}
	
	public virtual void  OnEnable ()
	{
		StartCoroutine(Open());
	}
	
	public virtual IEnumerator Open ()
	{
		animComponent.Play("ShowSideMenu");
		// The selection is cleared and set again a frame later, so the first child is the selected
		// object once the menu starts showing.
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
	}
	
	public virtual IEnumerator Close ()
	{
		animComponent.Play("HideSideMenu");
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}
	
	public virtual void  OnClick (Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		string buttonName = inButton.gameObject.name;
		// Exit only plays the press sound.
		if (buttonName == "Btn Exit")
		    return;
		else StartCoroutine(MenuOpen(inButton));
	}
	
	public virtual IEnumerator MenuOpen (Button inButton)
	{
		yield return StartCoroutine(Close());
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Back") mainManager.MenuBack();
		else if (buttonName == "Btn Next") {
		}
	}
	
	public virtual void  Main ()
	{

	}
}
