using UnityEngine;
using System.Collections;

//script attached to collectible items
[System.Serializable]
public class Collect : MonoBehaviour
{
    public BoxCollider colliderComponent;
    public int id;
    public bool isMoving;
    private int unique;
    private Animation animComponent;
    private GameObject meshObj;
    Vector3 velocity = Vector3.zero;

    public void Start()
    {
        // The collider is added at runtime as a trigger, centred one unit up, so pickups never
        // block movement.
        colliderComponent = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
		colliderComponent.isTrigger = true;
        colliderComponent.center = new Vector3(0f,1f,0f);
        colliderComponent.size = new Vector3(0.5f, 0.5f, 0.5f);
		gameObject.layer = LayerMask.NameToLayer("Collect");
        animComponent = (Animation)gameObject.GetComponent(typeof(Animation));
        // The first child must be the visible mesh; it is hidden once collected.
        meshObj = transform.GetChild(0).gameObject;
		name = "Collect_" + id + "_" + unique;
    }
   
    public IEnumerator PickUp(Player inPlayer) //used to turn the collected item into particles
    {
		// Unparented so the world-space move toward the target is not carried by the old parent.
		transform.parent = null;

		// Waits for the whole show-and-hide sequence before parenting under the player.
		yield return StartCoroutine("MoveToTarget", inPlayer.collectParent);
        meshObj.SetActive(false);
		transform.parent = inPlayer.collectParent;
        transform.localPosition = Vector3.zero;
    }
	
	public IEnumerator MoveToTarget(Transform inTrans)
	{
		isMoving = true;
		meshObj.SetActive(true); //show
		// Disabled first so the item cannot be collected again while animating.
		colliderComponent.enabled = false; //turn off collider when collected
        unique++;
		name = "Collect_" + id + "_" + unique; 
        // Rewinding makes Show start from its first frame even if Rotate was mid-play.
        animComponent.Rewind(); //rewind back to start
        animComponent.Play("Show"); //play appear animation
		while(animComponent.isPlaying) yield return null;
        animComponent.Play("Hide"); //play disappear animation
        // The float only lasts as long as Hide plays; PickUp then snaps the item to the target.
        while (animComponent.isPlaying) //collected items float towards the target
        {
			transform.position = Vector3.SmoothDamp(transform.position, inTrans.position, ref velocity, 0.1f);
			yield return null;
        }
		isMoving = false;
	}
	
	
	/// <summary>
	/// Needed after a pickup, since MoveToTarget disabled the collider.
	/// </summary>
	public void Activate()
	{
		colliderComponent.enabled = true; //allow touch
        animComponent.Play("Rotate"); //start spinning
	}
}
