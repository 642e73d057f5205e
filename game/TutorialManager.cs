/*
 * Runs one short tutorial lesson and then moves on to the selected stage or back to the menu.
 * Start picks the lesson number in LoadTutorial and then starts three coroutines together.
 * LoadPlayer starts the game through GameManager and sets up player 0 as the human. PlayTutorial
 * waits for that player and stages the chosen lesson. NextStage runs a countdown that ends the
 * scene whatever the lesson's progress. Player slot 1 acts as the scripted dummy, and the static
 * Counter and IsDone record per-action progress in PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// A value of zero or more replays that lesson: LoadTutorial uses it instead of the rotation,
	/// and NextStage shortens the countdown and returns to the menu; -1 means normal rotation.
	/// </summary>
	[NonSerialized]
	public static int playTutorial = -1;

	public GameManager gameManager;

	public Player playerScript;

	public int tutorNum;

	/// <summary>
	/// Lessons are numbered 0 through 8, and LoadTutorial wraps the rotation at this count.
	/// </summary>
	private int tutorialTotal = 9;

	[Header("Stage")]
	public GameObject[] stageMeshParents;

	public GameObject[] props;

	[Header("UI")]
	public Animation gamepadAnimation;

	public Text tutorialDesc;

	public Text labelCounter;

	public GameObject powerUps;

	public TutorialGamepad tutorialGamepad;

	public Text labelStarting;

	public virtual void Start()
	{
		LanguageX.UpdateAllChildLabels(base.gameObject);
		LoadTutorial();
		StartCoroutine_Auto(LoadPlayer());
		StartCoroutine_Auto(PlayTutorial());
		StartCoroutine_Auto(NextStage());
	}

	public virtual IEnumerator LoadPlayer()
	{
		gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
		gameManager.globalCharTypes = new string[4] { "Human", "SUB", "SUB", "SUB" };
		// Lessons 2 to 6 use a dummy, so the game is set up with two characters.
		if (tutorNum == 2 || tutorNum == 3 || tutorNum == 4 || tutorNum == 5 || tutorNum == 6)
		{
			gameManager.globalCharCount = 2;
			gameManager.playerScripts = new Player[gameManager.globalCharCount];
		}
		StartCoroutine_Auto(gameManager.OnGameStart());
		// Player 0's camera rect starts at x 0.4, leaving the left part of the screen to the
		// tutorial UI, and its header, border and canvas are hidden.
		gameManager.playerCameraScripts[0].playerCameraComponent.rect = new Rect(0.4f, 0f, 0.7f, 1f);
		gameManager.playerCameraScripts[0].playerCameraComponent.clearFlags = CameraClearFlags.Depth;
		gameManager.playerCameraScripts[0].playerOverlapCameraComponent.enabled = false;
		gameManager.playerCameraScripts[0].guiHeader.SetActive(false);
		gameManager.playerCameraScripts[0].guiBoarder.SetActive(false);
		gameManager.playerCameraScripts[0].guiCanvas.enabled = false;
		// Waits while the player array is still empty before reading slot 0.
		while (gameManager.playerScripts.Length == 0)
		{
			yield return null;
		}
		if (gameManager.globalCharCount >= 2)
		{
			gameManager.playerScripts[1].HideUi();
		}
		// PlayTutorial polls this field, so lesson setup begins only once it is assigned here.
		playerScript = gameManager.playerScripts[0];
		playerScript.cameraResetPos = new Vector3(0f, 0f, -13f);
		playerScript.playerCtrlScript.isOverride = true;
		playerScript.isHuman = true;
		playerScript.isNpc = false;
		playerScript.playerCameraScript.playerCameraComponent.transform.localPosition = playerScript.cameraResetPos;
	}

	/// <summary>
	/// Increments the saved count for inString and writes its Done key once the count exceeds
	/// inCount; with inCount 3, Done is written on the fourth call, and later calls change nothing.
	/// </summary>
	public static void Counter(string inString, int inCount)
	{
		if (!IsDone(inString))
		{
			int count = 0;
			if (PlayerPrefs.HasKey(inString + "Count"))
			{
				count = PlayerPrefs.GetInt(inString + "Count");
			}
			count++;
			PlayerPrefs.SetInt(inString + "Count", count);
			if (count > inCount)
			{
				PlayerPrefs.SetInt(inString + "Done", 1);
			}
		}
	}

	/// <summary>
	/// Only the presence of the Done key matters, not its value.
	/// </summary>
	public static bool IsDone(string inString)
	{
		return PlayerPrefs.HasKey(inString + "Done");
	}

	public virtual void LoadTutorial()
	{
		// On first run the stored number is seeded with 8, so the increment and wrap below give
		// lesson 0.
		if (!PlayerPrefs.HasKey("TutorialNumber"))
		{
			PlayerPrefs.SetInt("TutorialNumber", tutorialTotal - 1);
		}
		tutorNum = PlayerPrefs.GetInt("TutorialNumber");
		tutorNum++;
		// Mathf.Repeat wraps into 0..8; a stored 8 becomes 8+1=9, which wraps to 0.
		tutorNum = (int)Mathf.Repeat((float)tutorNum, (float)tutorialTotal);
		// From lesson 2 on, lesson 5 is forced until DismountDone exists, then lesson 3 until
		// AttackDone exists. The forced number is what gets saved, so the next run computes 6 (or
		// 4) and is forced back to 5 (or 3) until the key appears.
		if (tutorNum >= 2 && !PlayerPrefs.HasKey("DismountDone"))
		{
			tutorNum = 5;
		}
		else if (tutorNum >= 2 && !PlayerPrefs.HasKey("AttackDone"))
		{
			tutorNum = 3;
		}
		PlayerPrefs.SetInt("TutorialNumber", tutorNum);
		// A replay overrides the lesson only after the rotation has been saved, so the stored
		// rotation is left as it was.
		if (playTutorial >= 0)
		{
			tutorNum = playTutorial;
			labelStarting.text = string.Empty;
		}
	}

	public virtual IEnumerator PlayTutorial()
	{
		while (!playerScript)
		{
			yield return null;
		}
		gamepadAnimation.gameObject.SetActive(true);
		tutorialDesc.text = LanguageX.GetText("Text Tutorial Desc " + tutorNum);
		int currentTutorial = tutorNum;
		// Each lesson plays its gamepad animation, enables a stage mesh and places the player and
		// dummy; lesson 8 instead hides the gamepad and shows the power-ups.
		if (currentTutorial == 0)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
		}
		else if (currentTutorial == 1)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			SetPlayerPos(playerScript, gameManager.topPlatforms[0].position);
		}
		else if (currentTutorial == 2)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			GenerateDummyPlayer(gameManager.platforms[75].position);
			// The dummy waits 2 seconds and then walks toward the player each frame through
			// MoveDummyPlayer.
			yield return new WaitForSeconds(2f);
			StartCoroutine_Auto(MoveDummyPlayer(playerScript.transform));
		}
		else if (currentTutorial == 3)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			GenerateDummyPlayer(gameManager.platforms[75].position);
			// The dummy keeps blocking every frame for as long as it is alive.
			while (gameManager.playerScripts[1].isAlive)
			{
				gameManager.playerScripts[1].Block(true);
				yield return null;
			}
		}
		else if (currentTutorial == 4)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			GenerateDummyPlayer(gameManager.goalPlatform.position);
			yield return new WaitForSeconds(1f);
			StartCoroutine_Auto(gameManager.playerScripts[1].LoadGoalPlatform());
			// After one frame the shooter fires at player 0's current position.
			yield return null;
			gameManager.shootCtrlScript.Shoot(gameManager.playerScripts[0].transform.position);
		}
		else if (currentTutorial == 5)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			GenerateDummyPlayer(gameManager.topPlatforms[0].position);
			gameManager.shootCtrlScript.targetCtrls[3].SetActive(false);
			gameManager.playerScripts[1].isAttacked = true;
			SetPlayerPos(playerScript, gameManager.goalPlatform.position);
			yield return new WaitForSeconds(1f);
			gameManager.playerScripts[1].JumpPlatform(gameManager.topPlatforms[0]);
		}
		else if (currentTutorial == 6)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[0].SetActive(true);
			GenerateDummyPlayer(gameManager.topPlatforms[0].position);
			gameManager.shootCtrlScript.targetCtrls[3].SetActive(false);
			SetPlayerPos(playerScript, gameManager.goalPlatform.position);
			yield return new WaitForSeconds(1f);
			StartCoroutine_Auto(MoveDummyPlayer(playerScript.transform));
			// Once the player's recoveryState reaches 1, the top gamepad button is shown for 1.5
			// seconds after a 0.2 second delay.
			while (playerScript.recoveryState != 1)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
			tutorialGamepad.topButton.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			tutorialGamepad.topButton.SetActive(false);
		}
		else if (currentTutorial == 7)
		{
			gamepadAnimation.Play("TutorGamepad" + tutorNum);
			stageMeshParents[1].SetActive(true);
			// The GameManager is pointed at the second stage mesh and its platforms are reloaded,
			// so index 172 refers to that mesh.
			gameManager.stageMeshParent = stageMeshParents[1].transform;
			gameManager.LoadPlatform();
			props[0].SetActive(true);
			SetPlayerPos(playerScript, gameManager.platforms[172].position);
		}
		else if (currentTutorial == 8)
		{
			gamepadAnimation.gameObject.SetActive(false);
			powerUps.SetActive(true);
			// Waits until the player object is active, then hides it and records that all
			// tutorials are complete.
			while (!playerScript.gameObject.activeSelf)
			{
				yield return null;
			}
			playerScript.gameObject.SetActive(false);
			PlayerPrefs.SetInt("TutorialsComplete", 1);
		}
	}

	public virtual void SetPlayerPos(Player inPlayer, Vector3 inPos)
	{
		inPlayer.transform.position = inPos;
		inPlayer.targetPlatform = inPos;
	}

	public virtual void GenerateDummyPlayer(Vector3 inPos)
	{
		SetPlayerPos(gameManager.playerScripts[1], inPos);
		// The dummy's marker takes humanColors[1] from the MainCamera script.
		gameManager.playerScripts[1].playerMarker.material.color = gameManager.mainCameraScript.humanColors[1];
	}

	public virtual IEnumerator MoveDummyPlayer(Transform inTarget)
	{
		gameManager.playerScripts[1].SetMoveTarget(inTarget);
		// MovePlayer runs once per frame until the dummy dies or its position exactly equals the
		// target's.
		while (gameManager.playerScripts[1].isAlive && gameManager.playerScripts[1].transform.position != inTarget.position)
		{
			gameManager.playerScripts[1].MovePlayer();
			yield return null;
		}
	}

	public virtual IEnumerator NextStage()
	{
		// From 7 the label shows 7 down to 0, one number per second, for 8 seconds in all; a
		// replay starts at 5 and takes 6 seconds. The loop breaks once counter drops below 0.
		int counter = 7;
		if (playTutorial >= 0)
		{
			counter = 5;
		}
		while (true)
		{
			labelCounter.text = counter.ToString();
			counter--;
			yield return new WaitForSeconds(1f);
			if (counter < 0)
			{
				break;
			}
		}
		if (playTutorial >= 0)
		{
			// A replay goes back to the main menu, opening the Tutorial menu.
			PlayerPrefs.SetInt("Menu", (int)menuIndex.Tutorial);
			SceneManager.LoadScene("Main");
			yield break;
		}
		// In an online game only the master client loads the level, through PhotonNetwork; other
		// game types load the scene directly. The stage is the saved StageSelect value wrapped by
		// stagesLength.
		if (GameData.gameType != gameType.Local && GameData.gameType == gameType.Online)
		{
			if (PhotonNetwork.isMasterClient)
			{
				PhotonNetwork.LoadLevel(GameData.stageNames[PlayerPrefs.GetInt("StageSelect") % GameData.stagesLength]);
			}
		}
		else
		{
			SceneManager.LoadScene(GameData.stageNames[PlayerPrefs.GetInt("StageSelect") % GameData.stagesLength]);
		}
	}

	public virtual void Main()
	{
	}
}
