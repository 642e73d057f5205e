/*
 * Chooses a jump target for the player. UpdateDetector moves the trigger box forward according to
 * stick strength. Any platform the box touches that is not the current one and passes
 * CheckJumpPlatform has its index in gameManager.allPlatforms written to targetIndex.
 */
using UnityEngine;

public class OnlinePlayerMove : MonoBehaviour
{
	public GameManager gameManager;
	public Player playerScript;
	public OnlinePlayerSync onlinePlayerSync;

	public BoxCollider boxCollider;

	public int targetIndex;

	private float strength;
	private float maxDist;
	private float startDist;


	public OnlinePlayerMove()
	{
		maxDist = 2;
		startDist = 1;
	}


	public virtual void OnTriggerStay(Collider other)
	{
		Trigger(other.gameObject);
	}
	
	
	public virtual void OnTriggerEnter(Collider other)
	{
		Trigger(other.gameObject);
	}
	
	
	public virtual void Trigger(GameObject inObj)
	{
		if(inObj.layer == LayerMask.NameToLayer("Platform"))
			if(playerScript.currentPlatform != inObj.transform.position)
				if(playerScript.CheckJumpPlatform(playerScript.transform.position, inObj.transform.position, true, 2))
					targetIndex = System.Array.IndexOf(gameManager.allPlatforms, inObj.transform);
	}


	public virtual void UpdateDetector()
	{
		strength = Mathf.Abs(playerScript.playerDirScript.dir.magnitude);
		
		// Inputs of 0.15 or less leave the box where it last was.
		if(strength <= 0.15f)
			return;
		
		// A strength of 1 gives 1 * 2 + 1 = 3 on the local y axis, and a strength of 0.5 gives 2.
		float range = strength * maxDist + startDist;
		Vector3 newCenter = boxCollider.center;
		newCenter.y = range;
		boxCollider.center = newCenter;
	}
}
