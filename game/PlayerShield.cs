/// <summary>
/// Runs the player's shield as a state machine each time ShieldUpdate is called, moving through
/// recharge, rising, held, lowering and burst. It shares Player.shield with other code, writing 2
/// while the dome rises, 1 once it is held and 0 when it drops, and it bursts when a held shield
/// reads 0 or less. ShieldBurst stops the machine through isBlockBurst until BlockRestore or
/// LoadBlock clears that flag. Between uses, the on-screen bar shows the recharge.
/// </summary>
[System.Serializable]
public class PlayerShield : UnityEngine.MonoBehaviour
{
	public Player playerScript;

	public GUIBar shieldBar;

	public UnityEngine.MeshRenderer shieldMeshRenderer;

	public UnityEngine.Material[] shieldMaterials;

	public Effects fxShieldHit;

	public UnityEngine.GameObject fxShieldRestore;

	private float shieldScale;

	public bool isBlockBurst;

	private bool isBlockReady;

	private bool isBlockStartUp;

	private bool isBlockStartDown;

	private float blockOffTime;

	private float blockStartTime;

	public PlayerShield()
	{
	}

	public virtual void ShieldUpdate()
	{
		if (!this.isBlockBurst && this.playerScript.hasCtrl)
		{
			// Raising needs the block input, no goal, no movement and a finished recharge
			// (isBlockReady).
			if (this.playerScript.isBlocking && !this.playerScript.isOnGoal && !this.playerScript.isMoving && this.isBlockReady)
			{
				this.shieldBar.gameObject.SetActive(false);
				this.shieldMeshRenderer.enabled = true;
				this.playerScript.playerAttack.AttackOff();
				if ((bool) this.playerScript.playerCameraScript)
				{
					this.playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Shield] = true;
				}
				if (this.isBlockStartUp)
				{
					// The timer starts only on the first rising frame, before shield has been set
					// to 2.
					if (this.playerScript.shield != 2)
					{
						this.blockStartTime = UnityEngine.Time.time;
					}
					this.playerScript.shield = 2;
					// Rising ends when the dome sits at 0.12 and the Shield stat, counted in
					// tenths of a second, has passed; a stat of 5 needs 0.5 s.
					if (this.shieldMeshRenderer.transform.localPosition.y != 0.12f || !(UnityEngine.Time.time >= this.blockStartTime + this.playerScript.charStats[(int)statsIndex.Shield] / 10.0F))
					{
						if (this.shieldMeshRenderer.transform.localPosition.y < 0 || !(this.shieldMeshRenderer.transform.localPosition.y <= 0.12f))
						{
							this.shieldMeshRenderer.transform.localPosition = UnityEngine.Vector3.zero;
						}
						// At 1.5 units per second the climb from 0 to 0.12 takes 0.08 s, and the
						// scale, height times 15, reaches 1.8.
						this.shieldMeshRenderer.transform.localPosition = UnityEngine.Vector3.MoveTowards(this.shieldMeshRenderer.transform.localPosition, new UnityEngine.Vector3(0, 0.12f, 0), UnityEngine.Time.deltaTime * 1.5f);
						this.shieldScale = this.shieldMeshRenderer.transform.localPosition.y * 15;
						this.shieldMeshRenderer.transform.localScale = new UnityEngine.Vector3(this.shieldScale, this.shieldScale, this.shieldScale);
						this.shieldBar.UpdateBar(0.0F);
						this.playerScript.PlayAudio((int)audioGoatIndex.ShieldUp, 0.25F);
						this.shieldMeshRenderer.material = this.shieldMaterials[1];
					}
					else
					{
						this.isBlockStartUp = false;
						this.playerScript.shield = 1;
						this.shieldMeshRenderer.material = this.shieldMaterials[0];
					}
				}
				else
				{
					if (this.shieldMeshRenderer.transform.localPosition.y != 0.1f)
					{
						// While the shield is held, the dome settles from 0.12 to 0.1 over 0.2 s,
						// with the scale now height times 14.
						this.shieldMeshRenderer.transform.localPosition = UnityEngine.Vector3.MoveTowards(this.shieldMeshRenderer.transform.localPosition, new UnityEngine.Vector3(0, 0.1f, 0), UnityEngine.Time.deltaTime * 0.1f);
						this.shieldScale = this.shieldMeshRenderer.transform.localPosition.y * 14;
						this.shieldMeshRenderer.transform.localScale = new UnityEngine.Vector3(this.shieldScale, this.shieldScale, this.shieldScale);
					}
					// Other code can lower shield, and once it reaches zero while the shield is
					// held, the shield breaks.
					if (this.playerScript.shield <= 0)
					{
						this.ShieldBurst();
					}
				}
				this.isBlockStartDown = true;
			}
			else
			{
				this.shieldBar.gameObject.SetActive(true);
				if (this.isBlockStartDown)
				{
					this.playerScript.shield = 0;
					if (this.shieldMeshRenderer.transform.localPosition.y != 0)
					{
						if (this.shieldMeshRenderer.transform.localPosition.y < 0 || !(this.shieldMeshRenderer.transform.localPosition.y <= 0.12f))
						{
							this.shieldMeshRenderer.transform.localPosition = new UnityEngine.Vector3(0, 0.1f, 0);
						}
						// Dropping at 0.7 units per second, a dome at 0.1 reaches zero in about
						// 0.14 s, and only then does the recharge clock start.
						this.shieldMeshRenderer.transform.localPosition = UnityEngine.Vector3.MoveTowards(this.shieldMeshRenderer.transform.localPosition, UnityEngine.Vector3.zero, UnityEngine.Time.deltaTime * 0.7f);
						this.shieldScale = this.shieldMeshRenderer.transform.localPosition.y * 14;
						this.shieldMeshRenderer.transform.localScale = new UnityEngine.Vector3(this.shieldScale, this.shieldScale, this.shieldScale);
					}
					else
					{
						this.shieldMeshRenderer.enabled = false;
						this.isBlockStartDown = false;
						this.blockOffTime = UnityEngine.Time.time;
					}
					// Clearing readiness on every lowering frame keeps the block input from
					// raising the shield again before the recharge ends.
					this.isBlockReady = false;
				}
				else if (!(UnityEngine.Time.time >= this.blockOffTime + 0.4f))
				{
					// The bar fills over 0.4 s, so 0.2 s after the drop it shows 0.5.
					this.shieldBar.UpdateBar((UnityEngine.Time.time - this.blockOffTime) / 0.4f);
				}
				else
				{
					UnityEngine.Vector3 localPosition = this.shieldMeshRenderer.transform.localPosition;
					localPosition.y = 0;
					this.shieldMeshRenderer.transform.localPosition = localPosition;
					this.isBlockStartUp = true;
					this.isBlockReady = true;
				}
			}
		}
		// Runs after the state machine, so it overrides the bar being shown above.
		if (this.playerScript.isOnGoal || this.isBlockBurst)
		{
			this.shieldBar.gameObject.SetActive(false);
		}
		// Death with the shield up forces a burst, whatever branch ran above.
		if (!this.playerScript.isAlive && this.playerScript.shield > 0)
		{
			this.playerScript.shield = 0;
			this.ShieldBurst();
		}
	}

	public virtual void ShieldBurst()
	{
		if ((bool) this.playerScript.playerCameraScript)
		{
			this.playerScript.playerCameraScript.imgBlock.Off();
			this.playerScript.playerCameraScript.imgTutorials[(int)imgTutorialIndex.Shield].gameObject.SetActive(false);
			RazerX.ActiveControlColor(this.playerScript.playerCameraScript.screenNum, 3, false);
			this.playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Shield].Rewind();
			this.playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Shield].Stop();
		}
		this.fxShieldHit.gameObject.SetActive(true);
		this.StartCoroutine_Auto(this.fxShieldHit.on());
		this.shieldMeshRenderer.enabled = false;
		UnityEngine.Vector3 localPosition = this.shieldMeshRenderer.transform.localPosition;
		localPosition.y = 0;
		this.shieldMeshRenderer.transform.localPosition = localPosition;
		this.shieldMeshRenderer.transform.localScale = new UnityEngine.Vector3(0.0F, 0.0F, 0.0F);
		this.playerScript.PlayAudio((int)audioGoatIndex.ShieldDown, 1.0F);
		this.shieldBar.gameObject.SetActive(false);
		this.shieldMeshRenderer.enabled = false;
		// Set last; from here on, ShieldUpdate skips its state machine until BlockRestore clears
		// the flag.
		this.isBlockBurst = true;
	}

	public virtual void LoadBlock()
	{
		// Fills the bar and readies the shield at once, without waiting for the recharge.
		this.shieldBar.UpdateBar(1.0F);
		this.BlockRestore();
	}

	public virtual void BlockRestore()
	{
		if (this.playerScript.isAlive && this.isBlockBurst)
		{
			// Toggled off and then on, so the restore effect is activated afresh even if it is
			// still active; this happens only after an actual burst of a living player.
			this.fxShieldRestore.SetActive(false);
			this.fxShieldRestore.SetActive(true);
		}
		this.isBlockBurst = false;
		this.isBlockStartUp = true;
		this.isBlockReady = true;
		if ((bool) this.playerScript.playerCameraScript)
		{
			this.playerScript.playerCameraScript.imgBlock.On();
			this.playerScript.playerCameraScript.imgTutorials[(int)imgTutorialIndex.Shield].gameObject.SetActive(true);
			RazerX.ActiveControlColor(this.playerScript.playerCameraScript.screenNum, 3, true);
			// The button alert plays only until the player has raised the shield once, which is
			// the flag set in ShieldUpdate.
			if (!this.playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Shield])
			{
				this.playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Shield].Play("ButtonAlert");
			}
			else
			{
				this.playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Shield].Rewind();
				this.playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Shield].Stop();
			}
		}
	}
}
