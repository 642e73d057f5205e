/// <summary>
/// Points a trigger collider along a 2D input direction and, when it reaches a platform other than
/// the player's current one, passes that platform to Player.JumpPlatform. Load must run first,
/// since Move uses the camera, the detached arrow group and the full collider center and size that
/// Load records. Trigger sets target, and Move measures the distance to it and clears it whenever
/// the player is moving or the input drops.
/// </summary>
[System.Serializable]
public class PlayerDir : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject target;

	public UnityEngine.BoxCollider selfCollider;

	public GUIAtlas[] dirArrows;

	public UnityEngine.GameObject dirArrowsParent;

	public Player playerScript;

	private float dist;

	private UnityEngine.Vector3 maxCenter;

	private UnityEngine.Vector3 maxSize;

	private float maxArrowY;

	private UnityEngine.Transform cameraLookAt;

	private float strength;

	private float targetStrength;

	private float angle;

	public UnityEngine.Vector2 dir;

	public PlayerDir()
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

	/// <summary>
	/// Enter and stay both land here, so a platform that is already inside the collider when it
	/// grows still becomes the target.
	/// </summary>
	public virtual void Trigger(UnityEngine.GameObject inObj)
	{
		if (inObj.layer == UnityEngine.LayerMask.NameToLayer("Platform") && this.playerScript.currentPlatform != inObj.transform.position)
		{
			this.target = inObj;
			this.playerScript.JumpPlatform(this.target.transform);
		}
	}

	public virtual void Load(UnityEngine.Camera inCamera, bool inArrows)
	{
		if (inArrows)
		{
			this.maxCenter = this.selfCollider.center;
			this.maxSize = this.selfCollider.size;
			this.maxArrowY = this.dirArrows[1].transform.localPosition.y;
			this.dirArrowsParent = this.dirArrows[0].transform.parent.gameObject;
			// Detached so the arrows stop inheriting the player's rotation; Move places and turns
			// them on each call instead.
			this.dirArrowsParent.transform.parent = null;
			if (this.dirArrowsParent.layer == 0)
			{
				ToolsX.SetLayerRecursively(this.dirArrowsParent, inCamera.gameObject.layer);
			}
			this.cameraLookAt = inCamera.transform;
		}
		else
		{
			this.selfCollider.enabled = false;
		}
	}

	public virtual void Move(UnityEngine.Vector2 inDir)
	{
		this.dir = inDir;
		this.strength = UnityEngine.Mathf.Abs(inDir.magnitude);
		// Input of 0.15 or less, or a player who is on the goal, blocking, or without an enabled
		// control script, goes to the else branch, which hides the arrows and drops the target.
		if (!(this.strength <= 0.15f) && !this.playerScript.isOnGoal && !this.playerScript.isBlocking && (bool) this.playerScript.playerCtrlScript && this.playerScript.playerCtrlScript.isCtrlEnabled)
		{
			this.transform.LookAt(this.cameraLookAt);
			this.dirArrowsParent.SetActive(true);
			this.dirArrowsParent.transform.position = this.transform.position;
			this.dirArrowsParent.transform.LookAt(this.cameraLookAt);
			// Atan2(x, y) measures from the +y axis, so input (1, 0) gives 90 degrees and (0, 1)
			// gives 0.
			this.angle = UnityEngine.Mathf.Atan2(inDir.x, inDir.y) * 57.29578f;
			UnityEngine.Vector3 localEulerAngles = this.transform.localEulerAngles;
			localEulerAngles.z = this.angle;
			this.transform.localEulerAngles = localEulerAngles;
			UnityEngine.Vector3 arrowEulerAngles = this.dirArrowsParent.transform.localEulerAngles;
			arrowEulerAngles.z = this.angle;
			this.dirArrowsParent.transform.localEulerAngles = arrowEulerAngles;
			if (this.playerScript.isMoving)
			{
				this.targetStrength = 0;
			}
			// At a deltaTime of 1/60 the factor is about 0.33, so a third of the gap to the raw
			// strength closes each frame; while the player is moving, the value restarts from
			// zero.
			this.targetStrength = UnityEngine.Mathf.Lerp(this.targetStrength, this.strength, UnityEngine.Time.deltaTime * 20);
			this.selfCollider.size = this.targetStrength * this.maxSize;
			this.selfCollider.center = this.targetStrength * this.maxCenter;
			UnityEngine.Vector3 arrowPosition = this.dirArrows[1].transform.localPosition;
			arrowPosition.y = ToolsX.ExpDecayNum(this.strength, 4, this.maxArrowY, -this.maxArrowY) * this.maxArrowY - 0.15f;
			this.dirArrows[1].transform.localPosition = arrowPosition;
			if ((bool) this.target)
			{
				this.dist = UnityEngine.Vector3.Distance(this.playerScript.transform.position + this.playerScript.jumpOffset, this.target.transform.position);
			}
			// At full deflection while standing, the arrows hide when there is no target. They
			// also hide when the target lies past jump range and is either beyond jump plus twice
			// the offset height or not below the player.
			if (!(this.strength < 0.98f) && !this.playerScript.isMoving && (!(bool) this.target || (!(this.dist <= this.playerScript.jump) && (this.dist > this.playerScript.jump + this.playerScript.jumpOffset.y * 2 || this.playerScript.transform.position.y <= this.target.transform.position.y))))
			{
				this.dirArrows[0].Off();
				this.dirArrows[1].Off();
			}
			// Moving turns the collider off and forgets the target, so each jump needs a fresh
			// contact.
			if (!this.playerScript.isMoving)
			{
				this.selfCollider.enabled = true;
				return;
			}
			this.selfCollider.enabled = false;
			this.target = null;
		}
		else
		{
			if ((bool) this.dirArrowsParent)
			{
				this.dirArrowsParent.SetActive(false);
			}
			this.selfCollider.enabled = false;
			this.target = null;
		}
	}
}
