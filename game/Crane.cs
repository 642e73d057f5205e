using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a crane animation through Down, DownStop, Up and UpStop; the animation clips call the
/// *End methods back with a variant number.
/// </summary>
public class Crane:MonoBehaviour
{
	Animation animComponent;
	public bool isPaused;
	public CraneHook craneHookScript;
	public MovingPlatform movingPlatformScript;
	//The highest or lowest position of the crane
	public craneIndex animState;
	//The type of down or up animation to run
	int animType;
	public BoxCollider[] colliders;
	PhotonView photonView;
	GameManager gameManager;
	bool isLoaded;
	public int id;
	/// <summary>
	/// Safe to start more than once: later calls return at once after the first finishes, and one
	/// started while another waits adds no second PhotonView. Waits for GameManager before adding it.
	/// </summary>
	public IEnumerator Load ()
	{
		if (!isLoaded) {
			animComponent = GetComponent(typeof(Animation)) as Animation;
			gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
			while (!gameManager.isLoaded) {
				yield return null;
			}
			if (!isLoaded && gameManager.globalGameType == gameType.Online) {
				photonView = gameObject.AddComponent(typeof(PhotonView)) as PhotonView;
				// View ids are 600 plus id, so every networked hazard needs a distinct id.
				photonView.viewID = 600 + id;
			}
			isLoaded = true;
		}
	}
	public void Start ()
	{
		StartCoroutine(Load());
		// Runs alongside Load; StartPlay waits on its own Load call before using gameManager.
		StartCoroutine(StartPlay());	
	}
	public IEnumerator StartPlay ()
	{
		//Wait until the object has loaded
		yield return StartCoroutine(Load());
		// Delay in whole seconds, 0 to 7, chosen by the owner so every client starts together.
		int seed = Random.Range(0, 8);
		if (gameManager.globalGameType == gameType.Online) {
			if (photonView.isMine) {
				photonView.RPC("SyncPlay", PhotonTargets.All, seed);
			}
		} else {
			StartCoroutine(Play(seed));
		}
	}
	[PunRPC]
	public IEnumerator SyncPlay (int inTime, PhotonMessageInfo info)
	{
		yield return StartCoroutine(Load());
		float newTime = inTime;
		//Balance out the time it takes for the package to travel
		float lag = (float)(PhotonNetwork.time - info.timestamp);
		StartCoroutine(Play(newTime - lag));		
	}
	public IEnumerator Play (float inTime)
	{
		yield return new WaitForSeconds(inTime);
		animComponent.Play();
	}
	public void DownEnd (int inNum)
	{
		foreach (BoxCollider thisCollider in colliders) {
			thisCollider.enabled = true;
		}
		animComponent.Play("DownStop" + inNum);
		animState = craneIndex.DownStop;
		animType = inNum;
	}
	public void DownStopEnd (int inNum)
	{
		// Holds at the stop while a player is under the hook or the platform has a child, by
		// replaying the stop clip.
		if (isPaused || movingPlatformScript.transform.childCount > 0) {
			DownEnd(inNum);
		} else {
			Move(1);
		}
		// Recorded so the next Up or Down clip matches this variant.
		animType = inNum;
	}
	public void UpEnd (int inNum)
	{
		foreach (BoxCollider thisCollider in colliders) {
			thisCollider.enabled = true;
		}
		animComponent.Play("UpStop" + inNum);
		animState = craneIndex.UpStop;
		animType = inNum;
	}
	public void UpStopEnd (int inNum)
	{
		if (isPaused || movingPlatformScript.transform.childCount > 0) {
			UpEnd(inNum);
		} else {
			Move(-1);
		}
		animType = inNum;
	}
	//Call this function so that if the player dismounts quickly the elevator starts in the right position
	public IEnumerator Ready ()
	{
		yield return StartCoroutine(Load());
		// An animState of Up or Down leaves direction 0, which Move ignores.
		int direction = 0;
		if (animState == craneIndex.UpStop) {
			direction = -1;
		} else if (animState == craneIndex.DownStop) {
			direction = 1;
		}
		Move(direction);
	}
	public void Move (int inDir)
	{
		if (gameManager.globalGameType == gameType.Online) {
			if (photonView.isMine) {
				photonView.RPC("SyncMove", PhotonTargets.All, inDir);
			}
		} else {
			StartCoroutine(SyncMove(inDir));
		}
	}
	[PunRPC]
	public IEnumerator SyncMove (int inDir)
	{
		yield return StartCoroutine(Load());
		switch (inDir) {
			case 1:
				//if moving up
				animComponent.Stop();
				foreach (BoxCollider thisCollider in colliders) {
					// Colliders are off while moving and turned back on at each stop.
					thisCollider.enabled = false;
				}
				animComponent.Play("Up" + animType);
				animState = craneIndex.Up;
				break;
			case -1:
				//if moving down
				animComponent.Stop();
				foreach (BoxCollider thisCollider in colliders) {
					thisCollider.enabled = false;
				}
				animComponent.Play("Down" + animType);
				animState = craneIndex.Down;
				break;
			
		}
		isPaused = false;
		if (movingPlatformScript.playerScript) {
			// Counts toward the achievement once per crane name, only while a player rides.
			CharAchievements.AddUniqueCounter(12, 6, gameObject.name, movingPlatformScript.playerScript);
		}
	}	
}
