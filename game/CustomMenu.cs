/*
 * Runs a side menu for editing, saving and deleting character profiles through a character editor.
 * Enabling the object starts Open, which shows the menu, turns on the editor and starts Load;
 * Load's one-time setup waits until the editor's player mesh has loaded. Buttons are told apart by
 * their object names. Profile, next and previous buttons act on the editor directly, and every
 * other button goes through MenuOpen, which first waits for Close to finish. A name typed on the
 * keyboard goes to OnKeyboard, which formats it and hands it to OnSubmitInput.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CustomMenu : MonoBehaviour
{
	MainManager mainManager;
	Animation animComponent;
	public GUICharacterEditor charEditorScript;
	public GUICarousel profileCarousel;
	/// <summary>
	/// Set at the end of Load so that later Open calls skip the editor setup.
	/// </summary>
	bool isLoaded;
	public CreateSelect createSelect;
	
	[Header ("UI")]
	public Button btnSaveProfile;
	public Button btnDeleteProfile;

	public GUIKeyboard keyboard;
	public List list;

	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType (typeof(MainManager));
		animComponent = (Animation)GetComponent (typeof(Animation));
	}

	public virtual void OnEnable ()
	{
		StartCoroutine (Open ());
	}

	public virtual IEnumerator Load ()
	{
		if (!isLoaded) {
			// Camera.rect returns a copy, so the widened rect must be assigned back for the full
			// width to take effect.
			Rect cameraRect = ((Camera)charEditorScript.GetComponent (typeof(Camera))).rect;
			cameraRect.width = 1;
			((Camera)charEditorScript.GetComponent (typeof(Camera))).rect = cameraRect;
			charEditorScript.guiMainControl = gameObject;
			charEditorScript.selectButton.guiMainControl = gameObject;
			// UpdateTint and RandomStyle below run only after the mesh reports loaded, one frame
			// check per loop.
			while (!charEditorScript.playerMeshScript.isLoaded) {
				yield return null;
			}
			charEditorScript.selectButton.gameObject.SetActive (false);
			charEditorScript.UpdateTint ();
			charEditorScript.RandomStyle ();
			profileCarousel.selectTarget (0);
			isLoaded = true;
		}
	}

	public virtual IEnumerator Open ()
	{
		animComponent.Play ("ShowSideMenu");
		charEditorScript.gameObject.SetActive (true);
		StartCoroutine (Load ());
		btnDeleteProfile.gameObject.SetActive (true);
		// Clearing the selection and yielding one frame before selecting the first child makes the
		// new selection apply on the next frame.
		mainManager.eventSystem.SetSelectedGameObject (null);
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject (transform.GetChild (0).gameObject);
	}

	public virtual IEnumerator Close ()
	{
		if (keyboard.gameObject.activeSelf) {
			StartCoroutine (keyboard.Hide ());
		}
		animComponent.Play ("HideSideMenu");
		charEditorScript.gameObject.SetActive (false);
		// Waiting for the clip's length lets MenuOpen act only after the menu has slid away.
		yield return new WaitForSeconds (animComponent ["HideSideMenu"].length);

	}

	public virtual void OnKeyboard (string inText)
	{
		// The first letter is upper-cased and the rest lower-cased, so "bOB" becomes "Bob" before
		// it is submitted and shown.
		inText = (inText.Substring (0, 1).ToUpper () + inText.Substring (1, inText.Length - 1).ToLower ());
		OnSubmitInput (inText);
		charEditorScript.labelName.text = inText;
	}

	public virtual void OnSubmitInput (string inText)
	{
		// EditProfile is always tried first; a new profile is added only when it returns false and
		// the name is not empty.
		if (!charEditorScript.EditProfile (inText) && !string.IsNullOrEmpty (inText)) {
			charEditorScript.selectButton.OnTouchLoad (false);
			charEditorScript.AddProfile (inText);
			btnDeleteProfile.gameObject.SetActive (true);
		}
	}

	public virtual void OnToggle (Toggle inToggle)
	{
		string objectName = inToggle.gameObject.name;
		if (objectName == "Toggle Edit") {
			createSelect.isEdit = inToggle.isOn;
			// Turning edit mode off opens the keyboard to ask for a profile name.
			if (!inToggle.isOn) {
				keyboard.Show (gameObject, LanguageX.GetText ("Text Profile Name"));
			}
			return;
		}
	}

	public virtual void OnClick (Button inButton)
	{
		AudioPlayer.PlaySound ((int)soundIndex.Press);
		string objectName = inButton.gameObject.name;

		if (objectName == "Btn Save Profile") {
			keyboard.Show (gameObject,LanguageX.GetText ("Text Profile Name"));
			return;
		} else if (objectName == "Btn Delete All Profiles") {
			charEditorScript.DeleteAllProfiles ();
			return;
		} else if (objectName == "Btn Delete Profile") {
			StartCoroutine (charEditorScript.DeleteProfile (charEditorScript.CurrentProfile ()));
			return;
		} else if (objectName == "Btn Next Profile") {
			charEditorScript.NextProfile (1);
			return;
		} else if (objectName == "Btn Previous Profile") {
			charEditorScript.NextProfile (-1);
			return;
		} else {

			// Any unmatched name, including Btn Back, closes the menu before acting.
			StartCoroutine (MenuOpen (inButton));
			return;
		}
	}

	public virtual IEnumerator MenuOpen (Button inButton)
	{
		yield return StartCoroutine (Close ());
		string objectName = inButton.gameObject.name;
		// Only Btn Back does anything after closing; other names just leave the menu closed.
		if (objectName == "Btn Back") {
			mainManager.MenuBack ();
			yield break;
		}
	}

	public virtual void Main ()
	{
	}
}
