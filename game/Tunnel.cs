/*
 * Moves a player through to the sibling tunnel when they stand exactly at this tunnel and press
 * action. OnTriggerStay, run by Unity as a coroutine, picks the player and starts MovePlayer once
 * per visit. MovePlayer takes away control and vulnerability and glides the player in three legs,
 * with the mesh hidden on the middle one. It then hands control back with targetPlatform set to
 * the sibling's position.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Tunnel : MonoBehaviour
	{
		public Tunnel siblingTunnelScript;
		ActionPlatform actionPlatform;
		Player sentPlayer;
		Player playerScript;
	
		 public virtual void  Awake()
		{
			actionPlatform = (ActionPlatform)GetComponent( typeof( ActionPlatform ) );
		}
	
		 public virtual IEnumerator  OnTriggerStay( Collider inCollider ) //Called by physics
		{
			if ( inCollider.gameObject.tag == "Player" )
			{
				if ( !playerScript )
				{
					playerScript = (Player)inCollider.gameObject.GetComponent( typeof( Player ) );
					sentPlayer = null;
				}
				else if ( !playerScript.isMoving && playerScript.transform.position == transform.position )
				{
					playerScript.ShowAction( true );
					if ( playerScript != sentPlayer && playerScript.isAction )
					{
						sentPlayer = playerScript;
						StopCoroutine( "MovePlayer" );
						yield return StartCoroutine( MovePlayer( playerScript ) );
					}
				}
			}
		}
	
		 public virtual void  OnTriggerExit( Collider inCollider ) //Called by physics
		{
			if ( inCollider.gameObject.tag == "Player" )
			{
				playerScript = null;
				Player tempPlayerScript = (Player)inCollider.gameObject.GetComponent( typeof( Player ) );
				if ( tempPlayerScript ) tempPlayerScript.ShowAction( false );
			}
		}
	
		 public virtual IEnumerator  MovePlayer( Player inPlayer ) //Called by on trigger stay
		{
			Vector3 velocity = Vector3.zero;
			float moveTime = Time.time;
			// Leg one heads to this tunnel's height on the vertical axis through the origin,
			// keeping y and zeroing x and z.
			Vector3 target = new Vector3( 0, transform.position.y, 0f );
			inPlayer.hasCtrl = false;
			if ( inPlayer.playerCtrlScript ) inPlayer.playerCtrlScript.isCtrlEnabled = false;
			inPlayer.isMoving = true;
			inPlayer.Vincible( false );
			inPlayer.ShowDirArrows( false );
			inPlayer.SetForwardDirection( target );
			// Each leg ends within 0.2 units of its target or once 5 seconds have passed since the
			// move began; the deadline is shared, so a slow first leg shortens the later ones.
			while ( !(Vector3.Distance( inPlayer.transform.position, target ) <= 0.2) && Time.time < moveTime + 5 )
			{
				inPlayer.transform.position = Vector3.SmoothDamp( inPlayer.transform.position, target, ref velocity, 0.2f );
				ToolsX.FaceForward( inPlayer.gameObject, target, 500 );
				yield return null;
			}
			inPlayer.transform.parent = null;
			playerScript = null;
			inPlayer.playerAttack.fxTrail.Clear();
			inPlayer.goatMarkerLookout.SetActive( false );
			inPlayer.playerMeshScript.ShowMesh( false );
			inPlayer.Action( false );
			// Leg two runs with the mesh hidden, moving to the sibling's height on the same axis
			// with faster smoothing (0.1).
			target = new Vector3( 0, siblingTunnelScript.transform.position.y, 0f );
			while ( !(Vector3.Distance( inPlayer.transform.position, target ) <= 0.2) && Time.time < moveTime + 5 )
			{
				inPlayer.transform.position = Vector3.SmoothDamp( inPlayer.transform.position, target, ref velocity, 0.1f );
				ToolsX.FaceForward( inPlayer.gameObject, target, 500 );
				yield return null;
			}
			target = siblingTunnelScript.transform.position;
			inPlayer.playerMeshScript.ShowMesh( true );
			inPlayer.SetForwardDirection( target );
			while ( !(Vector3.Distance( inPlayer.transform.position, target ) <= 0.2) && Time.time < moveTime + 5 )
			{
				inPlayer.transform.position = Vector3.SmoothDamp( inPlayer.transform.position, target, ref velocity, 0.2f );
				ToolsX.FaceForward( inPlayer.gameObject, target, 500 );
				yield return null;
			}
			// Control is restored only here, after all three legs.
			inPlayer.goatMarkerLookout.SetActive( true );
			inPlayer.targetPlatform = target;
			inPlayer.Vincible( true );
			if ( inPlayer.playerCtrlScript ) inPlayer.playerCtrlScript.isCtrlEnabled = true;
			inPlayer.isMoving = false;
			inPlayer.hasCtrl = true;
		}
	
		 public virtual void  Main() {}
	}
