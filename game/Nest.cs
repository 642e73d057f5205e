/*
 * Lets a player standing still in the nest call the bird. The trigger tracks one player and shows
 * the action prompt. When that player acts while the moving platform carries no one and the bird
 * hovers, the bird swoops. Online, the player's owner sends one RPC to all clients, and each
 * delays the swoop so they line up in time; offline it runs locally after a tiny delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Nest : MonoBehaviour
	{
		PhotonView photonView;
		GameManager gameManager;
		public MovingPlatform movingPlatformScript;
		public Bird birdScript;
		Player playerScript;
		Player sentPlayer;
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
					// The online view ID is 600 plus id, so nest id 2 uses view 602.
					photonView.viewID = 600 + id;
				}
				isLoaded = true;
			}
		}
	
		 public virtual void  OnTriggerStay( Collider inCollider ) //Called by engine
		{
			if ( inCollider.gameObject.tag == "Player" )
			{
				if ( !playerScript )
				{
					playerScript = (Player)inCollider.gameObject.GetComponent( typeof( Player ) );
					// sentPlayer resets only when a player is first picked up after an exit, so
					// each visit sends at most once.
					sentPlayer = null;
				}
				else if ( !playerScript.isMoving )
				{
					playerScript.ShowAction( true );
					if ( !movingPlatformScript.playerScript && playerScript != sentPlayer && playerScript.isAction )
					{
						sentPlayer = playerScript;
						if ( birdScript.isHovering )
						{
							if ( gameManager.globalGameType == gameType.Online )
							{
								if ( playerScript.photonView.isMine )
								{
									photonView.RPC( "SyncBird", PhotonTargets.All );
								}
							}
							else
							{
								StartCoroutine( CallBird( 0.01f ) );
							}
						}
					}
				}
			}
		}
	
		[PunRPC]
		 public virtual IEnumerator  SyncBird( PhotonMessageInfo info ) //Called by photon sync (player, nest)
		{
			yield return StartCoroutine( Load() );
			float buffer = 0.5f;
			// The delay is half a second minus the message's age: a message sent 0.2 s ago waits
			// 0.3 s, so clients swoop close together.
			float lag = (float)(PhotonNetwork.time - info.timestamp);
			StartCoroutine( CallBird( buffer - lag ) );
		}
	
		 public virtual IEnumerator  CallBird( object inTime ) //Called by on trigger stay
		{
			yield return new WaitForSeconds( System.Convert.ToSingle( inTime ) );
			StartCoroutine( birdScript.Swoop() );
		}
	
		 public virtual void  OnTriggerExit( Collider inCollider ) //Called by engine
		{
			if ( inCollider.gameObject.tag == "Player" )
			{
				playerScript = null;
				Player tempPlayerScript = (Player)inCollider.gameObject.GetComponent( typeof( Player ) );
				tempPlayerScript.ShowAction( false );
			}
		}
	
		 public virtual void  Main() {}
	}
