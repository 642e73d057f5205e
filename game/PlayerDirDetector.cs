/// <summary>
/// Shows the two direction arrows while this trigger touches a platform, other than the current
/// one, that Player.CheckJumpPlatform accepts from the player's position. It hides them when that
/// check fails or when such a platform leaves the trigger.
/// </summary>
[System.Serializable]
public class PlayerDirDetector : UnityEngine.MonoBehaviour
{
	public GUIAtlas[] dirArrows;

	public Player playerScript;

	public PlayerDirDetector()
	{
	}

	public virtual void OnTriggerStay(UnityEngine.Collider other)
	{
		this.Trigger(other.gameObject);
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider other)
	{
		this.Trigger(other.gameObject);
	}

	public virtual void Trigger(UnityEngine.GameObject inObj)
	{
		if (inObj.layer == UnityEngine.LayerMask.NameToLayer("Platform") && this.playerScript.currentPlatform != inObj.transform.position)
		{
			// Enter and stay both re-run the check, so the arrows follow the player's position for
			// as long as the overlap lasts.
			if (this.playerScript.CheckJumpPlatform(this.playerScript.transform.position, inObj.transform.position, true, 1.0F))
			{
				this.dirArrows[0].On();
				this.dirArrows[1].On();
			}
			else
			{
				this.dirArrows[0].Off();
				this.dirArrows[1].Off();
			}
		}
	}

	public virtual void OnTriggerExit(UnityEngine.Collider other)
	{
		if (other.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Platform") && this.playerScript.currentPlatform != other.gameObject.transform.position)
		{
			this.dirArrows[0].Off();
			this.dirArrows[1].Off();
		}
	}
}
