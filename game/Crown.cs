/*
 * Moves a crown object onto whichever player's trigger touches it, makes that player king, and
 * returns the crown to the goal platform on Reset. Each trigger contact records the touching
 * collider and starts a two-second timer that clears the record, so the same trigger can't grab
 * the crown again at once. enabledCollider uses the same record to ignore the collider that just
 * dropped it. MoveTo then slides the crown over, parents it and zeroes its local rotation.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Crown : MonoBehaviour  {
	
//// SHARED //////////////////////////////////////////////////////////////////////

public GameManager gameManagerScript;
public BoxCollider boxComponent;
public Collider collidePrev;


//// PRIVATE //////////////////////////////////////////////////////////////////////

private Transform target;
private Player playerScript;
private int playerNum;

public void Reset (){
	
	// Clear
	collidePrev = null;
	
	// Reset
	transform.parent 	= null;
	transform.position 	= gameManagerScript.goalPlatform.transform.position;
	transform.rotation 	= gameManagerScript.goalPlatform.transform.rotation;
	
	// Enable
	boxComponent.enabled = true;
	
}

public void enabledCollider( Collider inAvoid )
{
 	// Unparent
	transform.parent = null;
	
	// Assign
	collidePrev = inAvoid;
	
	// Clear out previousCollider
	StopCoroutine("resetCollider");
	// The coroutine is started by name so that the StopCoroutine call above, also by name, can
	// cancel an earlier timer; a coroutine started by method reference could not be stopped that
	// way.
	StartCoroutine("resetCollider", 2);
	
	// Enable
	boxComponent.enabled = true;
}

public IEnumerator resetCollider( int inTime )
{
	yield return new WaitForSeconds(inTime);
	collidePrev = null;
}

public void OnTriggerEnter( Collider inCollider )
{
	if (inCollider.gameObject.tag == "PlayerTrigger")
		if (inCollider != collidePrev)
		{
			collidePrev = inCollider;
			// Clear out previousCollider
			StopCoroutine("resetCollider");
			StartCoroutine("resetCollider", 2);
			// Don't enter in Online gametype
			if (gameManagerScript.globalGameType == gameType.Online) return;
			
			Player collPlayerScript = inCollider.transform.parent.GetComponent<Player>();
			StartCoroutine(MoveTo(collPlayerScript.playerNum));
		}
}

public IEnumerator MoveTo( int inPlayerNum ) 
{
	// Assign targets based on playerID, and reparent
	playerScript = gameManagerScript.playerScripts[inPlayerNum];
	target = playerScript.playerMeshScript.ctrlObjs[1].transform;
	transform.parent = null;
	
	// Seek
	while (transform.position != target.position)
	{
		// Moves at most 15 units per second, so a target 3 units away is reached in about 0.2 s.
		// The loop waits for an exact match, which MoveTowards returns once the target is within
		// one step.
		transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime*15);
		yield return null;
	}
	
	// Disable the collider & the player script
	boxComponent.enabled = false;
	playerScript.isKing = true;
	playerNum = playerScript.playerNum;
	
	// Reparent
	transform.parent = target;
	while (transform.localRotation.eulerAngles != Vector3.zero)
	{
		Vector3 eulerAngles = Vector3.Lerp(transform.localRotation.eulerAngles, Vector3.zero, Time.time*15);
		Quaternion localRotation = transform.localRotation;
		localRotation.eulerAngles = eulerAngles;
		transform.localRotation = localRotation;
		yield return null;
	}
	
}
}
