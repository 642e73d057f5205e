/*
 * Runs a character-selection screen where up to charLength players each get a split-screen camera
 * and editor, join by pressing a controller button, move through rows of carousels with the stick,
 * and confirm they are ready. Enabling the object starts Open, which builds the cameras and
 * per-slot arrays once through LoadCarousels. It then either resets every slot to CPU or restores
 * the previous humans. Update polls each controller every frame, sending joins through InitPlayer
 * and PlayerSelect and readiness through PlayerConfirm and PlayerUnconfirm. When every human is
 * ready, or the skip input is held, Next hides the screen and opens nextMenu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CharacterSelect : MonoBehaviour
{
	private MainManager mainManager;
	private PhotonX photonX;
	
	/// <summary>
	/// Menu that Next opens after this screen is deactivated; it defaults to the stages menu.
	/// </summary>
	public menuIndex nextMenu = menuIndex.Stages;
	public int[] controllerTypes;
	/// <summary>
	/// Role string for each slot ("Human", "CPU" and the others checked in FindEmptySlot);
	/// LoadCarousels replaces it with a fresh array of nulls, and OnDisable hands the array to the
	/// MainManager.
	/// </summary>
	public string[] charTypes;
	/// <summary>
	/// Recomputed by PlayerCount on every pass of the Update loop; the number of ready slots is
	/// compared against it.
	/// </summary>
	public int humanCount;
	/// <summary>
	/// True once a human slot has confirmed; while it is true the stick cannot move that slot's
	/// highlight or carousels.
	/// </summary>
	private bool[] readyPlayers;
	private float readyTime;
	/// <summary>
	/// Set by the first Next call, so the many StartCoroutine(Next()) calls from Update open the
	/// next menu only once.
	/// </summary>
	private bool isReady;
	/// <summary>
	/// Set at the end of LoadCarousels once every player mesh reports loaded; Open waits on it, and
	/// once it is true LoadCarousels does nothing.
	/// </summary>
	public bool isLoaded;
	
	public Camera[] playerCameraComponents;
	public GUICharacterEditor[] charEditorScripts;
	private string[] charType;
	/// <summary>
	/// Number of player slots; it sizes every per-slot array and splits the screen, and a value of
	/// 1 switches Update to single-player controller routing.
	/// </summary>
	public int charLength = 4;
	
	/// <summary>
	/// When zero, each camera's viewport x comes from its slot index; otherwise every camera uses
	/// this same x.
	/// </summary>
	public float screenPos;
	/// <summary>
	/// When zero, the width is 1/charLength minus 0.01, which leaves a small gap; otherwise every
	/// camera gets this width.
	/// </summary>
	public float screenWidth;
	
	/// <summary>
	/// Sized to GamepadX.maxControllers and filled with -1 by ResetControllers; InitPlayer stores
	/// the controller that joined each slot, and in single-player mode Update reads entry 0 to lock
	/// input to that controller.
	/// </summary>
	int[] controllersIndex;
	private int emptySlot;
	
	/// <summary>
	/// Time of the last accepted input for each slot; it may be set into the future to lengthen the
	/// next delay.
	/// </summary>
	private float[] selectTimes;
	/// <summary>
	/// Highlighted row for each slot, from 0 to 3: rows 0 and 1 are carousels, row 2 is the clan,
	/// and row 3 is the profile.
	/// </summary>
	private int[] carouselSelects;
	/// <summary>
	/// Target y, scale and minimum input delay of the highlight, all three indexed by row.
	/// </summary>
	private float[] carouselSelectPosY;
	private float[] carouselSelectScale;
	private float[] carouselSpeeds;
	private int carouselSelectLength;
	
	public GUISelector selectorScript;
	private bool isDebbuging = false;
	
	private MainCamera mainCameraScript;

	public virtual void Awake() 
	{
		if (isDebbuging) Debug.Log(GetType() + ": Awake");
		
		// Both objects must exist in the scene, because Open, OnDisable, Next and PlayerSelect use
		// them directly.
		mainManager = (MainManager) FindObjectOfType(typeof(MainManager));
		mainCameraScript = (MainCamera) FindObjectOfType(typeof(MainCamera));
	}
	
	public virtual void OnEnable()
	{
		if (isDebbuging) Debug.Log(GetType() + ": OnEnable: " + gameObject.name);
		// Open runs as a coroutine so it can wait across frames for LoadCarousels.
		StartCoroutine(Open());
	}
	
	public virtual IEnumerator Open()
	{
		if (isDebbuging) Debug.Log(GetType() + ": Open");
		
		LanguageX.UpdateAllChildLabels(gameObject);
		
		// LoadCarousels runs synchronously up to its first yield, so on the first open charTypes
		// has already been replaced by an array of nulls before the check below, which sends the
		// first visit down the new-game branch.
		StartCoroutine(LoadCarousels());
		
		isReady = false;
		
		// A continuing session (isNext false) whose first slot has a role keeps the previous
		// choices; otherwise every slot is reset.
		if (mainManager.isNext || string.IsNullOrEmpty(charTypes[0]))
		{
			// New Game
			ResetControllers();
			
			while (!isLoaded) yield return null;
			
			// Reset is a coroutine because it waits for CharAchievements to load.
			StartCoroutine(Reset());
		}
		else
		{
			// Previous Game
			if (controllersIndex == null || charLength == 1) ResetControllers();
			
			while (!isLoaded) yield return null;
			
			// Reload restores hints and carousels only for slots still marked Human; CPU slots
			// keep what they already showed.
			Reload();
			
			for (int i = 0; i < charLength; i++) charEditorScripts[i].playerMeshScript.charAnimation.Play("Jump 01");
		}
	}
	
	/// <summary>
	/// Reload this instance.
	/// </summary>
	public virtual void Reload()
	{
		if (isDebbuging) Debug.Log(GetType() + ": Reload");
		
		for (int i = 0; i < charLength;i++)
		{
			// In single-player mode the slot loads its saved data and hides the next-button hint,
			// although a Human slot turns it back on below through UpdateNextButton.
			if (charLength == 1)
			{
				charEditorScripts[i].LoadData(i);
				charEditorScripts[i].imgNextButton.gameObject.SetActive(false);
			}
		
			if (charTypes[i] == "Human")
			{
				readyPlayers[i] = false;
				ShowCarousels(i, true);
				// The slot index is passed as the controller index, so the hint reflects the
				// controller with the same number as the slot.
				UpdateNextButton(i, i);
				charEditorScripts[i].selectButton.label.text = "P" + (i + 1);
				charEditorScripts[i].labelPressTo.text = LanguageX.GetText("Text Press To Continue");
				
				if (selectorScript) selectorScript.SelectTarget(i, charEditorScripts[i].clanNum);
			}
		}
	}
	
	public virtual void OnDisable() 
	{
		if (isDebbuging) Debug.Log(GetType() + ": OnDisable");
		
		// Publishes the current role array so the MainManager knows each slot's role after the
		// screen closes.
		mainManager.globalCharTypes = charTypes;
	}
	
	/// <summary>
	/// Next this instance.
	/// </summary>
	public virtual IEnumerator Next()
	{
		// Later calls return at once, including calls made while the first call is still waiting.
		if (!isReady)
		{
			if (isDebbuging) Debug.Log(GetType() + ": Next");
			
			isReady = true;
			
			// Waits for the length of the HideSideMenu clip; deactivating the object then runs
			// OnDisable, which publishes charTypes before the next menu opens.
			yield return new WaitForSeconds(mainManager.animComponent["HideSideMenu"].length);
			
			gameObject.SetActive(false);
			mainManager.MenuOpen(nextMenu);
		}
	}
	
	/// <summary>
	/// Resets the controllers.
	/// </summary>
	public virtual void ResetControllers() 
	{
		if (isDebbuging) Debug.Log(GetType() + ": ResetControllers");
		
		GamepadX.ResetControllers();
		controllersIndex = new int[GamepadX.maxControllers];
		// A value of -1 marks a slot as having no controller; the single-player branch of Update
		// then listens to every controller.
		for (int i = 0; i < controllersIndex.Length; i++) controllersIndex[i] = -1;
	}
	
	/// <summary>
	/// Loads the carousels.
	/// </summary>
	public virtual IEnumerator LoadCarousels()
	{
		if (isDebbuging) Debug.Log(GetType() + ": LoadCarousels");
		
		if (!isLoaded)
		{		
			// Slot 0 reuses the camera already in the scene and the other slots are clones of it,
			// so the arrays are rebuilt with the original kept at index 0.
			Camera tempPlayerCamera = playerCameraComponents[0];
			playerCameraComponents = new Camera[charLength];
			charEditorScripts = new GUICharacterEditor[charLength];
			playerCameraComponents[0] = tempPlayerCamera;
			
			for (int i = 0; i < charLength; i++)
			{
				// Each clone is rotated about the y axis by i*(360/charLength) degrees using
				// integer division; with 4 slots the angles are 0, 90, 180 and 270.
				if (i > 0) playerCameraComponents[i] = (Camera) ((GameObject) Instantiate(tempPlayerCamera.gameObject, Vector3.zero, Quaternion.Euler(0, i * (360 / charLength), 0))).GetComponent(typeof(Camera));

				playerCameraComponents[i].transform.parent = tempPlayerCamera.transform.parent;
				playerCameraComponents[i].transform.localPosition = new Vector3(0, 50, 0);
				
				playerCameraComponents[i].name = "Player" + (i + 1) + " Camera";				
				// Example with charLength 4 and both screenPos and screenWidth at zero: the x
				// values are 0, 0.25, 0.5 and 0.75, and every width is 0.24.
				if (screenPos == 0) playerCameraComponents[i].rect = new Rect(playerCameraComponents[i].rect) {x = i * (1f / charLength)};					
				else playerCameraComponents[i].rect = new Rect(playerCameraComponents[i].rect) {x = screenPos};
				if (screenWidth == 0) playerCameraComponents[i].rect = new Rect(playerCameraComponents[i].rect) {width = 1f / charLength - 0.01f};
				else playerCameraComponents[i].rect = new Rect(playerCameraComponents[i].rect) {width = screenWidth};	
				
				charEditorScripts[i] = (GUICharacterEditor) playerCameraComponents[i].GetComponent(typeof(GUICharacterEditor));
				charEditorScripts[i].playerNum = i;
				charEditorScripts[i].guiMainControl = gameObject;
				charEditorScripts[i].selectButton.guiMainControl = gameObject;
				
				// Each camera tree goes on layer "Player0", "Player1" and so on; GetSelectNum
				// later reads the slot back from this layer name.
				ToolsX.SetLayerRecursively(playerCameraComponents[i].gameObject, LayerMask.NameToLayer("Player" + i));
			}
			
			charTypes = new string[charLength];
			
			carouselSelects = new int[charLength];
			// Slots start on row 1, and ShowCarousels later moves them to row 2.
			for (int j = 0; j < charLength; j++) carouselSelects[j] = 1;
			
			readyPlayers = new bool[charLength];
			
			selectTimes = new float[charLength];
			
			// There are four rows, and the three tables below are indexed by row.
			carouselSelectLength = 4;
			
			carouselSpeeds = new float[carouselSelectLength];
			carouselSpeeds[0] = 0.4f;
			carouselSpeeds[1] = 0.2f;
			carouselSpeeds[2] = 0.2f;
			carouselSpeeds[3] = 0.2f;
			
			carouselSelectPosY = new float[carouselSelectLength];
			carouselSelectPosY[0] = -2.46f;
			carouselSelectPosY[1] = -1.92f;
			carouselSelectPosY[2] = -0.10f;
			carouselSelectPosY[3] = 1.86f;
			
			carouselSelectScale = new float[carouselSelectLength];
			carouselSelectScale[0] = 1.4f;
			carouselSelectScale[1] = 0.9f;
			carouselSelectScale[2] = 4.0f;
			carouselSelectScale[3] = 0.9f;
			
			// Waits until every slot's mesh has finished loading before the screen is marked
			// loaded.
			for (int i = 0; i < charLength; i++) while (!charEditorScripts[i].playerMeshScript.isLoaded) yield return null;
			
			isLoaded = true;
		}
	}
	
	public virtual IEnumerator Reset() 
	{
		if (isDebbuging) Debug.Log(GetType() + ": Reset charLength " + charLength);

		for (int i = 0; i < charLength; i ++)
		{
			// Every slot starts as CPU, with a default tint, accessory, name and clan written to
			// PlayerDataX.
			charTypes[i] = "CPU";
			PlayerDataX.UpdateData(i, charIndex.Tint, "0,0,0,0");
			PlayerDataX.UpdateData(i, charIndex.Accessory, "0");
			PlayerDataX.UpdateData(i, charIndex.Name, "P" + (i + 1));
			PlayerDataX.UpdateData(i, charIndex.Clan, "0");
			
			charEditorScripts[i].selectButton.label.text = LanguageX.GetText("Text Select");
			charEditorScripts[i].selectButton.OnTouchLoad(false);
			
			charEditorScripts[i].selectButtonRenderer.material.color = Color.white;
			charEditorScripts[i].imgSelectRenderer.material.color = Color.white;
			if (selectorScript) selectorScript.selectorIndicators[i].material.color = Color.white;
			
			charEditorScripts[i].imgController.gameObject.SetActive(false);
			charEditorScripts[i].imgNextButton.gameObject.SetActive(false);
			
			readyPlayers[i] = false;
			
			if (isDebbuging) Debug.Log(GetType() + ": Reset ShowCarousels " + (i));
			ShowCarousels(i, true);
		}
		
		if (isDebbuging) Debug.Log(GetType() + ": Reset RandomStyle ");
		// Each editor gets a random look.
		foreach (GUICharacterEditor guiScript in charEditorScripts) guiScript.RandomStyle();
		
		while (!CharAchievements.isLoaded) yield return null;
		
		if (selectorScript)
		{
			// The news markers and labels are indexed alongside completedTasks, so selectorScript
			// needs at least that many entries.
			for (int i = 0; i < CharAchievements.completedTasks.Length; i++)
			{
				selectorScript.imageNews[i].SetActive(CharAchievements.isNews[i]);
				selectorScript.labels[i].text = CharAchievements.descriptions[i];
				selectorScript.labels[i].gameObject.SetActive(CharAchievements.isNews[i]);
			}
		}
		
		CharAchievements.SavePrevious();
		
		int clanNum;
		
		for (int i = 0; i < charLength; i++) 
		{
			// The int overload of Random.Range excludes its upper bound. The loop decrements
			// before checking, so the first clan tried is one below the pick, and the clamp keeps
			// it at 0 or above. Example: a pick of 3 tries 2, then 1, then 0, stopping at the
			// first completed task; a pick of 0 becomes -1, which is clamped to 0.
			clanNum = Random.Range(0, PlayerMesh.charLength);
			
			do
			{
				clanNum --;
				clanNum = Mathf.Clamp(clanNum, 0, PlayerMesh.charLength);
			}
			while (!CharAchievements.completedTasks[clanNum]);
		
			charEditorScripts[i].clanNum = clanNum;
			// A step of 0 refreshes the clan display without changing it.
			charEditorScripts[i].UpdateClan(0);
			if (selectorScript) selectorScript.SelectTarget(i, clanNum);
			// CPU slots show no tint and the CPU label.
			charEditorScripts[i].playerMeshScript.DisableTint();
			charEditorScripts[i].labelName.text = LanguageX.GetText("Text Cpu");
			PlayerDataX.UpdateData(i, charIndex.Clan, clanNum.ToString());
		}
		
		yield return null;
	}
	
	public virtual void Update() 
	{
		// Keyboards are polled every frame so that keyboard players register as controllers.
		GamepadX.DetectKeyboard();
		
		// Counts ready slots as the loop runs; the count is compared with humanCount on every
		// pass.
		int tempHumanReadyCount = 0;
		
		int playerNum;
		int controlNum;
		
		// With charLength above 1, controller i drives slot i, so every per-slot array must be at
		// least maxControllers long. In single-player mode every controller drives slot 0 until
		// controllersIndex[0] records one; after that, every pass reads only that controller.
		for(int i = 0; i < GamepadX.maxControllers; i++)
		{
			if (charLength == 1)
			{
				playerNum = 0;
				if (controllersIndex[playerNum] < 0) controlNum = i;
				else controlNum = controllersIndex[playerNum];
			}
			else
			{
				controlNum = i;
				playerNum = i;
			}
			
			// Buttons are debounced with a 0.05 s gap.
			if (Time.time > selectTimes[playerNum] + 0.05f)
			{
				// On a slot that isn't human yet, releasing the bottom, left or right button joins
				// the player.
				if (charTypes[playerNum] != "Human")
				{
					if (GamepadX.GetButtonUp(controlNum, buttonIndex.Bottom) || 
					GamepadX.GetButtonUp(controlNum, buttonIndex.Left) || 
					GamepadX.GetButtonUp(controlNum, buttonIndex.Right)) 
					{
						selectTimes[playerNum] = Time.time;
						
						InitPlayer(playerNum, controlNum);
					}
				}
				else
				{
					// On a human slot, the bottom button confirms and the top button cancels.
					if (GamepadX.GetButtonUp(controlNum, buttonIndex.Bottom))
					{
						selectTimes[playerNum] = Time.time;
						
						PlayerConfirm(playerNum, controlNum);
					}
					
					if (GamepadX.GetButtonUp(controlNum, buttonIndex.Top))
					{
						selectTimes[playerNum] = Time.time;
						
						PlayerUnconfirm(playerNum, controlNum);
					}
				}
				
				// Holding L1 and R1 together, or the keyboard 0 key, skips straight to Next;
				// because of isReady, repeated calls do nothing.
				if (GamepadX.GetButton(controlNum, buttonIndex.L1) && GamepadX.GetButton(controlNum, buttonIndex.R1) || Input.GetKey(KeyCode.Alpha0)) StartCoroutine(Next());
			}
			
			Vector2 directionVector = GamepadX.GetDirection(controlNum);
			
			Vector2 rotateVector = GamepadX.GetSecondaryDirection(controlNum);
			
			// The right stick spins the mesh past a 0.4 dead zone, at up to 200 degrees per
			// second.
			if (Mathf.Abs(rotateVector.x) > 0.4f) charEditorScripts[playerNum].playerMeshScript.transform.Rotate(Vector3.up * Time.deltaTime * rotateVector.x * 200, Space.Self);
			
			PlayerCount();
			
			if (readyPlayers[playerNum]) tempHumanReadyCount++;
			
			// Next starts once the running ready count reaches humanCount; with zero humans
			// nothing starts. In single-player mode readyPlayers[0] is counted on every pass.
			if (tempHumanReadyCount != 0 && tempHumanReadyCount >= humanCount) StartCoroutine(Next());
			
			// Vertical moves need at least 0.2 s between them, and ready slots are frozen.
			if (!readyPlayers[playerNum] && Time.time > selectTimes[playerNum] + 0.2f)
			{
				if (directionVector.y > 0.4f) 
				{
					selectTimes[playerNum] = Time.time;
					
					// Pushing up raises the row index, and the position table places higher rows
					// higher on screen.
					carouselSelects[playerNum] ++;
					
					// Through InitPlayer, a stick move can also join a slot that isn't human yet,
					// which puts the highlight back on row 2.
					InitPlayer(playerNum, controlNum);						
				}
				else if (directionVector.y < -0.4f) 
				{
					selectTimes[playerNum] = Time.time;
					
					carouselSelects[playerNum] --;
					
					InitPlayer(playerNum, controlNum);
				}
				else if (carouselSelects[playerNum] == carouselSelectLength - 1) carouselSelects[playerNum] = carouselSelectLength - 2;		
			}
		
			// The clamp keeps the row inside the tables after the increment or decrement above.
			carouselSelects[playerNum] = Mathf.Clamp(carouselSelects[playerNum], 0, carouselSelectLength - 1);
			
			var newCarouselSelectPos = carouselSelectPosY[carouselSelects[playerNum]];
			// Lerping by deltaTime*10 eases the highlight toward its row's position every frame;
			// the scale below works the same way.
			charEditorScripts[playerNum].imgSelect.transform.localPosition = new Vector3(charEditorScripts[playerNum].imgSelect.transform.localPosition.x, 
			Mathf.Lerp(charEditorScripts[playerNum].imgSelect.transform.localPosition.y, newCarouselSelectPos, Time.deltaTime * 10), charEditorScripts[playerNum].imgSelect.transform.localPosition.z);
			
			var newCarouselScale = carouselSelectScale[carouselSelects[playerNum]];
			charEditorScripts[playerNum].imgSelect.transform.localScale = Vector3.Lerp(charEditorScripts[playerNum].imgSelect.transform.localScale, new Vector3(newCarouselScale, newCarouselScale, newCarouselScale), Time.deltaTime * 10);
		
			// The horizontal delay shrinks with tilt: row 0 needs 0.4 s and the other rows 0.2 s,
			// minus |x|/6. At full tilt on row 0 that is about 0.233 s.
			if (!readyPlayers[playerNum] && Time.time > selectTimes[playerNum] + carouselSpeeds[carouselSelects[playerNum]] - Mathf.Abs(directionVector.x / 6))
			{
				if (directionVector.x > 0.5f)
				{
					// Rows 2 and 3 push selectTimes 0.2 s into the future, so at full tilt on row
					// 2 the next step comes after 0.2+0.2-0.167, about 0.233 s; carousel rows add
					// 0.1 s instead.
					if (carouselSelects[playerNum] == 3) 
					{
						charEditorScripts[playerNum].NextProfile(-1);
						selectTimes[playerNum] = Time.time + 0.2f;
					}
					else if (carouselSelects[playerNum] == 2) 
					{
						charEditorScripts[playerNum].UpdateClan(1);
						selectTimes[playerNum] = Time.time + 0.2f;
					}
					else 
					{
						// Tilting right steps by -1 and tilting left by +1, on all three kinds of
						// row.
						charEditorScripts[playerNum].carouselScripts[carouselSelects[playerNum]].NextTarget(-1);
						selectTimes[playerNum] = Time.time + 0.1f;
					}
					
					InitPlayer(playerNum, controlNum);
				}
				else if (directionVector.x < -0.5f)
				{
					if (carouselSelects[playerNum] == 3) 
					{
						charEditorScripts[playerNum].NextProfile(1);
						selectTimes[playerNum] = Time.time + 0.2f;
					}
					else if (carouselSelects[playerNum] == 2) 
					{
						charEditorScripts[playerNum].UpdateClan(-1);
						selectTimes[playerNum] = Time.time + 0.2f;
					}
					else 
					{
						charEditorScripts[playerNum].carouselScripts[carouselSelects[playerNum]].NextTarget(1);
						selectTimes[playerNum] = Time.time + 0.1f;
					}
					
					InitPlayer(playerNum, controlNum);
				}
			}
		}
	}
	
	/// <summary>
	/// Showes the carousels.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inBool">If set to <c>true</c> in bool.</param>
	public virtual void ShowCarousels(int inPlayer, bool inBool) 
	{
		if (isDebbuging) Debug.Log(GetType() + ": ShowCarousels: inPlayer " + inPlayer + ", inBool " + ToolsX.BoolToString(inBool));

		// Shows or hides the parent object of every carousel.
		foreach (GUICarousel carouselScript in charEditorScripts[inPlayer].carouselScripts) carouselScript.transform.parent.gameObject.SetActive(inBool);
		
		// Showing and hiding both reset the highlight to the clan row.
		carouselSelects[inPlayer] = 2;
		charEditorScripts[inPlayer].labelReady.gameObject.SetActive(!inBool);
		
		charEditorScripts[inPlayer].statBars[1].gameObject.SetActive(inBool);
		
		charEditorScripts[inPlayer].btnClanLeft.SetActive(inBool);
		charEditorScripts[inPlayer].btnClanRight.SetActive(inBool);
		// Carousel 2 stays hidden in both cases, because row 2 is driven by the clan buttons and
		// UpdateClan instead.
		charEditorScripts[inPlayer].carouselScripts[2].transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Characters the editor input.
	/// </summary>
	/// <param name="inEditor">In editor.</param>
	public virtual void CharacterEditorInput(GUICharacterEditor inEditor)
	{
		if (isDebbuging) Debug.Log(GetType() + ": CharacterEditorInput");
		
		// Keeps the selector's marker for this slot in step with the editor's clan.
		if (selectorScript) selectorScript.SelectTarget(inEditor.playerNum, inEditor.clanNum);
	}
	
	/// <summary>
	/// Inits the player.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inControl">In control.</param>
	public virtual void InitPlayer(int inPlayer, int inControl) 
	{
		if (isDebbuging) Debug.Log(GetType() + ": InitPlayer: inPlayer " + inPlayer + ", inControl " + inControl);
		
		// This runs for humans too, so any input from a human slot refreshes its controller hint.
		UpdateNextButton(inPlayer, inControl);
		
		if (charTypes[inPlayer] != "Human")
		{
			PlayerSelect(inPlayer, inControl);
			
			carouselSelects[inPlayer] = 2;
			// Records which controller joined the slot and saves it under "SinglePlayerControl";
			// this happens even when PlayerSelect did not make the slot human.
			controllersIndex[inPlayer] = inControl;
			PlayerPrefs.SetInt("SinglePlayerControl", inControl);
		}
	}
	
	/// <summary>
	/// Updates the next button.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inControl">In control.</param>
	public virtual void UpdateNextButton(int inPlayer, int inControl)
	{
		if (isDebbuging) Debug.Log(GetType() + ": UpdateNextButton: inPlayer " + inPlayer + ", inControl " + inControl + ", controllerTypes " + GamepadX.controllerTypes[inControl]);
		// Keeps a reference to the GamepadX type table in the public field.
		controllerTypes = GamepadX.controllerTypes;
		
		// A negative type means no known device; GetAvailableKeyboard is called for this
		// controller before the type is read again.
		if (GamepadX.controllerTypes[inControl] < 0) GamepadX.GetAvailableKeyboard(inControl);
		
		GamepadX.SaveControllers(inControl);

		// The hint is shown only when the controller now has a type.
		charEditorScripts[inPlayer].imgNextButton.gameObject.SetActive(GamepadX.controllerTypes[inControl] >= 0);
		
		switch (GamepadX.controllerTypes[inControl])
		{
			case (int)controllerIndex.PS4:
				charEditorScripts[inPlayer].imgController.LoadAtlas(GUIAtlas.gamepadIndex);
				charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.PS4CtrlXIndex);
				break;
			case (int)controllerIndex.XBox:
				charEditorScripts[inPlayer].imgController.LoadAtlas(GUIAtlas.gamepadIndex);
				charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.XBoxCtrlAIndex);
				break;
			case (int)controllerIndex.KB0:
				charEditorScripts[inPlayer].imgController.LoadAtlas(GUIAtlas.keyboard0Index);
				charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.kb0Attack);
				// Keyboard layouts also call RazerX for this slot, with layout 0 here and 1 below.
				RazerX.AssignControls(inPlayer, 0);
				RazerX.ActiveControlColor(inPlayer, 0, true);
				break;
			case (int)controllerIndex.KB1:
				charEditorScripts[inPlayer].imgController.LoadAtlas(GUIAtlas.gamepadIndex);
				charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.kb1Attack);
				RazerX.AssignControls(inPlayer, 1);
				RazerX.ActiveControlColor(inPlayer, 1, true);
				break;
			case (int)controllerIndex.Steam:
				charEditorScripts[inPlayer].imgController.LoadAtlas(GUIAtlas.gamepadIndex);
				// Steam controllers reuse the XBox hint images.
				charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.XBoxCtrlAIndex);
				break;
		}
	}
	
	/// <summary>
	/// Players the select.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inControl">In control.</param>
	public virtual void PlayerSelect(int inPlayer, int inControl)
	{
		if (isDebbuging) Debug.Log(GetType() + ": PlayerSelect: inPlayer " + inPlayer);
		
		// The slot becomes human only when the joining controller has a device type.
		if (GamepadX.controllerTypes[inControl] >= 0) 
		{
			charTypes[inPlayer] = "Human";
			
			// The slot index, not the controller index, is passed to SaveControllers.
			GamepadX.SaveControllers(inPlayer);
			charEditorScripts[inPlayer].labelPressTo.text = LanguageX.GetText("Text Press To Continue");
			// A disabled mesh is refreshed by stepping carousel 1 by zero.
			if (charEditorScripts[inPlayer].playerMeshScript.isDisabled) charEditorScripts[inPlayer].carouselScripts[1].NextTarget(0);
			
			charEditorScripts[inPlayer].UpdateClan(0);
			charEditorScripts[inPlayer].playerMeshScript.charAnimation.Play("Jump 01");
			
			charEditorScripts[inPlayer].selectButton.label.text = LanguageX.GetText("Text Next");
			charEditorScripts[inPlayer].selectButton.OnTouchLoad(true);
			
			// Human slots take a colour from MainCamera.humanColors, so it needs an entry for
			// every slot.
			charEditorScripts[inPlayer].selectButtonRenderer.material.color = mainCameraScript.humanColors[inPlayer];
			charEditorScripts[inPlayer].imgSelectRenderer.material.color = mainCameraScript.humanColors[inPlayer];
			if (selectorScript) selectorScript.selectorIndicators[inPlayer].material.color = mainCameraScript.humanColors[inPlayer];
			
			PlayerDataX.UpdateData(inPlayer, charIndex.Name, "P" + (inPlayer + 1));
		}
		else charEditorScripts[inPlayer].selectButton.OnTouchLoad(false);
	}
	
	/// <summary>
	/// Players the confirm.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inControl">In control.</param>
	public virtual void PlayerConfirm(int inPlayer, int inControl) 
	{
		if (isDebbuging) Debug.Log(GetType() + ": PlayerConfirm: inPlayer " + inPlayer + ", inControl " + inControl);
		
		// Confirming a slot that is already ready only replays the jump animation.
		if (!readyPlayers[inPlayer])
		{
			switch (GamepadX.controllerTypes[inControl])
			{
				case (int)controllerIndex.PS4:
					// The hint switches to each device's cancel button, matching the top button
					// that PlayerUnconfirm listens for.
					charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.PS4CtrlTriangleIndex);
					break;
				case (int)controllerIndex.XBox:
					charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.XBoxCtrlYIndex);
					break;
				case (int)controllerIndex.KB0:
					charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.kb0Action);
					break;
				case (int)controllerIndex.KB1:
					charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.kb1Action);
					break;
				case (int)controllerIndex.Steam:
					charEditorScripts[inPlayer].imgNextButton.LoadAtlas(GUIAtlas.XBoxCtrlYIndex);
					break;
			}
			
			charEditorScripts[inPlayer].labelPressTo.text = LanguageX.GetText("Text Press To Cancel");
			
			readyPlayers[inPlayer] = true;
			charEditorScripts[inPlayer].selectButton.label.text = "P" + (inPlayer + 1);
			charEditorScripts[inPlayer].selectButton.OnTouchLoad(true);
			// Hiding the carousels also shows the ready label.
			ShowCarousels(inPlayer, false);
		}
		
		charEditorScripts[inPlayer].playerMeshScript.charAnimation.Play("Jump 01");
	}
	
	/// <summary>
	/// Players the unconfirm.
	/// </summary>
	/// <param name="inPlayer">In player.</param>
	/// <param name="inControl">In control.</param>
	public virtual void PlayerUnconfirm(int inPlayer, int inControl) 
	{
		if (isDebbuging) Debug.Log(GetType() + ": PlayerUnconfirm: inPlayer " + inPlayer);
		
		// Has no effect when the slot isn't ready.
		if (readyPlayers[inPlayer]) 
		{
			readyPlayers[inPlayer] = false;
			// When a player cancels, the hint is rebuilt for the controller that cancelled.
			UpdateNextButton(inPlayer, inControl);
			
			charEditorScripts[inPlayer].labelPressTo.text = LanguageX.GetText("Text Press To Continue");
			
			charEditorScripts[inPlayer].selectButton.label.text = LanguageX.GetText("Text Next");
			
			// Shows the carousels again and resets the row to 2.
			ShowCarousels(inPlayer, true);
		}
	}
	
	/// <summary>
	/// Buttons the input.
	/// </summary>
	/// <param name="otherComponent">Other component.</param>
	public virtual void ButtonInput(GUIButton otherComponent) 
	{
		if (isDebbuging) Debug.Log(GetType() + ": ButtonInput");
		
		// Dispatches on the GameObject's name; any other name is ignored.
		string buttonName = otherComponent.gameObject.name;

		switch (buttonName)
		{
			case "Btn Player Select":
				otherComponent.OnTouchLoad(true);
				
				// The slot number, read from the button's layer, also serves as the controller
				// index.
				int playerNum = GetSelectNum(otherComponent.gameObject);
				
				// The first press joins the slot, and later presses confirm it.
				if (charTypes[playerNum] != "Human") InitPlayer(playerNum, playerNum);
				else PlayerConfirm(playerNum, playerNum);
				break;
		}
	}
	
	/// <summary>
	/// Gets the select number.
	/// </summary>
	/// <returns>The select number.</returns>
	/// <param name="inObj">In object.</param>
	public virtual int GetSelectNum(GameObject inObj)
	{
		int length = "Player".Length; 

		string tempLayerName = LayerMask.LayerToName(inObj.layer);
		
		// Reads exactly one character after "Player", so only slots 0 to 9 work; int.Parse throws
		// if that character is not a digit.
		return int.Parse(tempLayerName.Substring(length,1));
	}

	/// <summary>
	/// Updates the human count.
	/// </summary>
	public virtual void PlayerCount()
	{
		humanCount = 0;
		
		foreach (string chType in charTypes) 
		{
			if (chType == "Human") humanCount ++;
			
			// Set on every pass, so its final value reflects the full count: true while at most
			// one slot is human.
			PhotonX.isJoinAvailable = humanCount <= 1;
		}
	}
	
	/// <summary>
	/// Finds the empty slot.
	/// </summary>
	/// <returns>The empty slot.</returns>
	public virtual int FindEmptySlot()
	{
		int playerNum = -1;
		
		for (int i = 0; i < charLength; i ++)
		{
			// A slot qualifies only when its joystick isn't available and its role is None, CPU or
			// NPC; the first such slot is returned, and -1 means no slot qualified.
			if (!GamepadX.IsJoystickAvailable(i))
			{
				if (charTypes[i] == "None" || charTypes[i] == "CPU" || charTypes[i] == "NPC")
				{
					playerNum = i;
					break;
				}
			}
		}
		
		return playerNum;
	}
}
