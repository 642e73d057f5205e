using UnityEngine;

/// <summary>
/// Pauses the owning crane while a Player-tagged collider is inside the trigger.
/// </summary>
public class CraneHook:MonoBehaviour
{
	public Crane craneScript;
	public void OnTriggerEnter (Collider inCollider)
	{
		//Stop the crane if the player is in the area
		if (inCollider.gameObject.tag == "Player") {
			craneScript.isPaused = true;
		}
	}
	public void OnTriggerStay (Collider inCollider)
	{
		if (inCollider.gameObject.tag == "Player") {
			// Repeats the pause every physics step so a resume from SyncMove cannot outlast a
			// player still standing here.
			craneScript.isPaused = true;
		}
	}
	public void OnTriggerExit (Collider inCollider)
	{
		//Start the crane off again if the player has left the area
		if (inCollider.gameObject.tag == "Player") {
			// Any Player leaving resumes, even if another player remains until its next stay
			// event.
			craneScript.isPaused = false;
		}
	}
}
