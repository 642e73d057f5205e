/*
 * Parents a Player that enters the trigger to this platform, waits until it settles near the
 * platform's origin, then relays PreAction, Action and Cancel messages to controller, which
 * defaults to this object in Start. Dismount unparents, restores the Platform layer and clears
 * prevCollider only after 0.2 seconds, so the collider that just left cannot remount at once.
 */
using UnityEngine;
using System.Collections;

public class ActionPlatform : MonoBehaviour {

	public GameObject controller;
	
	public Player playerScript;
	
	private Collider prevCollider;
	
	private Vector3 prevPos;
	
	public bool isMoving;
	
	private float arrivalTime;
	
	private bool isStarted, isOverride;
	
	public void Start()
	{
		if(!controller)
			controller = gameObject;
	}
	
	public void OnTriggerEnter (Collider inCollider)
	{
		// Mounting needs an empty platform and a collider other than the one last mounted, which
		// Dismount clears after its delay.
		if(inCollider.gameObject.tag == "Player" && inCollider.gameObject.transform.parent != transform && transform.childCount == 0 && prevCollider != inCollider)
		{
			inCollider.gameObject.transform.parent = transform;
			playerScript = (Player)inCollider.gameObject.GetComponent(typeof(Player));
			
			prevCollider = inCollider;
			
			isStarted = false;
			isOverride = false;
		}
	}
	
	public void OnTriggerStay (Collider inCollider) {
		
		if(inCollider.gameObject.tag == "Player" && playerScript)
		{
			if(playerScript.isAlive)
			{
				if(!isStarted)
				{
					// Within 2 units of the origin the arrival clock starts; one second later
					// isOverride forces the action state even if the player is still moving.
					if(playerScript.transform.localPosition.magnitude < 2)
					{
						isStarted = true;
						arrivalTime = Time.time;
					}
				}
				
				if(isStarted)
				{
					if(Time.time > arrivalTime+1)
					{
						isOverride = true;
						playerScript.isMoving = false;
					}
				}
				
				if((!playerScript.isMoving && playerScript.transform.localPosition.magnitude < 0.2f) || isOverride)
				{
					// Both branches depend on flags the Player sets; PreAction repeats each frame
					// until isActionAvailable becomes true.
					playerScript.ShowPlayerOnTop(false);
					
					if(!playerScript.isActionAvailable)
						OnPreAction();
					
					if(playerScript.isAction && !playerScript.isActionActive)
						OnAction();
				}
			}
			else
				StartCoroutine(Dismount());
		}
	}
	
	public void OnPreAction()
	{
		// The layer stays PlatformDisabled until Dismount sets it back to Platform.
		gameObject.layer = LayerMask.NameToLayer("PlatformDisabled");
		playerScript.ShowAction(true);
		
		controller.SendMessage("PreAction", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnAction()
	{
		playerScript.isActionActive = true;
		
		controller.SendMessage("Action", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTriggerExit (Collider inCollider) {
		if(playerScript && playerScript.gameObject == inCollider.gameObject)
			StartCoroutine(Dismount());
	}
	
	public IEnumerator Dismount()
	{
		if(playerScript)
		{
			// Cancel is sent without an argument, unlike PreAction and Action, which pass this
			// platform.
			controller.SendMessage("Cancel", SendMessageOptions.DontRequireReceiver);
			playerScript.isActionActive = false;
			playerScript.ShowAction(false);
		}
		
		playerScript = null;
		
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).parent = null;
		
		gameObject.layer = LayerMask.NameToLayer("Platform");
		
		yield return new WaitForSeconds(0.2f);
		prevCollider = null;
	}
}
