/*
 * Runs a timed minigame for four players who each stand on a start platform and fire once. A shot
 * comes from the Top button, or from an AI at a random time, and earlier shots score higher. Start
 * sets up the players through the GameManager coroutine, sizes the stage arrays from the start
 * platforms, and schedules the AI shots. Update polls for shots and adds a landing bonus. It ends
 * the round when everyone has shot or time runs out, then shows places, stores the order and loads
 * the next stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

using System;

using Random = UnityEngine.Random;

[System.Serializable]
public class MiniGameManager : MonoBehaviour
{
	public GameManager gameManager;
	private int miniGameNum;

	[Header("Stage")]
	public GameObject[] stageMeshParents;
	public GameObject[] props;
	public ParticleSystem[] smokeFX;
	private ActionPlatform[] actionPlatforms;
	private SteamCanon[] steamCanons;
	
	[Header("UI")]
	public Text labelCounter;
	private int timerNum;
	private int prevTimerNum;
	public Animation[] placeAnims;
	public Image[] placeImages;
	public Sprite[] prizeSprites;
	int miniGameTotal = 9;
	int playerTotal = 4;
	bool[] isShoot;
	int[] scores;
	private int shotOrder;
	
	private bool isFinished = false;
	private bool isAwards = false;
	
	float lastShotTime;
	float[] aiShootTimes;
	
	float startTime;
	float timeLimit = 10.0f;
	float endTimeOffset = 1.0f;
	
	int timerCounter;
	// Use this for initialization
	
	public virtual void Start(){
		
		RazerX.ActiveControlColor(0, 2, true);
		RazerX.ActiveControlColor(1, 2, true);
		// Removes the stored order; it is written again once places are awarded.
		PlayerPrefs.DeleteKey("CharacterOrder");
		
		GamepadX.LoadJoysticks();
		
		StartCoroutine(LoadPlayer());	
		LoadStage();
		PlayAI();
		
		startTime = Time.time;
		// The on-screen countdown starts from the whole-second limit, 10, and drops once per
		// second in Update.
		timerCounter = (int)timeLimit;
	} 

	public virtual IEnumerator LoadPlayer (){
		gameManager   = FindObjectOfType(typeof(GameManager)) as GameManager;
		gameManager.globalCharCount = playerTotal;
		gameManager.playerScripts = new Player[gameManager.globalCharCount];
		gameManager.globalCharTypes = new string[]{"SUB", "SUB", "SUB", "SUB"};
		
		
		gameManager.playerCameraScripts[0].gameObject.SetActive(false);

		StartCoroutine(gameManager.OnGameStart());

		while(!gameManager.isGameStart) yield return null;

		foreach(Player playerScript in gameManager.playerScripts){
				playerScript.HideUi();
				playerScript.cameraResetPos = new Vector3(0,0,-13);
				playerScript.isOverride = true;
		}
	}
	
	public virtual void LoadStage (){
		int loadTotal = gameManager.startPlatforms.Length;
		steamCanons = new SteamCanon[loadTotal];
		actionPlatforms = new ActionPlatform[loadTotal];
		isShoot = new bool[loadTotal];
		scores = new int[loadTotal];

		// Pairs start platform t with player t and parents the player to the platform.
		for (int t = 0; t < loadTotal; t = t + 1) {
			actionPlatforms[t] = gameManager.startPlatforms[t].GetComponent(typeof(ActionPlatform)) as ActionPlatform;
			steamCanons[t] = gameManager.startPlatforms[t].GetComponent(typeof(SteamCanon)) as SteamCanon;
			
			actionPlatforms[t].playerScript = gameManager.playerScripts[t];
			actionPlatforms[t].playerScript.transform.parent = actionPlatforms[t].transform;		
						
			actionPlatforms[t].playerScript.transform.localRotation = Quaternion.identity;
			
			GamepadX.LoadController(t);
		}
	}
	
	public virtual void LoadMiniGame (){
		
		if(!PlayerPrefs.HasKey("MiniGameNumber"))
			PlayerPrefs.SetInt("MiniGameNumber", 0);
		miniGameNum = PlayerPrefs.GetInt("MiniGameNumber");
		miniGameNum++;
		// Wraps the incremented number into 0..8, so a stored 8 becomes 9 and then 0.
		miniGameNum = (int)Mathf.Repeat(miniGameNum, miniGameTotal);
		PlayerPrefs.SetInt("MiniGameNumber", miniGameNum);
		
	}
	
	public virtual void PlayAI (){
		
		string[] charTypes = GameData.charTypes;
		
		aiShootTimes = new float[playerTotal];
		for (int i = 0; i < GamepadX.maxControllers; i++) {
			if(charTypes[i] != "Human"){
				// Non-human slots get a shot time 2 to 8 seconds ahead, and half the time it is
				// floored to a whole second. Slots left at 0 never fire automatically.
				aiShootTimes[i] = Time.time + Random.Range(2f, 8f);
				
				if(Random.value > 0.5f)
					aiShootTimes[i]=(int)Mathf.Floor(aiShootTimes[i]);
			}
		} 
	}
	
	public virtual void Update (){
		// Assumed finished until a player who has not shot is found below.
		isFinished = true;
		for (int i = 0; i < GamepadX.maxControllers; i++) {
			
			//action shoot
			if(actionPlatforms[i]  &&  actionPlatforms[i].playerScript){
				
				if(GamepadX.GetButtonUp(i, buttonIndex.Top)
				 || aiShootTimes[i] != 0 && Time.time > aiShootTimes[i])
				{
					
					gameManager.playerScripts[i].transform.parent = null;
					actionPlatforms[i].OnAction();

					if(!isShoot[i]){
						lastShotTime = Time.time;
						// The first shooter scores 4, then 3, 2 and 1; later presses by the same
						// player keep their score.
						scores[i] = playerTotal-shotOrder;
						shotOrder++;
						smokeFX[i].Stop();
					}
					
					isShoot[i] = true;
				}
			}
				
				
			//action end
			if(isShoot[i]){
				if(!gameManager.playerScripts[i].hasCtrl){
					gameManager.playerScripts[i].playerMeshScript.charAnimation.Play("Death");
				}else{
					
					if(gameManager.playerScripts[i].playerMeshScript.charAnimation.isPlaying 
					   && gameManager.playerScripts[i].transform.position == steamCanons[i].targetPlatform.position){
						// Landing bonus of 10 when the player reaches the cannon's target while
						// still animating. Stopping the animation keeps the bonus from being added
						// again on the next frame.
						scores[i]+=10;
						gameManager.playerScripts[i].playerMeshScript.charAnimation.Stop();
					}
				}

			}else{
				isFinished = false;
			}
			
		}
		
		//time over
		if(!isFinished ){
			if(Time.time > startTime + timeLimit){
				for (int p = 0; p < playerTotal; p = p + 1) {
					if(!isShoot[p]){
						// Players who never shot get -1, which later shows prize sprite 4 instead
						// of a place.
						scores[p] = -1;
					}
				}
				isFinished = true;
				// With no offset the awards below run as soon as time is past the last shot.
				endTimeOffset = 0;
			}
		}
		
		//resut
		if(isFinished && !isAwards ){
			if(Time.time > lastShotTime + endTimeOffset){
				
				// The value for each player index is used directly as an index into prizeSprites.
				int[] places = ToolsX.GetSortOrder(scores);
				
				// Set before the loop so the awards and the scene change happen only once.
				isAwards = true;
				for (int h = 0; h < playerTotal; h = h + 1) {
					if(scores[h] >= 0){
						placeImages[h].sprite = prizeSprites[places[h]];
					}else{
						placeImages[h].sprite = prizeSprites[4];
					}
					
					placeAnims[h].Play();
				}
				
				PlayerPrefsX.SetIntArray("CharacterOrder", ToolsX.SortArray(scores));
				StartCoroutine(NextStage());
				
				
			}
		}
		
		//label timer
		timerNum = (int)Time.time;
		// Shows the counter and then decrements it each time the whole-second game time changes,
		// until the limit has passed.
		if(timerNum != prevTimerNum){
			if(timerNum <= startTime + timeLimit){
				labelCounter.text = timerCounter.ToString();
				timerCounter--;
				prevTimerNum = timerNum;
			}
		}
	}
	
	public virtual IEnumerator NextStage (){
		yield return new WaitForSeconds(3.0f);
		// The stage index wraps by the stage count, so any stored selection maps to a name in the
		// array.
		SceneManager.LoadScene(GameData.stageNames[PlayerPrefs.GetInt("StageSelect") % GameData.stagesLength]);
	}
	
	  public virtual void Main (){
	}
}
