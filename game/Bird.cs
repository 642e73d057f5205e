/*
 * Flies a bird that circles the origin until Swoop runs, then dives to targetPlatform, carries it
 * by enabling movingPlatformScript, and drops it onto a random topPos before resuming the hover.
 * isHovering ends HoverFlight's loop, and velocity is shared by every SmoothDamp stage, so speed
 * carries over between stages. The platform script and its BoxCollider are enabled only for parts
 * of the carry.
 */
using UnityEngine;
using System.Collections;

public class Bird : MonoBehaviour {
	
	private Vector3 prevPos;
	
	public GameObject targetPlatform;
	private Vector3 targetPos;
	
	public bool isHovering;
	private float smoothTime = .3f;
    private Vector3 velocity = Vector3.zero;
	private float yVelocity;
	
	private Animation animComponent;
	
	public Transform[] topPos;
	
	public MovingPlatform movingPlatformScript;
	
	private BoxCollider colliderComponent;
	
	public void Start()
	{
		colliderComponent = (BoxCollider)movingPlatformScript.gameObject.GetComponent(typeof(BoxCollider));
		
		movingPlatformScript.enabled = false;
		colliderComponent.enabled = false;
		
		animComponent = (Animation)GetComponent(typeof(Animation));
		
		isHovering = true;
		StartCoroutine(HoverFlight());
	}
	
	public void FaceDirection()
	{
		// Turns toward this frame's movement at up to 100 degrees per second, then forces a -35
		// degree roll; prevPos is refreshed every call, so deltaPos is the step since the last
		// call.
		Vector3 deltaPos = transform.position - prevPos;
		
		if(deltaPos != Vector3.zero)
		{
			Quaternion lookRotation = Quaternion.LookRotation(deltaPos);
			transform.rotation = Quaternion.RotateTowards(transform.rotation,lookRotation, Time.deltaTime * 100);
			Vector3 angles = transform.localEulerAngles;
			angles.z = -35;
			transform.localEulerAngles = angles;
		}
		
		prevPos = transform.position;
	}
	
	public IEnumerator HoverFlight()
	{
		while(isHovering)
		{
			StartCoroutine(movingPlatformScript.Dismount());
			
			transform.RotateAround(Vector3.zero, Vector3.up, 60 * Time.deltaTime);
			
			FaceDirection();
			
			Vector3 pos;
			// The z value goes into the y slot, so this is horizontal distance from the origin;
			// below 9 the radius grows 0.7% a frame, for example 8 becomes 8.056.
			if(new Vector3(transform.position.x,transform.position.z).magnitude < 9)
			{
				pos = transform.position;
				pos.x = pos.x * 1.007f;
				pos.z = pos.z * 1.007f;
				transform.position = pos;
			}
			
			pos = transform.position;
			// Height eases toward 8 by a fraction of deltaTime of the gap each frame.
			pos.y = Mathf.Lerp(pos.y, 8, Time.deltaTime * 1);
			transform.position = pos;
			
			yield return null;
		}
	}
	
	public IEnumerator Swoop()
	{
		isHovering = false;
		
		animComponent.Stop();
		animComponent.Play("Dive");
		
		float targetYaw = 135;
		
		Quaternion lookRotation = Quaternion.LookRotation(transform.position - Vector3.zero);
		
		// Circles at 200 degrees per second until the bearing from the origin lies between 120 and
		// 150 degrees, while sinking toward the platform's height at 10 units per second.
		while (lookRotation.eulerAngles.y > targetYaw+15 || lookRotation.eulerAngles.y < targetYaw-15)
		{
			lookRotation = Quaternion.LookRotation(transform.position - Vector3.zero);
			
			transform.RotateAround(Vector3.zero, Vector3.up, 200 * Time.deltaTime);
			
			float newY = Mathf.MoveTowards(transform.position.y, targetPlatform.transform.position.y, Time.deltaTime * 10);
			Vector3 pos = transform.position;
			pos.y = newY;
			transform.position = pos;
			
			FaceDirection();
			
			yield return null;
		}
		
		// Starting dist at 100 makes the loop run at least once before the real distance is
		// measured.
		float dist = 100;
		targetPos = targetPlatform.transform.position;
		while(dist > 3)
		{
			dist = Vector3.Distance(transform.position, targetPos);
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);
			
			FaceDirection();
			
			yield return null;
		}
		
		animComponent.Stop();
		animComponent.Play("Pickup");
		
		// Final approach to within 0.1 units while turning toward yaw 300; once Pickup finishes,
		// Carry starts and the platform script is enabled.
		while(dist > 0.1f)
		{
			dist = Vector3.Distance(transform.position, targetPos);
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0,300,0), Time.deltaTime * 200);
			
			if(!animComponent.IsPlaying("Pickup") && !animComponent.IsPlaying("Carry"))
			{
				animComponent.Play("Carry");
				
				movingPlatformScript.enabled = true;
			}
			
			yield return null;
		}
		
		colliderComponent.enabled = true;
		
		// Carries toward the fixed point (0,8,-8) with slow 1.5 second smoothing while the
		// collider is enabled.
		targetPos = new Vector3(0,8,-8);
		
		dist = 100;
		while(dist > 1)
		{
			dist = Vector3.Distance(transform.position, targetPos);
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, 1.5f);
			
			yield return null;
		}
		
		colliderComponent.enabled = false;
		
		dist = 100;
		// The integer Random.Range excludes its upper bound, so any topPos index can be chosen but
		// none past the end.
		targetPos = topPos[Random.Range(0,topPos.Length)].transform.position;
		targetPos.y += 0.95f;
		
		while(dist > 0.2f)
		{
			dist = Vector3.Distance(transform.position, targetPos);
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, 0.25f);
			
			FaceDirection();
			
			// Pitch and roll are zeroed after FaceDirection, overriding its -35 roll so the bird
			// stays level while setting the platform down.
			Vector3 angles = transform.localEulerAngles;
			angles.x = 0;
			transform.localEulerAngles = angles;
			angles = transform.localEulerAngles;
			angles.z = 0;
			transform.localEulerAngles = angles;
			
			if(movingPlatformScript.playerScript)
				movingPlatformScript.playerScript.isAttacking = true;
			
			yield return null;
		}
		
		animComponent.Stop();
		animComponent.Play("Drop");
		
		// Dismount runs only if a player is still carried; hovering then restarts with a new
		// HoverFlight coroutine.
		if(movingPlatformScript.playerScript)
			StartCoroutine(movingPlatformScript.Dismount());
		
		movingPlatformScript.enabled = false;
		
		isHovering = true;
		StartCoroutine(HoverFlight());
	}
}
