/*
 * Fires the player off an action platform. The player is launched at targetPlatform when the
 * canon's parent is near upright, and otherwise flung and killed, with smoke, sound and a dismount
 * either way.
 */
using UnityEngine;

[System.Serializable]
public class SteamCanon : MonoBehaviour
	{
		/* 	FX */
		public GameObject smokeBlastFX;
		/* 	Audio */
		public AudioClip audioClip;
		/*	Target */
		public Transform targetPlatform;
		float firingRange = 5f;
	
		 public virtual void  Start()
		{
			smokeBlastFX.gameObject.SetActive( false );
		}
	
		 public virtual void  Action( ActionPlatform inCtrl )
		{
			// A tilt beyond 5 degrees either side of zero kills: z 10 flings the player, while z 3
			// or 358 launches.
			if ( transform.parent.localEulerAngles.z > firingRange && transform.parent.localEulerAngles.z < 360 - firingRange )
			{
				inCtrl.playerScript.rigidComponent.isKinematic = false;
				inCtrl.playerScript.rigidComponent.velocity = transform.TransformVector( new Vector3( 0f, 30f, 0f ) );
				inCtrl.playerScript.isAlive = false;
			}
			else
			{
				inCtrl.playerScript.isActionActive = true;
				inCtrl.playerScript.StartLaunch( targetPlatform.position );
			}
			inCtrl.playerScript.playerMeshScript.charAnimation.Play( "Death" );
			// Turning the effect off and then on restarts it on every shot.
			smokeBlastFX.gameObject.SetActive( false );
			smokeBlastFX.gameObject.SetActive( true );
			StartCoroutine( inCtrl.Dismount() );
			if ( AudioPlayer.isSoundOn )
			{
				AudioPlayer.audioComponents[ 0 ].PlayOneShot( audioClip );
			}
		}
	
		 public virtual void  Main() {}
	}
