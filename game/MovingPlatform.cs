/*
 * Carries a player who steps onto the platform. The trigger picks the player, and the player's
 * index is sent to every client online, or used locally offline. The player is then parented and
 * slid to the platform's centre, and the controller is told Ready once centred. When the player
 * dies, moves off or is reparented, the platform releases its children and turns back on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MovingPlatform : MonoBehaviour
	{
		bool isReady;
		 Vector3 prevPos;
		public GameObject controller;
		public Player playerScript;
		float smoothTime = 2;
		Vector3 smoothVelocity = Vector3.zero;
		Collider prevCollider;
		PhotonView photonView;
		GameManager gameManager;
		bool isLoaded;
		public int id;
	
		 public virtual void  Start()
		{
			StartCoroutine( Load() );
		}
	
		 public virtual IEnumerator  Load()
		{
			if ( !isLoaded )
			{
				gameManager = (GameManager)UnityEngine.Object.FindObjectOfType( typeof( GameManager ) );
				while ( !gameManager.isLoaded )
				{
					yield return null;
				}
				if ( gameManager.globalGameType == gameType.Online )
				{
					photonView = (PhotonView)gameObject.AddComponent( typeof( PhotonView ) );
					// The online view ID is 700 plus id, so platform id 3 uses view 703; each
					// client builds the same number, so RPCs reach the matching platform.
					photonView.viewID = 700 + id;
				}
				isLoaded = true;
			}
		}
	
		 public virtual void  OnTriggerEnter( Collider inCollider )
		{
			// Mounts only an unparented player on an empty platform, and never the collider that
			// last mounted until Dismount clears prevCollider.
			if ( inCollider.gameObject.tag == "Player" && inCollider.gameObject.transform.parent == null && transform.childCount == 0 && prevCollider != inCollider )
			{
				prevCollider = inCollider;
				StartCoroutine( SyncPlatform( (Player)inCollider.gameObject.GetComponent( typeof( Player ) ) ) );
			}
		}
	
		 public virtual IEnumerator  SyncPlatform( Player inPlayer ) //Called by on trigger enter
		{
			yield return StartCoroutine( Load() );
			// The player's slot in gameManager.playerScripts, not the object itself, is what the
			// RPC carries.
			int playerIndex = System.Array.IndexOf<Player>( gameManager.playerScripts, inPlayer );
			if ( gameManager.globalGameType == gameType.Online )
			{
				// Only the client owning the player sends, so the mount RPC goes out once.
				if ( inPlayer.photonView.isMine )
				{
					photonView.RPC( "OnPlatform", PhotonTargets.All, playerIndex );
				}
			}
			else
			{
				StartCoroutine( OnPlatform( playerIndex ) );
			}
		}
	
		[PunRPC]
		 public virtual IEnumerator  OnPlatform( int inPlayer ) //Called by by sync platform
		{
			// Awaits Load again so that an RPC arriving early still finds gameManager set.
			yield return StartCoroutine( Load() );
			playerScript = gameManager.playerScripts[ inPlayer ];
			playerScript.gameObject.transform.parent = transform;
			playerScript.StopPlayer();
			isReady = false;
			while ( playerScript && playerScript.isAlive && !playerScript.isMoving && playerScript.transform.parent == transform )
			{
				playerScript.transform.localPosition = Vector3.MoveTowards( playerScript.transform.localPosition, Vector3.zero, Time.deltaTime * 15 );
				// Ready fires once, when the player is centred, and the platform is disabled while
				// carrying.
				if ( !isReady && playerScript.transform.localPosition == Vector3.zero )
				{
					controller.SendMessage( "Ready", SendMessageOptions.DontRequireReceiver );
					isReady = true;
					gameObject.layer = LayerMask.NameToLayer( "PlatformDisabled" );
				}
				yield return null;
			}
			if ( gameManager.globalGameType == gameType.Online )
			{
				if ( photonView.isMine )
				{
					photonView.RPC( "Dismount", PhotonTargets.All );
				}
			}
			else
			{
				StartCoroutine( Dismount() );
			}
		}
	
		[PunRPC]
		 public virtual IEnumerator  Dismount() //Called by photon sync (on platform)
		{
			playerScript = null;
			for ( int transformIndex = 0; transformIndex < transform.childCount; ++transformIndex )
			{
				transform.GetChild( transformIndex ).parent = null;
			}
			gameObject.layer = LayerMask.NameToLayer( "Platform" );
			// If the player left before being centred, prevCollider is held one more second, so
			// the same collider cannot retrigger at once.
			if ( !isReady )
			{
				yield return new WaitForSeconds( 1f );
			}
			prevCollider = null;
		}
	
		 public virtual void  Main() {}
	}
