/*
 * Makes a breakable barrier on its platform: On shows the mesh and tags the parent "Barrier". A
 * player trigger entering while the player attacks plays a burst, adds achievement progress and
 * runs Off, which retags the parent "Goal" if it is the GameManager's goalPlatform, otherwise
 * "Platform", and hides this object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class Barrier : MonoBehaviour {

	private GameManager gameManager;
	
	public ParticleSystem burstFX;
	
	public GameObject meshObj;
	public Transform platform;
	
	public progressIndex achieveType;
	public int achieveTotal = 1;
	
	public void Awake()
	{
		Load();
	}
	
	public void Load()
	{
		// The null check makes the lookup and reparenting run once, so On and Off can call Load
		// before Awake has run on an inactive object.
		if(!gameManager)
		{
			gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		
			transform.parent = platform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}

	public void OnTriggerEnter (Collider inCollider)
	{
		if(inCollider.gameObject.tag == "PlayerTrigger")
		{
			Player player = (Player)inCollider.transform.parent.gameObject.GetComponent(typeof(Player));
			if(player)
			{
				if(player.playerAttack.isActive || player.isAttacking)
				{	
					burstFX.gameObject.SetActive(true);
					StartCoroutine(Off());
					
					CharAchievements.AddProgress((int)achieveType, achieveTotal, player);
				}
			}
		}
	}
	
	public void On()
	{
		Load();
		
		gameObject.SetActive(true);
		burstFX.gameObject.SetActive(false);
		meshObj.SetActive(true);
		
		transform.parent.gameObject.tag = "Barrier";
	}
	
	public IEnumerator Off()
	{
		Load();
		
		meshObj.SetActive(false);
		if(gameManager.goalPlatform == transform.parent)
			transform.parent.gameObject.tag = "Goal";
		else
			transform.parent.gameObject.tag = "Platform";
		
		yield return new WaitForSeconds(5);
		gameObject.SetActive(false);
	}
}
