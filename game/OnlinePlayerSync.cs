/*
 * Keeps one player consistent across a Photon room. The owning client streams its per-tick state,
 * sends RPCs when launch, spawn, recover or fall begin, and publishes slower-changing stats as
 * room custom properties keyed by property name plus playerID. Remote copies read the stream into
 * the serial fields, which Update applies, and parse the room properties whenever their stored
 * objects change. Load must run first. Both Awake and SyncData call it, and isLoaded turns the
 * later call into a no-op. A clone is positioned by OnlineStart only after SyncData has finished
 * and set isCloneLoaded.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class OnlinePlayerSync : MonoBehaviour
{
 	/// <summary>
 	/// This flag is static, so it outlives the match. OnGameOver stores whether the local player
 	/// ended as an NPC, and Start applies it to the next local player.
 	/// </summary>
 	[NonSerialized]
 	public static bool isAutoBot;
 	/// <summary>
 	/// A value of -1 means unassigned, and OnlineStart skips placement while it is negative. Load
 	/// assigns it on the owner from its view ID, and SyncData assigns it on clones.
 	/// </summary>
 	public int playerID = -1;
 	
 	public bool isLoaded;
 	/// <summary>
 	/// This is set only on clones, at the end of SyncData. OnlineStart waits on it.
 	/// </summary>
 	bool isCloneLoaded;
 	
 	GameManager gameManager;
 	public Player player;
 	public PhotonView photonView;
 	public OnlinePlayerMove onlinePlayerMove;
 	
 	/// <summary>
 	/// The table is created only on the owner, in Start. Update overwrites its changed entries and
 	/// resends the whole table.
 	/// </summary>
 	ExitGames.Client.Photon.Hashtable hTable = null;
 	
 	bool prevKinematic;
 	int syncSkill;
 	
 	/// <summary>
 	/// On the owner, the prev fields hold the last published values. On clones, prevCharWeapon and
 	/// prevAmmo instead hold the last parsed room values. Each sync object keeps the raw room
 	/// property last applied, so a value is only reparsed when the object changes.
 	/// </summary>
 	float prevSpeed = 0;
 	object syncSpeed;
 	bool prevFxSpeed = false;
 	object syncFxSpeed;
 	int prevKillSpree = 0;
 	object syncKillSpree;
 	int prevGoalCount = 0;
 	object syncGoalCount;
 	int prevCharWeapon = 0;
 	object syncCharWeapon;
 	int prevAmmo = 0;
 	object syncAmmo;
 	
 	int prevTarget;
 	int prevLaunch;
 	bool prevSpawn;
 	bool prevRecover;
 	
 	/// <summary>
 	/// These fields buffer between the Photon stream and the player. They are written or read in a
 	/// fixed order in OnPhotonSerializeView, and on clones they are applied in Update.
 	/// </summary>
 	short serialTargetPos;
 	short serialCurrentPos;
 	bool serialIsAlive;
 	bool serialIsKinematic;
 	bool serialIsBlocking;
 	bool serialIsAttack;
 	bool serialIsAction;
 	short serialSkillNum;
 	short serialHitPlayerlNum;
 	bool serialHitPlayerlResult;
 	short serialGoalTime;
 	
 	/// <summary>
 	/// These record the last time a clone's local flag agreed with the stream. Update uses them to
 	/// delay applying a disagreement.
 	/// </summary>
 	float timeKinematic;
 	float timeAlive;
 	
 	/// <summary>
 	/// These hold the game time of the last received packet and the gap between the last two
 	/// packets.
 	/// </summary>
 	public float lastUpdateTime;
 	public float deltaTime;
 	
 	OnlinePlayerMessage onlineMessage;
 	
 	bool isDebugging;
 	
 	public virtual void Awake ()
 	{
 		if (isDebugging)	
 			Debug.Log(GetType() + ": Awake");
 		
 		// SyncData also calls Load. Whichever call comes second does nothing because of isLoaded.
 		Load ();
 	}
 	
 	public virtual void Load ()
 	{
 		if (isDebugging)	
 			Debug.Log(GetType() + ": Load");
 		
 		if (!isLoaded) {
			gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
			gameManager.Load ();
			
			bool onlineCtrl = (gameManager.globalGameType == gameType.Online);
			// Outside online games the component is disabled, so Update does not run.
			this.enabled = onlineCtrl;
				
			//For Me
			if (photonView.isMine) {
				
				if (onlineCtrl) {
					// Setup PlayerID
					int myViewID = PhotonX.GetMyViewID ();
					// A negative view ID leaves playerID at -1. The start platform for the ID is
					// converted to an index into allPlatforms. For example, ID 2 gives
					// startPlatforms[2], and if that is allPlatforms[7] then targetIndex becomes
					// 7.
					if (myViewID >= 0) {
						player.targetIndex = System.Array.IndexOf (gameManager.allPlatforms, gameManager.startPlatforms [myViewID]);
						playerID = myViewID;
						
						if (isDebugging)	
							Debug.Log(GetType()+": Load playerID:"+myViewID);
						
						// The RPC is buffered, so players who join later also receive this
						// character data and ID.
						photonView.RPC ("SyncData", PhotonTargets.OthersBuffered, PlayerDataX.GetFastData (myViewID), myViewID);
					}
				}
 			}
 			
 			isLoaded = true;
		}
	}

 	/// <summary>
 	/// Returns true when any other instance in the scene already holds inID. The loop keeps
 	/// scanning after a match, but the result is the same.
 	/// </summary>
 	public virtual bool CheckForDuplicates (int inID)
 	{
 		if (isDebugging)
			Debug.Log(GetType()+": CheckForDuplicates");
 		
 		OnlinePlayerSync[] onlineSyncScript = (OnlinePlayerSync[])FindObjectsOfType (typeof(OnlinePlayerSync));

		bool foundDuplicate = false;
		
		foreach (OnlinePlayerSync onlinePlayer in onlineSyncScript) {
			if (onlinePlayer != this) {
				if (onlinePlayer.playerID == inID) {
					foundDuplicate = true;
					
					if (isDebugging)	
						Debug.Log(GetType()+": CheckForDuplicates: Found!");
				}
			} 
		}
		return foundDuplicate;
	}
	
	/// <summary>
	/// Runs on receiving clients. Because it is an IEnumerator, it can wait across frames for the
	/// camera before finishing.
	/// </summary>
	[PunRPC]
 	public virtual IEnumerator SyncData (string[] inData, int inNum)
 	{
 		if (isDebugging)	
 			Debug.Log(GetType()+": SyncData "+inData[0]+" PlayerNum "+inNum);
 		
 		Load ();
 		
		if (gameManager.globalGameType == gameType.Online) {
			
			if (!photonView.isMine) {
				
				//Check if Player is already loaded
				if (IsInRange (gameManager.playerScripts, inNum) && IsInRange (gameManager.startPlatforms, inNum) && !CheckForDuplicates(inNum)) {
					// The serial fields are seeded from the clone's own current state. Otherwise
					// Update would push default values such as serialIsAlive false onto the player
					// before the first packet arrives.
					serialTargetPos = Convert.ToInt16(player.targetIndex);
					serialCurrentPos = Convert.ToInt16(GetPlatformIndex(transform.position));
					serialIsAlive = player.isAlive;
					serialIsKinematic = player.rigidComponent.isKinematic;
					serialIsBlocking = player.isBlocking;
					serialIsAttack = player.isAttack;
					serialIsAction = player.isAction;
					serialSkillNum = Convert.ToInt16(player.playerSkill.currentNum);
					// syncSkill is set to match serialSkillNum, so Update does not fire Skill or
					// Reset for this initial value.
					syncSkill = serialSkillNum;
	 		
					serialHitPlayerlNum = Convert.ToInt16(player.onlineHitPlayerNum);
					serialHitPlayerlResult = player.onlineHitPlayerResult;
					serialGoalTime = Convert.ToInt16(player.goalTargetNum);
			
					// Change to proper playerNum
					playerID = inNum;
			
					// Load Character Data from Network Arrays into playerData class
					PlayerDataX.SaveData (playerID, inData);
			
					// Do Proper Setup
					player.LoadData (playerID);
					player.LoadScreen (playerID);
					player.isHuman = true;
					player.isOverride = true;
				
					// Update Player Script Array in GameManager
					gameManager.playerScripts [playerID] = player;
			
					// Load Character Into the camera
					while (!gameManager.isCameraTracking) {
						yield return null;
					}
					player.LoadCameraTracking ();
					isCloneLoaded = true;
				}
		 	}	
	 	}
 	}
 
 	public virtual void Start ()
 	{
 		if (isDebugging)	
 			Debug.Log(GetType()+": Start");

 		if (photonView.isMine) {
 			hTable = new ExitGames.Client.Photon.Hashtable ();
 			// Speed is written with the invariant culture so every client parses the same decimal
 			// separator. Appending playerID to each key gives every player separate entries in the
 			// shared room table.
 			hTable.Add (PhotonX.Speed + playerID, player.speed.ToString (System.Globalization.CultureInfo.InvariantCulture));
 			hTable.Add (PhotonX.FxSpeed + playerID, ToolsX.BoolToString (player.fxSpeed.activeSelf));
 			hTable.Add (PhotonX.KillSpree + playerID, player.killingSpree.ToString ());
 			hTable.Add (PhotonX.GoalCount + playerID, player.goalCount.ToString ());
 			hTable.Add (PhotonX.Weapon + playerID, player.charWeapon.ToString ());
 			hTable.Add (PhotonX.Ammo + playerID, player.ammo.ToString ());

 			PhotonNetwork.room.SetCustomProperties (hTable, null, true);

 			// Only the owner applies the saved control scheme, the tutorial and the message UI.
 			int playerControl = PlayerPrefs.GetInt ("SinglePlayerControl");
 			player.playerCtrlScript.joystickID = playerControl;
 			player.playerCameraScript.LoadTutorial (playerControl);

 			GameObject onlineMessageObject = (GameObject)PhotonNetwork.Instantiate ("Prefabs/UI/Online Message", player.playerCameraScript.guiCanvas.transform.position, player.playerCameraScript.guiCanvas.transform.rotation, 0);
 			onlineMessage = (OnlinePlayerMessage)onlineMessageObject.GetComponent (typeof(OnlinePlayerMessage));
 			onlineMessage.Load (playerID);
 			
 			player.isNpc = isAutoBot;
 		}
 		
 		StartCoroutine (OnlineStart ());
	}
	
	/// <summary>
	/// When inBool is true on the owner, the player's current NPC state is kept for the next match.
	/// </summary>
	public virtual void OnGameOver (bool inBool)
	{
		if (inBool && photonView.isMine) {
			isAutoBot = player.isNpc;
		}
	}

 	/// <summary>
 	/// The owner continues at once. A clone waits until SyncData has set isCloneLoaded, so a clone
 	/// whose SyncData never passes its checks keeps waiting.
 	/// </summary>
 	public virtual IEnumerator OnlineStart ()
 	{
 		//Wait for clones to load
 		while (!isCloneLoaded && !photonView.isMine) {
 			yield return null;
 		}
 		
 		if (playerID >= 0) {
 			player.LoadColor (playerID);

 			player.transform.position = gameManager.startPlatforms [playerID].position;
 			player.SetOutwardDirection ();

 			player.playerCameraScript.playerAvatar.nameLabel.text = player.charName;
 			// avatar is always null at this point, so the else branch runs and the profile image
 			// takes the marker material's colour.
 			Sprite avatar = null;
 			
 			if (avatar) {
 				player.playerCameraScript.playerAvatar.profileImage.color = Color.white;
 				player.playerCameraScript.playerAvatar.profileImage.sprite = avatar;
 			} else {
 				player.playerCameraScript.playerAvatar.profileImage.color = player.playerMarker.material.color;
 			}
 		}
 	}
 	
 	/// <summary>
 	/// Photon calls this on every view. The owner writes and the clones read. The stream is
 	/// positional, so both branches must Serialize the same fields in the same order.
 	/// Convert.ToInt16 throws if a value falls outside the short range.
 	/// </summary>
 	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
 	{
 		if (stream.isWriting) {
 			serialTargetPos = Convert.ToInt16(player.targetIndex);
 			serialCurrentPos = Convert.ToInt16(GetPlatformIndex(transform.position));
 			
 			serialIsAlive = player.isAlive;
 			serialIsKinematic = player.rigidComponent.isKinematic;
			serialIsBlocking = player.isBlocking;
			serialIsAttack = player.isAttack;
			serialIsAction = player.isAction;
			serialSkillNum = Convert.ToInt16(player.playerSkill.currentNum);
	 		
			serialHitPlayerlNum = Convert.ToInt16(player.onlineHitPlayerNum);
			serialHitPlayerlResult = player.onlineHitPlayerResult;
			serialGoalTime = Convert.ToInt16(player.goalTargetNum);
 			
 			// This order must stay identical to the read order below.
 			stream.Serialize (ref serialTargetPos);
 			stream.Serialize (ref serialCurrentPos);
 			
 			stream.Serialize (ref serialIsAlive);
 			stream.Serialize (ref serialIsKinematic);
 			stream.Serialize (ref serialIsBlocking);
 			stream.Serialize (ref serialIsAttack);
 			stream.Serialize (ref serialIsAction);
 			stream.Serialize (ref serialSkillNum);
 			
 			stream.Serialize (ref serialHitPlayerlNum);
 			stream.Serialize (ref serialHitPlayerlResult);
 			stream.Serialize (ref serialGoalTime);
 		} else {
 			stream.Serialize (ref serialTargetPos);
 			stream.Serialize (ref serialCurrentPos);
 			
 			stream.Serialize (ref serialIsAlive);
 			stream.Serialize (ref serialIsKinematic);
 			stream.Serialize (ref serialIsBlocking);
 			stream.Serialize (ref serialIsAttack);
 			stream.Serialize (ref serialIsAction);
 			stream.Serialize (ref serialSkillNum);
 			
 			stream.Serialize (ref serialHitPlayerlNum);
 			stream.Serialize (ref serialHitPlayerlResult);
 			stream.Serialize (ref serialGoalTime);
 			
 			// Movement and hits are applied as each packet arrives. The other fields are applied
 			// per frame in Update.
 			SyncMove (serialCurrentPos, serialTargetPos, info.timestamp);
 			SyncHit (serialHitPlayerlNum, serialHitPlayerlResult);
 			
 			deltaTime = gameManager.GameTime () - lastUpdateTime;
 			lastUpdateTime = gameManager.GameTime ();
 		}
 	}
 	
 	/// <summary>
 	/// Accepts any object. Arrays and lists pass through the ICollection cast, while null or
 	/// non-collections return false. For example, with Count 4 only 0 to 3 pass, and -1 from
 	/// GetPlatformIndex is rejected.
 	/// </summary>
 	private static bool IsInRange (object inItems, int inIndex)
 	{
 		ICollection items = inItems as ICollection;
 		return items != null && inIndex >= 0 && inIndex < items.Count;
 	}

 	/// <summary>
 	/// Acts only when the streamed target differs from the local target. If the player can reach
 	/// the new target from where it stands and is not mid-selection, its position is left alone.
 	/// Otherwise it snaps to the sender's current platform before moving.
 	/// </summary>
 	public virtual void SyncMove (int inPos, int inTarget, double inTime)
 	{
 		if (inTarget != player.targetIndex && IsInRange (gameManager.allPlatforms, inTarget)) {
 			if (player.CheckJumpPlatform (transform.position, gameManager.allPlatforms [inTarget].position, true, 2.0f) && !player.isPlatformSelected) {
 				
 			} else {
 				if (IsInRange (gameManager.allPlatforms, inPos)) {
	 				SyncPos (inPos);
	 			}
 			}
			
			player.SetMoveTarget (gameManager.allPlatforms [inTarget]);

			float dist = Vector3.Distance (transform.position, gameManager.allPlatforms [inTarget].position);

			// Worked example: a distance of 6 at speed 3 gives an ETA of 2 s. A packet 0.5 s old
			// leaves 1.5 s, so the catch-up speed is 4 and the scale is about 1.33. When the
			// packet's age reaches the ETA, newETA is zero or negative and the clamp yields 2 or
			// 1.
			float origETA = dist / player.speed;
			float timeDelta = (float)(PhotonNetwork.time - inTime);
			float newETA = origETA - timeDelta;
			float catchUpSpeed = dist / newETA;
			float speedScale = catchUpSpeed / player.speed;

			// jumpTime uses the sender's timestamp measured from gameManager.startTime.
			player.jumpTime = (float)(inTime - gameManager.startTime);

			player.onlineSyncSpeed = Mathf.Clamp (speedScale, 1.0f, 2.0f);
 
		 	// If the clone sits on the goal but its new target is another platform, it leaves the
		 	// goal and the shooter's goatOnTop is cleared.
		 	if (player.isOnGoal) {
				if (gameManager.allPlatforms [inTarget].position != gameManager.goalPlatform.position) {
					player.LeaveGoalPlatform ();
					
					gameManager.shootCtrlScript.goatOnTop = null;
				}			
			}
 		}
 	}

 	/// <summary>
 	/// The same hit number repeats in every packet, so a hit is applied only when the number
 	/// changes and is non-negative.
 	/// </summary>
 	public virtual void SyncHit (int inPlayerNum, bool inResult)
 	{
 		if (inPlayerNum != player.onlineHitPlayerNum && inPlayerNum >= 0) {
 			player.OnlineHitPlayer (inPlayerNum, inResult);
 		}
 	}

	[PunRPC]
 	public virtual void SyncPos (int inPos)
 	{
 		// Out-of-range indices are ignored, as they are in SyncLaunch.
 		if (!IsInRange (gameManager.allPlatforms, inPos))
 			return;
 		transform.position = gameManager.allPlatforms [inPos].position;
 	}

 	[PunRPC]
 	public virtual void SyncFall (Vector3 inPos, Quaternion inRot, Vector3 inVeolcity)
 	{
 		transform.position = inPos;
 		transform.rotation = inRot;
 		// Turning off kinematic hands the body to physics, starting from the sender's pose and
 		// velocity.
 		player.rigidComponent.isKinematic = false;
 		player.rigidComponent.velocity = inVeolcity;
 	}

 	[PunRPC]
 	public virtual void SyncLaunch (int inPos)
 	{
 		if (!IsInRange (gameManager.allPlatforms, inPos))
 			return;
 		player.StartLaunch (gameManager.allPlatforms [inPos].position);
 	}

 	[PunRPC]
 	public virtual void SyncRecover ()
 	{
 		StartCoroutine (player.SyncRecover ());
 	}

 	[PunRPC]
 	public virtual void SyncSpawn (int inPos)
 	{
 		player.Spawn (inPos);
 	}
 	
 	public virtual int GetPlatformIndex (Vector3 inPos)
 	{
		// Searches within twice the jump distance on the platform layer. Returns -1 when nothing
		// is found or the nearest platform is not in allPlatforms.
		Transform targetPlatform = player.FindNearestPlatform (inPos, Physics.OverlapSphere (inPos, player.jump * 2, player.platformLayer));
		int targetIndex = -1;
		
		if (targetPlatform)
			targetIndex = Array.IndexOf (gameManager.allPlatforms, targetPlatform);
		
		return targetIndex;
 	}

 	public virtual void Update ()
 	{
 		if (photonView.isMine) {

 			// Local Management
 			if (prevLaunch != player.launchState && player.launchState == 1) {
 				photonView.RPC ("SyncLaunch", PhotonTargets.Others, GetPlatformIndex (player.launchTarget));
 			}
 
 			prevLaunch = player.launchState;
 
 			// Spawn and recover are sent on their rising edges only.
 			if (!prevSpawn && player.isSpawn) {
 				photonView.RPC ("SyncSpawn", PhotonTargets.Others, player.startPos);
 			}
 			prevSpawn = player.isSpawn;
 
 			if (!prevRecover && player.isRecover) {
 				photonView.RPC ("SyncRecover", PhotonTargets.Others);
 			}
 			prevRecover = player.isRecover;
 
 			// The falling edge of isKinematic marks the start of a physics fall.
 			if (prevKinematic && !player.rigidComponent.isKinematic) {
 				photonView.RPC ("SyncFall", PhotonTargets.Others, transform.position, transform.rotation, player.rigidComponent.velocity);
 			}
 			prevKinematic = player.rigidComponent.isKinematic;

 			// All changed properties go out together in one SetCustomProperties call per frame.
 			bool updateProperties = false;

 			if (prevSpeed != player.speed) {
 				prevSpeed = player.speed;
 				hTable [PhotonX.Speed + playerID] = player.speed.ToString (System.Globalization.CultureInfo.InvariantCulture);
 				updateProperties = true;
 			}

 			if (prevFxSpeed != player.fxSpeed.activeSelf) {
 				prevFxSpeed = player.fxSpeed.activeSelf;
 				hTable [PhotonX.FxSpeed + playerID] = ToolsX.BoolToString (player.fxSpeed.activeSelf);
 				updateProperties = true;
 			}

 			if (prevKillSpree != player.killingSpree) {
 				prevKillSpree = player.killingSpree;
 				hTable [PhotonX.KillSpree + playerID] = player.killingSpree.ToString ();
 				updateProperties = true;
 			}

 			if (prevGoalCount != player.goalCount) {
 				prevGoalCount = player.goalCount;
 				hTable [PhotonX.GoalCount + playerID] = player.goalCount.ToString ();
 				updateProperties = true;
 			}

 			if (prevCharWeapon != player.charWeapon) {
 				prevCharWeapon = player.charWeapon;
 				hTable [PhotonX.Weapon + playerID] = player.charWeapon.ToString ();
 				updateProperties = true;
 			}

 			if (prevAmmo != player.ammo) {
 				prevAmmo = player.ammo;
 				hTable [PhotonX.Ammo + playerID] = player.ammo.ToString ();
 				updateProperties = true;
 			}

 			if (updateProperties) {
 				PhotonNetwork.room.SetCustomProperties (hTable, null, true);
 			}
 		} else {
 			
 			// Global Management
 			if (player.isAlive == serialIsAlive) {
 				timeAlive = Time.time;
 			} else if (Time.time <= timeAlive + 1.0f) {
 				
 			} else {
 				player.isAlive = serialIsAlive;
 			}
 			
 			if (player.rigidComponent.isKinematic == serialIsKinematic) {
 				timeKinematic = Time.time;
 			} else if (Time.time <= timeKinematic + 1.0f) {
 				
 			} else {
 				player.rigidComponent.isKinematic = serialIsKinematic;
 			}

 			if (player.isBlocking != serialIsBlocking) {
 				player.Block (serialIsBlocking);
 			}

 			if (player.isAttack != serialIsAttack) {
 				player.Attack (serialIsAttack);
 			}

 			if (player.isAction != serialIsAction) {
 				player.Action (serialIsAction);
 			}
 			
 			if (player.goalTargetNum != serialGoalTime) {
 				player.goalTargetNum = serialGoalTime;
 			}
 	  
 			// Skill fires when the number changes to a positive value, and Reset fires when it
 			// changes to zero or below.
 			if (syncSkill != serialSkillNum) {
 				if (serialSkillNum <= 0) {
 					player.playerSkill.Reset ();
 				} else {
 					player.playerSkill.Skill ();
 				}

 				syncSkill = serialSkillNum;
 			}

 			// currentNum is overwritten every frame whether or not the number changed.
 			player.playerSkill.currentNum = serialSkillNum;
 			
 			// The stored object is compared with the room's value using the Boo runtime equality,
 			// so parsing happens only when the property changes.
 			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.Speed + playerID) && (!RuntimeServices.EqualityOperator(syncSpeed, PhotonNetwork.room.customProperties[PhotonX.Speed + playerID]))) {
				syncSpeed = PhotonNetwork.room.customProperties[PhotonX.Speed + playerID];
				player.speed = float.Parse(syncSpeed.ToString (), System.Globalization.CultureInfo.InvariantCulture);
			}

			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.FxSpeed + playerID) && (!RuntimeServices.EqualityOperator(syncFxSpeed, PhotonNetwork.room.customProperties[PhotonX.FxSpeed + playerID]))) {
				syncFxSpeed = PhotonNetwork.room.customProperties[PhotonX.FxSpeed + playerID];
				player.fxSpeed.SetActive (ToolsX.StringToBool (syncFxSpeed.ToString ()));
			}

			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.KillSpree + playerID) && (!RuntimeServices.EqualityOperator(syncKillSpree, PhotonNetwork.room.customProperties[PhotonX.KillSpree + playerID]))) {
				syncKillSpree = PhotonNetwork.room.customProperties[PhotonX.KillSpree + playerID];
				player.killingSpree = int.Parse (syncKillSpree.ToString ());
			}

			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.GoalCount + playerID) && (!RuntimeServices.EqualityOperator(syncGoalCount, PhotonNetwork.room.customProperties[PhotonX.GoalCount + playerID]))) {
				syncGoalCount = PhotonNetwork.room.customProperties[PhotonX.GoalCount + playerID];
				player.goalCount = int.Parse (syncGoalCount.ToString ());
				player.UpdateGoalLimit (player.goalCount);
			}

			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.Weapon + playerID) && (!RuntimeServices.EqualityOperator(syncCharWeapon, PhotonNetwork.room.customProperties[PhotonX.Weapon + playerID]))) {
				syncCharWeapon = PhotonNetwork.room.customProperties[PhotonX.Weapon + playerID];
				// Weapon and ammo are parsed into the prev fields and then enforced every frame,
				// so a local change on a clone is reverted on the next Update.
				prevCharWeapon = int.Parse (syncCharWeapon.ToString ());
			}

			if (prevCharWeapon != player.charWeapon) {
 				player.charWeapon = prevCharWeapon;
 			}

			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.Ammo + playerID) && (!RuntimeServices.EqualityOperator(syncAmmo, PhotonNetwork.room.customProperties[PhotonX.Ammo + playerID]))) {
				syncAmmo = PhotonNetwork.room.customProperties[PhotonX.Ammo + playerID];
				prevAmmo = int.Parse (syncAmmo.ToString ());
			}

			if (prevAmmo != player.ammo) {
 				player.ammo = prevAmmo;
 			}
 		}
 	}
}
