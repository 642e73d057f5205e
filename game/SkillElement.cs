/*
 * Runs one placed skill from the moment it is enabled until it is put away. On enable, Activate
 * waits until playerSkillScript is set, loads the model once through Load, resets the child sphere
 * collider and then runs a timeline chosen by the string in skills[8]. While the collider is
 * enabled, OnTriggerStay applies the effect named by skills[2] once to each other player's trigger
 * object, and hitPlayers records who has been hit. Expand grows the collider either along the
 * model's "Explode" clip or over a duration parsed from skills[7]. Remove disables the object,
 * parents it under usedSkillsParent and clears the hit state; Reload then moves it back under the
 * PlayerSkill transform.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class SkillElement : MonoBehaviour
{
	public PlayerSkill playerSkillScript;
	/// <summary>
	/// Trigger objects already affected during this activation, so a player who stays inside the
	/// collider is affected only once; Remove resets it to an empty array.
	/// </summary>
	private GameObject[] hitPlayers;
	private SphereCollider colliderComponent;										// FOR EXPAND
	/// <summary>
	/// Radius captured in Awake; Activate restores it on every run because Expand sets the radius
	/// to zero partway through the "Remove" clip.
	/// </summary>
	private float colliderRadius;													// FOR EXPAND
	public Animation animComponent;
	/// <summary>
	/// The most recent platform the Wall variant moved to the "Hidden" layer; Remove puts it back
	/// on the "Platform" layer.
	/// </summary>
	private GameObject platform;                                                    // FOR HIDING MAP
	/// <summary>
	/// Guards Load so the model is instantiated only once per object rather than on every
	/// activation.
	/// </summary>
	private bool isLoaded = false;					// Misc
	/// <summary>
	/// middlePos and diameter come from the model's ctrl_Bottom and ctrl_Top markers; without those
	/// markers both stay zero, so the clip-driven growth in Expand leaves the collider at scale 0.
	/// </summary>
	private	Vector3 middlePos;						// Misc
	private float diameter;							// Misc
	/// <summary>
	/// Set true at the end of Expand and reset by Activate; the Attack branch reads it so the
	/// explosion starts only if the collider has not already expanded.
	/// </summary>
	private bool isExpanded = false;				// Misc

	// Use this for initialization
	public virtual void Awake () 
	{
		// Takes the first SphereCollider found on this object or its children; Expand scales and
		// moves that collider's transform.
		colliderComponent = (SphereCollider)GetComponentInChildren (typeof(SphereCollider));
		colliderRadius = colliderComponent.radius;
	}

	public virtual void OnEnable ()
	{
		// Enabling the object again after Remove disabled it starts a fresh timeline.
		StartCoroutine (Activate ());
	}
	
	// Load the skill
	public virtual void Load () 
	{
		if(!isLoaded)
		{
			// The prefab path ends with the string in skills[0]; if no prefab loads, isLoaded
			// stays false and the next activation tries again.
			GameObject skillModel = (GameObject)Resources.Load("Prefabs/Skills/Models/" + playerSkillScript.skills[0], typeof(GameObject));
			if(skillModel)
			{
				GameObject modelClone = (GameObject)Instantiate(skillModel, transform.position, transform.rotation);
				modelClone.transform.parent = transform;
				
				Transform objBottom = modelClone.transform.Find("ctrl_Bottom");
				Transform objTop = modelClone.transform.Find("ctrl_Top");
				if(objBottom && objTop)
				{
					// Takes the midpoint in local space but the distance in world space; for
					// example, bottom at local y 0 and top at y 2 under unit scale give
					// middlePos.y 1 and diameter 2.
					middlePos = (objBottom.localPosition + objTop.localPosition) / 2;
					diameter = Vector3.Distance(objBottom.position, objTop.position);
				}
				
				// Can be null, and every branch below checks it before playing a clip.
				animComponent = modelClone.GetComponentInChildren(typeof (Animation)) as Animation;
				isLoaded = true;
			}
		}
	}
	
	// Activate the skill
	public virtual IEnumerator Activate ()
	{
		// OnEnable can fire before playerSkillScript is assigned, so the coroutine polls once per
		// frame until it is set.
		while (!playerSkillScript)
			yield return null;
		
		Load ();
		
		// Assign starting values
		colliderComponent.transform.localScale = Vector3.zero;
		colliderComponent.radius = colliderRadius;
		colliderComponent.transform.localPosition = Vector3.zero;
		// The collider stays off until the chosen branch enables it, so nothing is hit during drop
		// or countdown animations.
		colliderComponent.enabled = false;
		isExpanded = false;
		
		
		/******************************
		PERFORMS SPECIAL OPERATIONS
		******************************/
		switch(playerSkillScript.skills[8])
		{
			// EXPLODE
			case "Blast":
				
				// Expand and explode
				StopCoroutine(Expand ());
				colliderComponent.enabled = true;
				float startTime = Time.time;
				yield return StartCoroutine(Expand ());
				// The expansion time is subtracted from the wait below so the total lifetime
				// matches skills[6]; with "5" and an expansion of 1.2 s, it waits another 3.8 s.
				float duration = Time.time - startTime;
				
				// Wait for interval, then move remove
				yield return new WaitForSeconds(int.Parse(playerSkillScript.skills[6]) - duration);
				Remove ();
				
				break;
				
			// TIME BOMB
			case "TimeBomb":		// Panick effect
				
				StopCoroutine(Expand ());
				if(animComponent)		animComponent.Play ("Drop");
				
				// Deactivate Explode
				Transform explode = transform.Find("Explode");
				// The Explode child stays hidden during the countdown and is shown again at
				// detonation.
				if(explode)		explode.gameObject.SetActive(false);
				
				// Wait for interval, then
				yield return new WaitForSeconds((float)int.Parse(playerSkillScript.skills[6]));
				
				// Explode
				colliderComponent.enabled = true;
				if(explode)		explode.gameObject.SetActive(true);
				
				yield return StartCoroutine(Expand ());
				
				// Remove
				Remove ();
					
				break;
				
			// MINE
			case "Mine":		// No movement effect
				
				if(animComponent)
				{
					// Drop and Stay
					animComponent.Play ("Drop");
					// Waits for the full length of the Drop clip; Stay plays only if the model has
					// that clip.
					yield return new WaitForSeconds(animComponent["Drop"].length);
					if(animComponent["Stay"])		animComponent.Play ("Stay");
				}
					
				
				// Expand
				colliderComponent.transform.localScale = new Vector3(1, 1, 1);
				colliderComponent.enabled = true;
				
				// Wait for interval
				yield return new WaitForSeconds(int.Parse(playerSkillScript.skills[6]));
				
				// Remove
				if(animComponent && animComponent["RemoveMine"])
				{
					animComponent.Play ("RemoveMine");
					yield return new WaitForSeconds(animComponent["RemoveMine"].length);
				}
					
				Remove ();
					
				break;
				
			// WALL
			case "Wall":		// Wall effect
				
				if(animComponent)
				{
					// Drop
					animComponent.Play ("Drop");
					yield return new WaitForSeconds(animComponent["Drop"].length);
				}
				
				
				colliderComponent.enabled = true;
				
				// Wait for interval
				yield return new WaitForSeconds(int.Parse(playerSkillScript.skills[6]));

				if(animComponent)
				{
					animComponent.Play ("Remove");
					yield return new WaitForSeconds(animComponent["Remove"].length);
				}
				
				Remove ();
					
				break;
				
			// SELF
			case "Self":		// Applies to self only
				
				switch(playerSkillScript.skills[2])
				{
					// INVISIBLE
					case "Invisible":
						
						// Shrinks the skill object to nothing, hides the player's mesh and marker,
						// then checks every frame until the player moves, blocks or attacks before
						// showing them again.
						transform.localScale = Vector3.zero;
						playerSkillScript.playerScript.playerMeshScript.ShowMesh(false);
						playerSkillScript.playerScript.goatMarkerLookout.gameObject.SetActive(false);
						playerSkillScript.playerScript.playerMeshScript.charAnimation.Stop ();
						
						Vector3 stillPos = playerSkillScript.playerScript.transform.position;
						while(stillPos == playerSkillScript.playerScript.transform.position && 
							(!playerSkillScript.playerScript.isBlocking && !playerSkillScript.playerScript.isAttack))
							yield return null;
								
						playerSkillScript.playerScript.playerMeshScript.ShowMesh(true);
						playerSkillScript.playerScript.goatMarkerLookout.gameObject.SetActive(true);
						
						break;
						
					// RESTORE
					case "Restore":
						
						playerSkillScript.playerScript.playerShield.ShieldBurst ();
						playerSkillScript.playerScript.playerShield.BlockRestore ();
						
						break;
				}
				
				// Every Self effect ends by removing the skill object right away.
				Remove ();
			
				break;
		}
	}
	
	// Apentring the skill
	public virtual IEnumerator OnTriggerStay (Collider other)
	{
		// See if player has been hit
		if (other.gameObject.tag == "PlayerTrigger" 
			&& (other.transform.parent.gameObject != playerSkillScript.playerScript.gameObject)
			&& ToolsX.GetArrayIndex(hitPlayers, other.gameObject) < 0)
		{
			// OnTriggerStay runs on every physics step while the two overlap, so the check above
			// admits only other players' triggers that are not yet recorded; the third distinct
			// hit adds achievement progress for the caster.
			hitPlayers = ToolsX.AddToObjArray(hitPlayers, other.gameObject);
			if(hitPlayers.Length >= 3) CharAchievements.SetProgress((int)progressIndex.SkillTripleHit, playerSkillScript.playerScript);
			Player hitPlayer = (Player)other.gameObject.GetComponentInParent(typeof(Player));
			
			// Avoid response if on goal
			if (!hitPlayer.isOnGoal)
			{
				// Determine effect if player is affected
				switch(playerSkillScript.skills[2])
				{
					// ATTACK OPPENENT / STUN
					case "Attack":
					
						// Not for TimeBomb only since the blast wave effect is there.. ATTACK is for TimeBomb
						if(float.Parse(playerSkillScript.skills[7], CultureInfo.InvariantCulture) == 0 && !isExpanded)
						{
							// When skills[7] parses to 0 and the collider has not expanded, the
							// explosion starts here, waits for the Explode clip and removes the
							// skill before the kill below.
							StopCoroutine(Expand ());
							StartCoroutine (Expand ());
							
							if(animComponent)
							{
								animComponent.Play ("Explode");
								yield return new WaitForSeconds(animComponent["Explode"].length);
							}
							
							Remove ();
						}
	
						hitPlayer.isAttacked = true;
						hitPlayer.KillOpponent (hitPlayer.playerNum);
				
						break;
						
					// DROP, OR DESTROY
					case "Drop":
						hitPlayer.KillOpponent (hitPlayer.playerNum);
						
						break;
						
					// STUCK
					case "Stuck":						// Affect for another specified seconds - FOR MINE
						// Each of these effects waits until the hit player stops moving, so the
						// effect applies at rest on a platform.
						while(hitPlayer.isMoving)
							yield return null;
						
						// Stop activation
						StopCoroutine(Activate ());
						
						// Passes skills[5] as whole seconds plus the string skills[12]; the wait
						// below uses the same skills[5] value, so the trap is removed when the
						// stuck time ends.
						hitPlayer.Stuck (int.Parse (playerSkillScript.skills[5]), playerSkillScript.skills[12]);
						
						if(animComponent)
						{
							animComponent.Play("Trigger");
							yield return new WaitForSeconds(int.Parse(playerSkillScript.skills[5]));
							animComponent.Play ("RemoveTrigger");
							yield return new WaitForSeconds(animComponent["RemoveTrigger"].length);
							Remove ();
						}
						
						break;
						
					// SLOW DOWN
					case "Slow":						// Affect for another specified seconds - FOR MINE
						while(hitPlayer.isMoving)
							yield return null;
							
						hitPlayer.SlowDown (int.Parse(playerSkillScript.skills[5]), int.Parse(playerSkillScript.skills[4]));
						
						break;
						
					// SWITCH
					case "Switch":						// Switch positions
						while(hitPlayer.isMoving)
							yield return null;
						
						// The hit player is placed on the caster's current platform, and the
						// caster moves to this skill's position minus the offset.
						Vector3 usedPlayerPos = playerSkillScript.playerScript.currentPlatform;
						hitPlayer.targetPlatform = usedPlayerPos;
						hitPlayer.transform.position = usedPlayerPos;
						
						// Execptional case for start gate
						playerSkillScript.playerScript.targetPlatform = transform.position - playerSkillScript.offset;
						playerSkillScript.playerScript.transform.position = transform.position - playerSkillScript.offset;
	
						Remove ();
						
						break;
						
					// SWITCH (TO START) - FOR TROJAN
					case "Switch Start":				// Send the player to start (antitrap for Trojan mostly)
						while(hitPlayer.isMoving)
							yield return null;
							
						// Random.Range with int arguments excludes the upper bound, so the index
						// is always a valid start platform.
						Vector3 startPlatform = playerSkillScript.playerScript.gameManagerScript.startPlatforms[Random.Range(0, playerSkillScript.playerScript.gameManagerScript.startPlatforms.Length)].position;
						hitPlayer.targetPlatform = startPlatform;
						hitPlayer.transform.position = startPlatform;
						
						break;
						
					// LAUNCH - FOR MINE
					case "Launch":
						while(hitPlayer.isMoving)
							yield return null;
						
						// Sends the hit player back toward its last platform.
						hitPlayer.StartLaunch(hitPlayer.lastPlatform);
						
						if(animComponent)
						{
							animComponent.Play("Trigger");
							yield return new WaitForSeconds(animComponent["Trigger"].length);
							animComponent.Play ("RemoveMine");
							yield return new WaitForSeconds(animComponent["RemoveMine"].length);
							Remove ();
						}
							
						break;
				}
			}
		}
				
				
		// WALL EFFECT
		switch (playerSkillScript.skills[8])
		{
			case "Wall":
				// Any Platform-layer collider overlapping the wall moves to the "Hidden" layer.
				if(other.gameObject.layer == LayerMask.NameToLayer ("Platform"))
				{
					platform = other.gameObject;
					platform.layer = LayerMask.NameToLayer ("Hidden");
				}
				
				break;
		}
	}
	
	// Expand effect
	public virtual IEnumerator Expand ()
	{
		float timeout;
		
		// Expand the size
		float startTime = Time.time;
		if(animComponent)
		{
			if (animComponent["Explode"])
			{
				animComponent.Play("Explode");
				float animLength = animComponent["Explode"].length;
				
				// Timeout for the skill expiry
				timeout = Time.time + animLength;
				
				float radius;
				while (animComponent.isPlaying)
				{
					// Scale and height follow the clip's progress; for example, with diameter 2
					// halfway through, SmoothStep gives a scale of 1. The loop runs while any clip
					// on the component is playing.
					radius = Mathf.SmoothStep(0, diameter, (Time.time - startTime) / animLength);
					colliderComponent.transform.localScale = new Vector3(radius, radius, radius);
					Vector3 colliderPos = colliderComponent.transform.localPosition;
					colliderPos.y = Mathf.SmoothStep(0, middlePos.y, (Time.time - startTime) / animLength);
					colliderComponent.transform.localPosition = colliderPos;
					yield return null;
				}
			}
			
			if (animComponent["Remove"])
			{
				animComponent.Play("Remove");
				yield return new WaitForSeconds(animComponent["Remove"].length / 2);
				// Zeroing the radius halfway through the Remove clip stops hits during the second
				// half; Activate restores it for the next use of this pooled object.
				colliderComponent.radius = 0;
				yield return new WaitForSeconds(animComponent["Remove"].length / 2);
			}
		}
		else
		{
			// Without animation, the collider grows from 0 to skills[9] over skills[7] seconds
			// while its height is half the scale times skills[15]; targetScale 4 with skills[15]
			// "1" ends at y 2. A zero duration skips the loop and leaves the scale at 0.
			colliderComponent.transform.localScale = Vector3.zero;
			float duration = float.Parse(playerSkillScript.skills[7], CultureInfo.InvariantCulture);
			timeout = Time.time + duration;
			Vector3 startPos = colliderComponent.transform.localPosition;
			startPos.y = 0;
			colliderComponent.transform.localPosition = startPos;
			float targetScale = float.Parse(playerSkillScript.skills[9], CultureInfo.InvariantCulture);
			while (Time.time < timeout)
			{
				float scale = Mathf.SmoothStep(0, targetScale, (Time.time - startTime) / duration);
				colliderComponent.transform.localScale = new Vector3(scale, scale, scale);
				Vector3 colliderPos = colliderComponent.transform.localPosition;
				colliderPos.y = (scale / 2) * int.Parse(playerSkillScript.skills[15]);
				colliderComponent.transform.localPosition = colliderPos;
				yield return null;
			}
		}

		// Reached only after the growth and any Remove clip have finished.
		isExpanded = true;
	}
	
	// Remove particles from zone
	public virtual void Remove ()
	{
		StopCoroutine(Activate ());
		StopCoroutine(Expand ());
		
		// Deactivating the GameObject also stops every coroutine running on it, including Activate
		// and any pending trigger coroutines.
		colliderComponent.enabled = false;
		gameObject.SetActive(false);
		transform.parent = playerSkillScript.usedSkillsParent;
		transform.localPosition = Vector3.zero;
		// A new empty array lets the same players be hit again on the next activation.
		hitPlayers = new GameObject[]{};
		
		// Unhide the wall platform
		switch (playerSkillScript.skills[8])
		{
			case "Wall":
				// Restores only the platform stored last in platform.
				if(platform)		platform.layer = LayerMask.NameToLayer("Platform");
				
				break;
		}
	}
	
	// Reload this item back to usable skill pile
	public virtual void Reload ()
	{
		Remove ();
		// Remove leaves the object under usedSkillsParent; this moves it back under the
		// PlayerSkill transform so it can be used again.
		transform.parent = playerSkillScript.transform;
	}
}
