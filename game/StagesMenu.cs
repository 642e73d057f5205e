/*
 * Runs the stage-select side menu. It gathers the stage objects under stageParent, moves a locator
 * pin between them, tints each stage mesh by completion and selection, and fills the description
 * texts for the chosen stage at the current difficulty. Awake loads the stages, and each enable
 * runs Open, which restores the highlights and picks a starting stage through LastSelect. Gamepad
 * steps, the random button and LastSelect all move the choice through NextSelect, which wraps
 * select and rewrites the texts. Update acts only once isLoaded and isReady are both set, and Next
 * hands the chosen index to MainManager to start the game.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class StagesMenu : MonoBehaviour
{
	private MainManager mainManager;

	private Animation animComponent;

	public Slider achievementBar;

	public Text stageDesc;

	public Text achievementsDesc;

	public Text missionDesc;

	public Text challengeDesc;

	public Text countDesc;

	public Button nextButton;

	private Button prevButton;

	private bool isSelected;

	private bool isClosed;

	/// <summary>
	/// Index of the chosen stage, kept in 0..stageLength-1 by NextSelect and passed to MainManager
	/// as the stage to play.
	/// </summary>
	public int select;

	public Vector3 locatorTarget;

	public GameObject locatorPin;

	public GameObject stageParent;

	public GameObject[] newHighlights;

	public int stageLength;

	/// <summary>
	/// The order of this array sets each stage's index, and the same index is used for select, the
	/// StageAchievements tables and newHighlights.
	/// </summary>
	private GameObject[] stagePos;

	private MeshRenderer[] stageMeshRenderers;

	private Material[] stageMaterials;

	private bool isLoaded;

	/// <summary>
	/// Set only one frame after Open starts, so Update ignores input until the first menu button
	/// has been selected.
	/// </summary>
	private bool isReady;

	private float fadeValue;

	private float fadeTarget;

	private float inputTime;

	/// <summary>
	/// Minimum number of seconds between two directional steps.
	/// </summary>
	private float inputSpeed;

	/// <summary>
	/// Lerp rate for both the locator pin and the stage blend. At 10 and 60 fps, each frame closes
	/// about a sixth of the remaining gap.
	/// </summary>
	private float selectSpeed;

	public StagesMenu()
	{
		inputSpeed = 0.2f;
		selectSpeed = 10f;
	}

	public virtual void Awake()
	{
		mainManager = (MainManager)MonoBehaviour.FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
		LoadStages();
	}

	public virtual void LoadStages()
	{
		// The stage count comes from what this search returns, and each stage's mesh is read from
		// the first child of the found object.
		stagePos = ToolsX.FindEnumsInRecursiveChildren(stageParent, typeof(stageIndex));
		stageLength = stagePos.Length;
		stageMeshRenderers = new MeshRenderer[stageLength];
		stageMaterials = new Material[stageLength];
		for (int i = 0; i < stageLength; i++)
		{
			stageMeshRenderers[i] = (MeshRenderer)stagePos[i].transform.GetChild(0).GetComponent(typeof(MeshRenderer));
			stageMaterials[i] = stageMeshRenderers[i].material;
		}
		isLoaded = true;
	}

	public virtual void OnEnable()
	{
		StartCoroutine(Open());
	}

	public virtual System.Collections.IEnumerator Open()
	{
		animComponent.Play("ShowSideMenu");
		isSelected = false;
		isClosed = false;
		prevButton = null;
		// Achievement data is reloaded before newHighlights and the selection are built from it,
		// and newHighlights needs at least stageLength entries.
		StageAchievements.Load();
		for (int i = 0; i < stageLength; i++)
		{
			newHighlights[i].SetActive(StageAchievements.isNews[(int)PlayerDataX.difficultyLevel, i]);
		}
		LastSelect();
		// The selection is cleared and then set to the first child one frame later, so navigation
		// starts from that child on every open.
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
		isReady = true;
	}

	public virtual System.Collections.IEnumerator Close()
	{
		// isClosed makes HighlightUpdate fade every stage blend toward 0, and the zero target
		// pulls the pin toward the world origin while the hide animation plays.
		isClosed = true;
		locatorTarget = Vector3.zero;
		animComponent.Play("HideSideMenu");
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}

	public virtual void OnClick(Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Game")
		{
			// isSelected stops Next or RandomSelect from starting a second time until Open clears
			// it again.
			if (!isSelected)
			{
				isSelected = true;
				StartCoroutine(Next());
			}
			return;
		}
		if (buttonName == "Btn Random")
		{
			if (!isSelected)
			{
				isSelected = true;
				StartCoroutine(RandomSelect(-1));
			}
			return;
		}
		StartCoroutine(MenuOpen(inButton));
	}

	public virtual System.Collections.IEnumerator MenuOpen(Button inButton)
	{
		// The prevButton check ignores repeated clicks on the same button while its close
		// animation runs. Input must also be enabled, and only the back button leads anywhere
		// after closing.
		if (prevButton != inButton && mainManager.isInputEnabled)
		{
			prevButton = inButton;
			yield return StartCoroutine(Close());
			prevButton = null;
			string buttonName = inButton.gameObject.name;
			if (buttonName == "Btn Back")
			{
				mainManager.MenuBack();
			}
		}
	}

	public virtual System.Collections.IEnumerator Next()
	{
		// Input is switched off first, so UserInput and MenuOpen stop acting during the one-second
		// wait.
		mainManager.isInputEnabled = false;
		StageAchievements.SavePrevious(1);
		MenuCamera menuCamera = (MenuCamera)MonoBehaviour.FindObjectOfType(typeof(MenuCamera));
		// The camera target is moved under the chosen stage's transform before the wait, and the
		// stage index is stored only afterwards.
		menuCamera.cameraTarget.transform.parent = stagePos[select].transform;
		menuCamera.targetRotation = Quaternion.Euler(new Vector3(-15f, 0f, 0f));
		yield return new WaitForSeconds(1f);
		mainManager.globalStageSelect = select;
		StartCoroutine(mainManager.StartGame());
	}

	public virtual void Update()
	{
		if (isLoaded && isReady)
		{
			UserInput();
			LocatorUpdate();
			HighlightUpdate();
		}
	}

	public virtual void LocatorUpdate()
	{
		locatorPin.transform.position = Vector3.Lerp(locatorPin.transform.position, locatorTarget, Time.deltaTime * selectSpeed);
	}

	public virtual void HighlightUpdate()
	{
		for (int i = 0; i < stageLength; i++)
		{
			if (isClosed)
			{
				// While closing, every stage fades toward 0 whether it is completed or not.
				fadeValue = Mathf.Lerp(stageMeshRenderers[i].material.GetFloat("_Blend"), 0f, Time.deltaTime * selectSpeed);
				stageMeshRenderers[i].material.SetFloat("_Blend", fadeValue);
				continue;
			}
			bool completedTask;
			completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, i];
			// Completed stages ease toward 0 when selected and toward 0.5 otherwise, while
			// uncompleted ones are set straight to 1 on every frame.
			if (completedTask)
			{
				if (select == i)
				{
					fadeTarget = 0f;
				}
				else
				{
					fadeTarget = 0.5f;
				}
				fadeValue = Mathf.Lerp(stageMeshRenderers[i].material.GetFloat("_Blend"), fadeTarget, Time.deltaTime * selectSpeed);
				stageMeshRenderers[i].material.SetFloat("_Blend", fadeValue);
			}
			else
			{
				stageMeshRenderers[i].material.SetFloat("_Blend", 1f);
			}
		}
	}

	public virtual void UserInput()
	{
		for (int i = 0; i < GamepadX.maxControllers; i++)
		{
			float x = GamepadX.GetAllDirection(i).x;
			// Only one step is allowed per 0.2 s window. inputTime is shared by all controllers,
			// so two pads cannot double-step within that window. Once Next has confirmed a stage,
			// input is off and the stage stays.
			if (mainManager.isInputEnabled && !(Time.time <= inputTime + inputSpeed))
			{
				if (x > 0.5f)
				{
					StartCoroutine(NextSelect(1));
					inputTime = Time.time;
				}
				else if (x < -0.5f)
				{
					StartCoroutine(NextSelect(-1));
					inputTime = Time.time;
				}
			}
		}
	}

	public virtual System.Collections.IEnumerator NextSelect(int inDir)
	{
		select = select + inDir;
		// Mathf.Repeat wraps in both directions. With stageLength 5, stepping -1 from 0 gives 4,
		// and stepping +1 from 4 gives 0.
		select = (int)Mathf.Repeat(select, stageLength);
		locatorTarget = stagePos[select].transform.position;
		// The shown number is select + 1, while the text keys use select modulo
		// GameData.stagesLength. If that value were 5 and select were 7, the label would read 8
		// with the texts of key 2.
		stageDesc.text = select + 1 + ". " + LanguageX.GetText("StageName" + select % GameData.stagesLength) + "\n" + LanguageX.GetText("StageDesc" + select % GameData.stagesLength);
		achievementBar.value = StageAchievements.values[(int)PlayerDataX.difficultyLevel, select];
		bool completedTask;
		completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, select];
		// An uncompleted stage shows the mission text and leaves the next button disabled.
		missionDesc.gameObject.SetActive(!completedTask);
		nextButton.interactable = completedTask;
		mainManager.eventSystem.SetSelectedGameObject(null);
		if (PlayerDataX.difficultyLevel == difficultyIndex.God)
		{
			// The God difficulty uses one shared text, and the other difficulties use a key that
			// carries the stage index. In both cases <N> becomes the stage's total.
			achievementsDesc.text = LanguageX.GetText("Text Stage Challenge King").Replace("<N>", StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString());
		}
		else
		{
			achievementsDesc.text = LanguageX.GetText("Text Stage Challenge " + select).Replace("<N>", StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString());
		}
		Text text12;
		text12 = achievementsDesc;
		text12.text = RuntimeServices.op_Addition(text12.text, "\nDEMO");
		countDesc.text = StageAchievements.counters[(int)PlayerDataX.difficultyLevel, select].ToString() + " / " + StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString();
		// The selection is restored one frame after being cleared, as in Open.
		yield return null;
		mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
	}

	public virtual System.Collections.IEnumerator RandomSelect(int inSelect)
	{
		int i;
		bool isNext = false;
		// A negative argument picks a random start and ends the run in Next, and the random button
		// passes -1.
		if (inSelect < 0)
		{
			isNext = true;
			inSelect = UnityEngine.Random.Range(0, stageLength);
		}
		select = inSelect;
		i = 0;
		// Raising selectSpeed to 30 lets the pin and the blends keep pace with the fast steps.
		selectSpeed = 30f;
		float delay = 0.01f;
		// Each pass advances one stage and waits 0.01 s longer than the pass before, giving 0.02,
		// 0.03 and so on, about 2.3 s for the first 20 steps. After that it stops at the first
		// completed stage, which is the first completed one at or after (start + 20) mod
		// stageLength.
		while (true)
		{
			i++;
			StartCoroutine(NextSelect(1));
			delay += 0.01f;
			yield return new WaitForSeconds(delay);
			if (i >= 20)
			{
				bool completedTask;
				completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, select];
				if (completedTask)
				{
					break;
				}
			}
		}
		print("inSelect " + inSelect);
		if (isNext)
		{
			StartCoroutine(Next());
		}
	}

	public virtual void LastSelect()
	{
		// NextSelect runs up to its first yield as soon as it is started, so select changes inside
		// this loop. Select starts at 0, each leading completed stage steps it forward, and the
		// first uncompleted stage steps it back once. With stages 0 and 1 completed and stage 2
		// not, select goes 1, 2 and then back to 1.
		if (!StageAchievements.isAllCompleted[(int)PlayerDataX.difficultyLevel])
		{
			select = 0;
			for (int i = 0; i < GameData.stagesLength; i++)
			{
				bool completedTask;
				completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, i];
				if (!completedTask)
				{
					StartCoroutine(NextSelect(-1));
					break;
				}
				StartCoroutine(NextSelect(1));
			}
		}
		else
		{
			// Once every stage is complete, a random index is picked and NextSelect moves one
			// stage further, so the result is still random.
			select = UnityEngine.Random.Range(0, stageLength);
			StartCoroutine(NextSelect(1));
		}
	}

	public virtual void Main()
	{
	}
}
