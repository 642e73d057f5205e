/*
 * Picks a difficulty from a side menu. Enabling it plays the show animation, resets the
 * event-system selection and fills one progress bar per difficulty row. Clicks other than Exit
 * start MenuOpen, which waits for Close's hide animation before acting on the button name. Each
 * difficulty button writes a scale and a level to PlayerDataX and opens the Local menu, while Back
 * returns through MainManager. Open and Close rely on the references that Awake caches.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Side menu that picks a difficulty and shows completion per difficulty row.
/// </summary>
public class DifficultyMenu : MonoBehaviour
{
	MainManager mainManager;
	Animation animComponent;
	public Slider[] progressBars;

	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType (typeof(MainManager));
		animComponent = (Animation)GetComponent (typeof(Animation));
	}

	public virtual void OnEnable ()
	{
		StartCoroutine (Open ());
	}

	public virtual IEnumerator Open ()
	{
		animComponent.Play ("ShowSideMenu");
		mainManager.eventSystem.SetSelectedGameObject (null);
		// The bars below are filled only after this one-frame wait, once the first child has been
		// selected.
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject (transform.GetChild (0).gameObject);
		// progressBars needs at least difCount entries; each bar is stages completed over total
		// stages, e.g. 6 of 12 gives 0.5.
		for (int row = 0; row < StageAchievements.difCount; row++) {
			float floatValue = StageAchievements.TotalCompleted (row);
			progressBars [row].value = floatValue / GameData.stagesLength;
		}
	}

	public virtual IEnumerator Close ()
	{
		animComponent.Play ("HideSideMenu");
		// Yields for the clip's length, so a caller waiting on Close resumes after the menu has
		// slid out.
		yield return new WaitForSeconds (animComponent ["HideSideMenu"].length);

	}

	public virtual void OnClick (Button inButton)
	{
		AudioPlayer.PlaySound ((int)soundIndex.Press);
		string objectName = inButton.gameObject.name;

		// Exit does nothing here and does not close the menu.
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
		} else if (objectName == "Btn Beginner") {
			// The scale runs 0.7, 1 and 1.5 from Beginner to God, with Advanced as the 1.0
			// baseline.
			PlayerDataX.difficultyScale = 0.7f;
			PlayerDataX.difficultyLevel = difficultyIndex.Beginner;
			mainManager.MenuOpen (menuIndex.Local);
			yield break;
		} else if (objectName == "Btn Advanced") {
			PlayerDataX.difficultyScale = 1;
			PlayerDataX.difficultyLevel = difficultyIndex.Advanced;
			mainManager.MenuOpen (menuIndex.Local);
			yield break;
		} else if (objectName == "Btn God") {
			PlayerDataX.difficultyScale = 1.5f;
			PlayerDataX.difficultyLevel = difficultyIndex.God;
			mainManager.MenuOpen (menuIndex.Local);
			yield break;
		}
	}

	public virtual void Main ()
	{
	}
}
