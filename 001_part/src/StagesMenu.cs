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

	public int select;

	public Vector3 locatorTarget;

	public GameObject locatorPin;

	public GameObject stageParent;

	public GameObject[] newHighlights;

	public int stageLength;

	private GameObject[] stagePos;

	private MeshRenderer[] stageMeshRenderers;

	private Material[] stageMaterials;

	private bool isLoaded;

	private bool isReady;

	private float fadeValue;

	private float fadeTarget;

	private float inputTime;

	private float inputSpeed;

	private float selectSpeed;

	public StagesMenu()
	{
		inputSpeed = 0.2f;
		selectSpeed = 10f;
	}

	public virtual void Awake()
	{
		MainManager mainManager;
		mainManager = (MainManager)MonoBehaviour.FindObjectOfType(typeof(MainManager));
		this.mainManager = mainManager;
		Animation component;
		component = (Animation)GetComponent(typeof(Animation));
		animComponent = component;
		LoadStages();
	}

	/// <summary>
	/// Caches each marker's first child renderer and its material. The marker order from the search
	/// defines the stage indices used throughout this menu.
	/// </summary>
	public virtual void LoadStages()
	{
		stagePos = ToolsX.FindEnumsInRecursiveChildren(stageParent, typeof(stageIndex));
		stageLength = stagePos.Length;
		stageMeshRenderers = new MeshRenderer[stageLength];
		stageMaterials = new Material[stageLength];
		for (int i = 0; i < stageLength; i++)
		{
			MeshRenderer[] stageMeshRenderers2;
			stageMeshRenderers2 = stageMeshRenderers;
			MeshRenderer component;
			component = (MeshRenderer)stagePos[i].transform.GetChild(0).GetComponent(typeof(MeshRenderer));
			stageMeshRenderers2[i] = component;
			Material[] stageMaterials2;
			stageMaterials2 = stageMaterials;
			Material material;
			material = stageMeshRenderers[i].material;
			stageMaterials2[i] = material;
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
		StageAchievements.Load();
		for (int i = 0; i < stageLength; i++)
		{
			GameObject[] newHighlights;
			newHighlights = this.newHighlights;
			GameObject gameObject;
			gameObject = newHighlights[i];
			bool active;
			active = StageAchievements.isNews[(int)PlayerDataX.difficultyLevel, i];
			gameObject.SetActive(active);
		}
		LastSelect();
		// Selection is cleared now and set again one frame later, so the event system treats the
		// first child as newly selected.
		mainManager.eventSystem.SetSelectedGameObject(null);
		yield return null;
		EventSystem eventSystem;
		EventSystem eventSystem2;
		eventSystem2 = mainManager.eventSystem;
		eventSystem = eventSystem2;
		GameObject val;
		Transform child;
		child = transform.GetChild(0);
		val = child.gameObject;
		eventSystem.SetSelectedGameObject(val);
		isReady = true;
	}

	public virtual System.Collections.IEnumerator Close()
	{
		isClosed = true;
		Vector3 vector;
		vector = Vector3.zero;
		locatorTarget = vector;
		animComponent.Play("HideSideMenu");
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
		if (text2 == "Btn Game")
		{
			// isSelected stops repeated presses from starting more than one start sequence until
			// the menu is opened again.
			if (!isSelected)
			{
				isSelected = true;
				StartCoroutine(Next());
			}
			return;
		}
		if (text2 == "Btn Random")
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
		// Only runs while input is enabled, and not again for the button already stored in
		// prevButton.
		if (prevButton != inButton && mainManager.isInputEnabled)
		{
			prevButton = inButton;
			yield return StartCoroutine(Close());
			prevButton = null;
			string text;
			text = ((UnityEngine.Component)inButton).gameObject.name;
			string text2;
			text2 = text;
			if (text2 == "Btn Back")
			{
				mainManager.MenuBack();
			}
		}
	}

	public virtual System.Collections.IEnumerator Next()
	{
		mainManager.isInputEnabled = false;
		StageAchievements.SavePrevious(1);
		MenuCamera menuCamera;
		menuCamera = (MenuCamera)MonoBehaviour.FindObjectOfType(typeof(MenuCamera));
		// Parenting the camera target to the chosen marker makes the menu camera move there during
		// the one-second wait before the game starts.
		menuCamera.cameraTarget.transform.parent = stagePos[select].transform;
		menuCamera.targetRotation = Quaternion.Euler(new Vector3(-15f, 0f, 0f));
		object waitTime;
		waitTime = new WaitForSeconds(1f);
		yield return waitTime;
		// The stage index is stored only after the camera wait, just before StartGame runs.
		mainManager.globalStageSelect = select;
		StartCoroutine(mainManager.StartGame());
	}

	public virtual void Update()
	{
		// Input and visuals wait until the stages are cached and the first frame of Open has
		// passed.
		if (isLoaded && isReady)
		{
			UserInput();
			LocatorUpdate();
			HighlightUpdate();
		}
	}

	public virtual void LocatorUpdate()
	{
		Vector3 vector;
		Vector3 position;
		vector = locatorPin.transform.position;
		position = Vector3.Lerp(vector, locatorTarget, Time.deltaTime * selectSpeed);
		locatorPin.transform.position = position;
	}

	public virtual void HighlightUpdate()
	{
		// _Blend is 1 for incomplete stages, 0 for the selected completed stage and 0.5 for the
		// other completed stages. While closing, every stage eases toward 0.
		for (int i = 0; i < stageLength; i++)
		{
			if (isClosed)
			{
				MeshRenderer[] stageMeshRenderers;
				stageMeshRenderers = this.stageMeshRenderers;
				float num;
				num = stageMeshRenderers[i].material.GetFloat("_Blend");
				float value;
				value = Mathf.Lerp(num, 0f, Time.deltaTime * selectSpeed);
				fadeValue = value;
				MeshRenderer[] stageMeshRenderers2;
				stageMeshRenderers2 = this.stageMeshRenderers;
				stageMeshRenderers2[i].material.SetFloat("_Blend", fadeValue);
				continue;
			}
			bool completedTask;
			completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, i];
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
				MeshRenderer[] stageMeshRenderers3;
				stageMeshRenderers3 = this.stageMeshRenderers;
				float num2;
				num2 = stageMeshRenderers3[i].material.GetFloat("_Blend");
				float value2;
				value2 = Mathf.Lerp(num2, fadeTarget, Time.deltaTime * selectSpeed);
				fadeValue = value2;
				MeshRenderer[] stageMeshRenderers4;
				stageMeshRenderers4 = this.stageMeshRenderers;
				stageMeshRenderers4[i].material.SetFloat("_Blend", fadeValue);
			}
			else
			{
				MeshRenderer[] stageMeshRenderers5;
				stageMeshRenderers5 = this.stageMeshRenderers;
				stageMeshRenderers5[i].material.SetFloat("_Blend", 1f);
			}
		}
	}

	public virtual void UserInput()
	{
		for (int i = 0; i < GamepadX.maxControllers; i++)
		{
			Vector2 allDirection;
			allDirection = GamepadX.GetAllDirection(i);
			float x;
			x = allDirection.x;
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
		// Wraps the index in both directions. With 5 stages, stepping right from 4 gives 0 and
		// stepping left from 0 gives 4.
		select = (int)Mathf.Repeat(select, stageLength);
		Vector3 position;
		position = stagePos[select].transform.position;
		locatorTarget = position;
		string text;
		string text2;
		// The modulo lets the map hold more stage markers than GameData.stagesLength while reusing
		// name and description keys. With stagesLength 4, marker 5 shows the text of stage 1, but
		// its number still reads "6. ".
		text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(select + 1, ". "), LanguageX.GetText(RuntimeServices.op_Addition("StageName", select % GameData.stagesLength))), "\n"), LanguageX.GetText(RuntimeServices.op_Addition("StageDesc", select % GameData.stagesLength)));
		text2 = text;
		Text text4;
		text4 = stageDesc;
		string text5;
		text5 = text2;
		text4.text = text5;
		float num;
		num = StageAchievements.values[(int)PlayerDataX.difficultyLevel, select];
		achievementBar.value = num;
		GameObject gameObject;
		gameObject = ((UnityEngine.Component)missionDesc).gameObject;
		bool completedTask;
		completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, select];
		bool active;
		active = !completedTask;
		gameObject.SetActive(active);
		nextButton.interactable = completedTask;
		mainManager.eventSystem.SetSelectedGameObject(null);
		if (PlayerDataX.difficultyLevel == difficultyIndex.God)
		{
			string text6;
			text6 = LanguageX.GetText("Text Stage Challenge King");
			Text text7;
			text7 = achievementsDesc;
			string text8;
			text8 = text6.Replace("<N>", StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString());
			text7.text = text8;
		}
		else
		{
			string text9;
			text9 = LanguageX.GetText(RuntimeServices.op_Addition("Text Stage Challenge ", select));
			Text text10;
			text10 = achievementsDesc;
			string text11;
			text11 = text9.Replace("<N>", StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString());
			text10.text = text11;
		}
		Text text12;
		text12 = achievementsDesc;
		text12.text = RuntimeServices.op_Addition(text12.text, "\nDEMO");
		Text text13;
		text13 = countDesc;
		string text14;
		text14 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(StageAchievements.counters[(int)PlayerDataX.difficultyLevel, select].ToString(), " / "), StageAchievements.totals[(int)PlayerDataX.difficultyLevel, select].ToString());
		text13.text = text14;
		yield return null;
		EventSystem eventSystem;
		EventSystem eventSystem2;
		eventSystem2 = mainManager.eventSystem;
		eventSystem = eventSystem2;
		GameObject val;
		Transform child;
		child = transform.GetChild(0);
		val = child.gameObject;
		eventSystem.SetSelectedGameObject(val);
	}

	public virtual System.Collections.IEnumerator RandomSelect(int inSelect)
	{
		int i;
		bool isNext;
		isNext = false;
		if (inSelect < 0)
		{
			isNext = true;
			// A negative argument means the random button was pressed. A target is picked here,
			// and the stage is started once the spin stops.
			inSelect = UnityEngine.Random.Range(0, stageLength);
		}
		select = inSelect;
		i = 0;
		// Makes the locator pin and the highlights follow the fast spin.
		selectSpeed = 30f;
		float delay;
		delay = 0.01f;
		while (true)
		{
			i++;
			StartCoroutine(NextSelect(1));
			delay += 0.01f;
			object waitTime;
			waitTime = new WaitForSeconds(delay);
			yield return waitTime;
			// The list always spins at least 20 steps and then keeps going until it rests on a
			// completed stage. The wait grows by 0.01 s per step (0.02, 0.03, ...), so the first
			// 20 steps take about 2.3 s and the spin visibly slows.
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
		print(RuntimeServices.op_Addition("inSelect ", inSelect));
		if (isNext)
		{
			StartCoroutine(Next());
		}
	}

	public virtual void LastSelect()
	{
		// Once every stage on this difficulty is completed, the map opens on a random stage.
		// NextSelect(1) shifts that pick one place right and refreshes the texts.
		if (!StageAchievements.isAllCompleted[(int)PlayerDataX.difficultyLevel])
		{
			select = 0;
			for (int i = 0; i < GameData.stagesLength; i++)
			{
				bool completedTask;
				completedTask = StageAchievements.completedTasks[(int)PlayerDataX.difficultyLevel, i];
				if (!completedTask)
				{
					// NextSelect updates select before its first yield, so these calls take effect
					// immediately. Starting from 0, each completed stage steps one right and the
					// first incomplete one steps back. With stages 0 and 1 completed, +1 +1 -1
					// leaves select on 1, the last completed stage. If stage 0 is incomplete, -1
					// wraps to the last marker.
					StartCoroutine(NextSelect(-1));
					break;
				}
				StartCoroutine(NextSelect(1));
			}
		}
		else
		{
			select = UnityEngine.Random.Range(0, stageLength);
			StartCoroutine(NextSelect(1));
		}
	}

	public virtual void Main()
	{
	}
}
