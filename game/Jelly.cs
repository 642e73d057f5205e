/*
 * Bounces a player who stands on this object to whichever listed platform is farthest, measured on
 * the horizontal plane, from the player's last platform. Each time it fires, it restarts the
 * animation, calls the player's StartLaunch with that position and records a unique achievement
 * counter keyed by this object's name.
 */
using System;
using UnityEngine;

[Serializable]
public class Jelly : UnityEngine.MonoBehaviour
{
	private UnityEngine.Animation animComponent;

	public UnityEngine.Transform[] platforms;

	private UnityEngine.Transform platform;

	public virtual void Start()
	{
		animComponent = (UnityEngine.Animation)GetComponent(typeof(UnityEngine.Animation));
	}

	public virtual void OnTriggerStay(UnityEngine.Collider other)
	{
		// Unity's Vector3 equality allows only tiny differences, so the bounce fires only while
		// the player's position matches this object's position.
		if (other.tag == "Player" && other.transform.position == base.transform.position)
		{
			animComponent.Rewind();
			animComponent.Play("Take 001");
			Player player = (Player)other.gameObject.GetComponent(typeof(Player));
			player.StartLaunch(FindOppositePlatform(player.lastPlatform));
			CharAchievements.AddUniqueCounter(11, 7, base.gameObject.name, player);
		}
	}

	public virtual UnityEngine.Vector3 FindOppositePlatform(UnityEngine.Vector3 inPos)
	{
		float maxDistance = 0f;
		UnityEngine.Vector3 position = platforms[0].transform.position;
		foreach (UnityEngine.Transform platformTransform in platforms)
		{
			float distance = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(platformTransform.transform.position.x, platformTransform.transform.position.z), new UnityEngine.Vector2(inPos.x, inPos.z));
			// maxDistance starts at 0 and ties are not replaced, so an equal distance keeps the
			// earlier platform. If every platform is at distance 0, platforms[0] is returned.
			if (!(distance <= maxDistance))
			{
				maxDistance = distance;
				position = platformTransform.transform.position;
			}
		}
		return position;
	}

	public virtual void Main()
	{
	}
}
