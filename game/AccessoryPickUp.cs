/*
 * Shows this collectible on its platform only when the progress check for achieveType returns
 * false and the game is Local; otherwise it deactivates itself on wake. A human, non-overridden
 * player whose trigger enters it swaps the mesh for the pickup effect and records the progress.
 */
using UnityEngine;

public class AccessoryPickUp : MonoBehaviour {
	public GameObject meshObj;
	public Transform platform;
	
	public ParticleSystem pickUpFX;
	
	public progressIndex achieveType;
	
	public void Awake()
	{	
		if(!CharAchievements.CheckProgress((int)achieveType) && GameData.gameType == gameType.Local)
		{
			transform.parent = platform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			
			pickUpFX.gameObject.SetActive(false);
			meshObj.SetActive(true);
		}
		else
			gameObject.SetActive(false);
	}
	
	
	public void OnTriggerEnter (Collider inCollider)
	{
		if(inCollider.gameObject.tag == "PlayerTrigger")
		{
			// The Player is looked up on the trigger's parent, so the PlayerTrigger collider must
			// be a direct child of the Player object.
			Player player = (Player)inCollider.transform.parent.gameObject.GetComponent(typeof(Player));
			if(player)
			{
				if(player.isHuman && !player.isOverride)
				{
					pickUpFX.gameObject.SetActive(true);
					meshObj.SetActive(false);
					
					CharAchievements.SetProgress((int)achieveType, player);
				}
			}
		}
	}
}
