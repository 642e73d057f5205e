/*
 * Shows the stage achievement list for the current difficulty, animating each stage's progress bar
 * from saved counters and totals and showing award or notice panels for new unlocks. Open builds
 * the rows and copies counters, totals and completion flags out of StageAchievements. It fills the
 * labels through PreloadData, then runs the show animation, AnimateOn and Close in that order.
 * ScrollUpdate runs alongside and moves the list by the scrollbar value times the height worked
 * out in CreateRows. UserInput is polled once per frame to skip bar animations and dismiss panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class GUIListManager : MonoBehaviour
{	
	public GameManager gameManagerScript;

	public GameObject achivementsParent;
	public GUIListRow[] rows;
	public Scrollbar scrollBarCtrl;
	public RectTransform scrollBarPanel;
	public RectTransform listPanel;
	public GUIListNotice noticePanel;
	public GUIListNotice awardPanel;
	public Animation animComponent;
	
	/// <summary>
	/// AnimateOn sets this to the stage whose challenge was newly completed; it starts at -1.
	/// </summary>
	public int unlockedStage = -1;

	/// <summary>
	/// Scroll range in local units: the sum of the row heights minus the part that fits in
	/// listPanel, added up by CreateRows.
	/// </summary>
	private float height;
	/// <summary>
	/// These four arrays are indexed by stage and hold values for the current difficulty only.
	/// </summary>
	public float[] counters;
	public float[] totals;
	public bool[] completedTasks;
	public bool[] prevCompletedTasks;
	
	private string[] titles;
	private string[] descs;
	
	public virtual IEnumerator Open () {
		achivementsParent.SetActive(true);
		// ScrollUpdate is started by name so that Close can stop it with StopCoroutine(string).
		StartCoroutine ("ScrollUpdate");
		
		CreateRows(GameData.stagesLength);
		if(!gameManagerScript) gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));

		gameManagerScript.mainCameraScript.eventSystem.gameObject.SetActive(true);
		gameManagerScript.mainCameraScript.eventSystem.SetSelectedGameObject(scrollBarCtrl.gameObject);

		// The row of prevCompletedTasks2 is read before SavePrevious(2) runs, so this list works
		// from the values held before that call.
		StageAchievements.Load();
		titles = new string[GameData.stagesLength];
		descs = new string[GameData.stagesLength];
		counters = new float[GameData.stagesLength];
		totals = new float[GameData.stagesLength];
		
		int count = 0;
		for(count = 0; count < GameData.stagesLength; count++) {
			counters[count] = StageAchievements.counters[((int)PlayerDataX.difficultyLevel),count];
			totals[count] = StageAchievements.totals[((int)PlayerDataX.difficultyLevel),count];
		}
		
		completedTasks = ToolsX.GetRowFromMultiArray((int)PlayerDataX.difficultyLevel, StageAchievements.completedTasks);
		prevCompletedTasks = ToolsX.GetRowFromMultiArray((int)PlayerDataX.difficultyLevel, StageAchievements.prevCompletedTasks2);
		StageAchievements.SavePrevious(2);

		for (int i = 0; i < GameData.stagesLength; i++) {
			titles[i] = LanguageX.GetText("StageName"+i);
			// God difficulty uses one shared description for every stage; <N> becomes that stage's
			// total.
			if(PlayerDataX.difficultyLevel == difficultyIndex.God) descs[i] = LanguageX.GetText("Text Stage Challenge King").Replace("<N>",totals[i].ToString());
			else descs[i] = LanguageX.GetText("Text Stage Challenge "+i).Replace("<N>",totals[i].ToString());
		}

		// The list is shown only while some stage challenge at this difficulty is still open, or a
		// new character arrived while character achievements are incomplete; otherwise the parent
		// is hidden again at once.
		if(!StageAchievements.isAllCompleted[(int)PlayerDataX.difficultyLevel] || (!CharAchievements.isAllCompleted && CharAchievements.isNewChar)) {
			PreloadData();

			animComponent.Play("ShowAchievements");
			yield return new WaitForSeconds(animComponent["ShowAchievements"].length);
			yield return StartCoroutine(AnimateOn());
			StartCoroutine(Close());
		} else {
			achivementsParent.SetActive(false);
		}
	}

	public virtual IEnumerator Close () {
		// If the list is already hidden, Close has no effect.
		if(achivementsParent.activeSelf) {
			gameManagerScript.mainCameraScript.eventSystem.gameObject.SetActive(false);
			awardPanel.gameObject.SetActive(false);
			noticePanel.gameObject.SetActive(false);
		
			StopCoroutine("OpenDelay");
			StopCoroutine ("ScrollUpdate");
		
			animComponent.Play("HideAchievements");
			yield return new WaitForSeconds(animComponent["HideAchievements"].length);
		
			achivementsParent.SetActive(false);
		}
	}

	/// <summary>
	/// Row 0 is the template placed in the scene. When the count differs, clones are stacked one
	/// row height apart; with rows 50 high, row 0 sits at y 50, row 1 at 0 and row 2 at -50. When
	/// the count already matches, only the bars, scrollbar and panels are reset.
	/// </summary>
	public virtual void CreateRows (int inNum){
		if((rows).Length != inNum) {
			GUIListRow firstBone = rows[0];
			rows = new GUIListRow[inNum];
	
			for(int i = 0; i < inNum; i++) {
				if(i == 0) rows[i] = firstBone;
				else {
					rows[i] = Instantiate(firstBone, firstBone.transform.position, firstBone.transform.rotation) as GUIListRow;
					rows[i].transform.SetParent(firstBone.transform.parent, false);
					rows[i].rectTransform.position = firstBone.rectTransform.position;
				}
		
				float yPos = i * -rows[i].rectTransform.rect.height + rows[i].rectTransform.rect.height;
				rows[i].transform.localPosition = new Vector3(rows[i].transform.localPosition.x, yPos, rows[i].transform.localPosition.z);
				height += rows[i].rectTransform.rect.height;
				
				rows[i].progressBar.value = 0;
			}
			// Example: five rows 50 high and a panel 150 high give 250 - (150 - 50) = 150.
			height -= listPanel.rect.height - rows[0].rectTransform.rect.height;
		} else {
			foreach(GUIListRow row in rows) row.progressBar.value = 0;
			scrollBarCtrl.value = 0;
			awardPanel.gameObject.SetActive(false);
			noticePanel.gameObject.SetActive(false);
		}
	}

	public virtual void PreloadData (){
		// This loop runs over titles, so rows must be at least as long; Open calls CreateRows with
		// the same stage count first.
		for(int i = 0; i < (titles).Length; i++) {
			rows[i].progressBar.value = 0;
			rows[i].titleLabel.text = titles[i];	
			rows[i].descLabel.text = descs[i].Replace("<N>",totals[i].ToString());
		}
	}

	public virtual IEnumerator AnimateOn (){
		if(!gameManagerScript) gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));
		
		if(CharAchievements.isNewChar) {
			// The flag is cleared first so this award shows only once.
			CharAchievements.isNewChar = false;
			awardPanel.gameObject.SetActive(true);
			awardPanel.titleLabel.text = awardPanel.descLabel.text = LanguageX.GetText("StageName"+gameManagerScript.globalStageSelect).ToUpper()+"\n"+LanguageX.GetText("Text Char Unlock");
			AudioPlayer.PlaySound((int)soundIndex.Won);

			var startTime = Time.time;
			var isPressed = false;
			while(Time.time < (startTime+5) && !isPressed) {
				isPressed = UserInput();
				yield return null;
			}
			awardPanel.gameObject.SetActive(false);
			// The award waits up to five seconds or until input, then the NewCharacter scene is
			// loaded.
			SceneManager.LoadScene("NewCharacter");
		}
		
		// Row 0 is shown as complete without a bar animation, and the loop below starts at 1.
		rows[0].progressBar.value = 1;
		rows[0].descLabel.text = LanguageX.GetText("Text Complete");
		rows[0].Complete(true);
	
		var startTime2 = Time.time;
		float maxNum = counters.Length;

		for(var a = 1; a < counters.Length; a++) {
			float barValue = 0;
			float scrollBarVal = 0;
			var isSkipped = false;
			// The bar keeps growing while it is below its target, or while the scrollbar has not
			// caught up, until input skips it. The target is the counter clamped to 0..total,
			// divided by the total; 30 of 60 gives 0.5.
			while((barValue < (Mathf.Clamp(counters[a], 0, totals[a]) / totals[a] ) || scrollBarCtrl.value < (scrollBarVal - 0.001f)) && !isSkipped) {
				barValue += 0.01f;
				// The +0.03 lets barValue pass the target. A full bar reaches 1.03, so the barValue >= 1
				// check below can succeed; a half-done one stops at 0.53.
				barValue = Mathf.Clamp(barValue, 0, ( Mathf.Clamp(counters[a], 0, totals[a]) / totals[a] )) + .03f;
				rows[a].progressBar.value = barValue;
				// The scrollbar aims at (a+1)/rows, so row 4 of 10 aims at 0.5, and Lerp eases it
				// there.
				scrollBarVal = ( (a+1) / (float)maxNum );
				scrollBarCtrl.value = Mathf.Lerp(scrollBarCtrl.value, scrollBarVal, Time.deltaTime * 8);
				
				// The score sound plays at most once every 0.1 seconds.
				if(Time.time > startTime2+.1f) {
					AudioPlayer.PlaySound((int)soundIndex.Score);
					startTime2 = Time.time;
				}
				
				isSkipped = UserInput();
				yield return null;
			}

			// A full bar on a stage that was not complete before counts as a first completion. If
			// the bar is skipped before it fills, barValue stays below 1 and this branch is not
			// taken.
			if(a > 0 && !prevCompletedTasks[a] && barValue >= 1) {
				awardPanel.gameObject.SetActive(true);
				awardPanel.titleLabel.text = awardPanel.descLabel.text = LanguageX.GetText("StageName"+a).ToUpper()+"\n"+LanguageX.GetText("Text Stage Unlocked");
				rows[a].descLabel.text = LanguageX.GetText("Text Complete");
				AudioPlayer.PlaySound((int)soundIndex.Won);
				unlockedStage = a;
				
				var startTime3 = Time.time;
				var isPressed = false;
				while(Time.time < (startTime3+8) && !isPressed) {
					isPressed = UserInput();
					yield return null;
				}
				awardPanel.gameObject.SetActive(false);
			} else if(a > 0 && prevCompletedTasks[a] == false && barValue > .65f) {
				SteamX.ShowProgress("StageStats"+(a+1), counters[a], totals[a]);
				noticePanel.titleLabel.text = LanguageX.GetText("StageName"+a)+"\n"+( totals[a] - counters[a] ).ToString()+" "+LanguageX.GetText("Text To Go");
				noticePanel.descLabel.text = LanguageX.GetText("Text Stage Challenge "+a).Replace("<N>",totals[a].ToString());
				noticePanel.gameObject.SetActive(true);

				var startTime4 = Time.time;
				var isPressed = false;
				while(Time.time < (startTime4+5) && !isPressed) {
					isPressed = UserInput();
					yield return null;
				}
				noticePanel.gameObject.SetActive(false);
			}
			
			// Either flag marks the row complete, whatever the bar reached.
			if(prevCompletedTasks[a] || completedTasks[a]) {
				rows[a].descLabel.text = LanguageX.GetText("Text Complete");
				rows[a].Complete(true);
			}
		}

		// AnimateOn returns only after a final press, so Open's Close runs after the player
		// dismisses the list.
		var isFinished = false;
		while(!isFinished) {
			isFinished = UserInput();
			yield return null;
		}
	}

	/// <summary>
	/// ScrollUpdate runs until Close stops it, mapping scrollbar values 0..1 to a local y of
	/// 0..height.
	/// </summary>
	public virtual IEnumerator ScrollUpdate (){
		while(true) {
			var scrollY = scrollBarCtrl.value * height;
			scrollBarPanel.localPosition = new Vector3(scrollBarPanel.localPosition.x, scrollY, scrollBarPanel.localPosition.z);
			yield return null;
		}
	}
	
	/// <summary>
	/// Returns true if the bottom button on any controller, a keyboard attack key or Esc was
	/// released this frame. Callers poll it once per yielded frame.
	/// </summary>
	public virtual bool UserInput (){
		var have = false;
		for(int i = 0; i < GamepadX.maxControllers; i++) {
			var hit = (GamepadX.GetButtonUp(i, buttonIndex.Bottom) || Input.GetButtonUp("KB0_Attack") || Input.GetButtonUp("KB1_Attack") || Input.GetButtonUp("Esc"));
			if(hit) have = true;
		}
		
		return have;
	}

	public virtual void Main (){}
}
