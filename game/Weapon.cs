/*
 * A pickup object that shows the toy model chosen by id and moves between players and platforms.
 * PickUp, Drop and RandomPosition each pick a target locally. Online, the owner of the PhotonView
 * broadcasts that target to the matching Sync method on every client; offline, the Sync method is
 * called directly. Load must run first, because it fills the game manager and collider references
 * that the other methods use. Start, RandomPosition and SyncPositon call it, and the isLoaded
 * guard makes repeat calls harmless.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Weapon : MonoBehaviour {
	private bool isLoaded;
	private GameManager gameManagerScript;
	
	private PhotonView photonView;
	private BoxCollider colliderComponent;	
	/// <summary>
	/// Counter appended to the object name. MoveToTarget increments it each time it finishes, so
	/// the name changes after every completed move.
	/// </summary>
	private int unique;
	
	public int id;
	private bool isDropped;
	
	public GameObject[] toyObjs;
	public AudioClip[] audioClips;
	public int playerIndex;
	private bool isMoving;
	
	public virtual void Start () {
		Load ();
	}
	
	public virtual void Load (){
		if (!isLoaded){
			colliderComponent = GetComponent(typeof(BoxCollider)) as BoxCollider;
			gameManagerScript = FindObjectOfType(typeof(GameManager)) as GameManager;
			
			if (gameManagerScript.globalGameType == gameType.Online){
				photonView = gameObject.AddComponent(typeof(PhotonView)) as PhotonView;
				// The view number is derived from id; for example, id 3 gives 403.
				photonView.viewID = 400 + id;
			}
			
			gameObject.name = "Weapon" + id + "_" + unique;
			toyObjs[id].SetActive(true);
			
			isLoaded = true;
		}
	}
	
	public virtual void PickUp (Player inPlayer){
		// IndexOf returns -1 when the player is not in playerScripts.
		playerIndex = System.Array.IndexOf(gameManagerScript.playerScripts, inPlayer);

		if (gameManagerScript.globalGameType == gameType.Online){
			// Only the owning client sends the RPC. PhotonTargets.All then runs SyncPickUp on
			// every client, including the sender.
			if (photonView.isMine)
				photonView.RPC("SyncPickUp", PhotonTargets.All, playerIndex);
		}
		else {
			SyncPickUp(playerIndex);
		}
	}
	
	[PunRPC]public virtual void SyncPickUp (int inPlayer){
		transform.parent = null;
		
		gameManagerScript.playerScripts[inPlayer].playerWeapon.weapon = this;
		isDropped = false;
		// Started by name so that SyncDrop can stop it with StopCoroutine("MoveToTarget").
		StartCoroutine("MoveToTarget", gameManagerScript.playerScripts[inPlayer].playerWeapon.weaponObj.transform);
	}
	
	/// <summary>
	/// isMoving stays true until both phases end. SyncDrop polls it to wait for this animation.
	/// </summary>
	public virtual IEnumerator MoveToTarget (Transform inTrans){
		isMoving = true;
		
		colliderComponent.enabled = false;
		transform.parent = null;
		
		var targetPos = transform.position + new Vector3(0, 1.5f, 0);
		var playTime = Time.time;

		// First phase, 0.7 s. A dropped weapon chases a point 3 units above the target while
		// spinning 800 degrees per second; otherwise it rises toward 1.5 units above its start.
		// Lerping by deltaTime*20 closes about a third of the gap per frame at 60 fps.
		while (Time.time < playTime+0.7f){
			if (isDropped){
				transform.position = Vector3.Lerp(transform.position, inTrans.position + new Vector3(0, 3f, 0), Time.deltaTime * 20);
				transform.Rotate(Vector3.forward * Time.deltaTime * 800, Space.Self);
			}
			else {
				transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 20);
			}
			yield return null;
		}

		// Second phase, 1.2 s. Parented to the target, the weapon eases its local position, scale
		// and rotation toward identity, and Reset then snaps them to the exact values.
		transform.parent = inTrans;
		
		playTime = Time.time;
		while (Time.time < playTime+1.2f){
			transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * 15);
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1,1,1), Time.deltaTime * 20);
			transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, Time.deltaTime * 20);
			yield return null;
		}
		
		Reset();
		unique += 1;
		gameObject.name = "Weapon" + id + "_" + unique;
		isMoving = false;
	}
	
	public virtual void Drop (){
		// Prefers a free platform 2 to 5 units away. When none qualifies, the game manager picks
		// any free platform.
		var inPos = GetNearPlatform(transform.position, 2f, 5f);
		
		if (inPos < 0)
			inPos = gameManagerScript.GetFreePlatform();
		
		if (gameManagerScript.globalGameType == gameType.Online){
			if (photonView.isMine)
				photonView.RPC("SyncDrop", PhotonTargets.All, inPos);
		}
		else {
			StartCoroutine(SyncDrop(inPos));
		}
	}
	
	[PunRPC]public virtual IEnumerator SyncDrop (int inPos){
		playerIndex = -1;
		
		transform.parent = null;
		StopCoroutine("MoveToTarget");
		isDropped = true;

		StartCoroutine(MoveToTarget(gameManagerScript.platforms[inPos]));
		
		var dropTime = Time.time;
		// Waits for MoveToTarget to finish, capped at 3 s, before snapping the transform and
		// re-enabling the collider that MoveToTarget turned off.
		while (isMoving && Time.time < dropTime + 3){
			yield return null;
		}
		
		Reset();
		
		colliderComponent.enabled = true;
	}
	
	public virtual void Reset (){
		transform.localPosition = Vector3.zero;
		transform.localScale = new Vector3(1,1,1);
		transform.localRotation = Quaternion.identity;
	}
	
	public virtual int GetNearPlatform (Vector3 inPos, float min, float max){
		var targetPos = -1;
		var distance = 0f;
		
		// Returns the first childless platform in array order whose distance lies strictly between
		// min and max, not the nearest one. For example, distances 1.5, 3 and 4 with min 2 and max
		// 5 give index 1.
		for (int i = 0; i < gameManagerScript.platformsLength; i++){
			if (gameManagerScript.platforms[i].childCount == 0){
				distance = Vector3.Distance(inPos, gameManagerScript.platforms[i].position);
				
				if (distance > min && distance < max){
					targetPos = i;
					break;
				}
			}
		}
		
		return targetPos;
	}
	
	public virtual void RandomPosition (){
		Load ();
		
		if (gameManagerScript.globalGameType == gameType.Online){
			if (photonView.isMine)
				photonView.RPC("SyncPositon", PhotonTargets.All, gameManagerScript.GetFreePlatform());
		}
		else {
			SyncPositon(gameManagerScript.GetFreePlatform());
		}
	}
	
	[PunRPC]public virtual void SyncPositon (int inPos){
		Load ();
		
		// Parents the weapon to the platform with zero local offset and rotation; scale is left
		// unchanged.
		var trans = gameManagerScript.platforms[inPos];
		
		transform.parent = trans;
		transform.localRotation = Quaternion.identity;
		transform.localPosition = Vector3.zero;
	}
}
