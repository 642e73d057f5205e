/*
 * Runs a fixed pool of shots for whichever player is currently on top. addBullets builds a turret,
 * emitter, bullet and target for each slot and links each bullet to every camera's ammo pointers.
 * SyncAmmo hands the pool to a player and enables as many turrets as that player has ammo.
 * Shooting then fires the slots in order using shotNum, and Reload counts returning shots until
 * all are back, then rewinds shotNum. Online, LoadAmmo and Shoot go through Photon RPCs sent to
 * all clients; offline they call SyncAmmo and Shooting directly.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ShootCtrl : MonoBehaviour
{
	public virtual void Awake()
	{
		photonView = (PhotonView)GetComponent(typeof(PhotonView));
		// A fixed view ID gives this object the same RPC address on every client that runs this
		// code.
		photonView.viewID = 300;
		// The array is later indexed by the targetCtrlsIndex values Rotate, Pan and Point.
		targetCtrls = ToolsX.BonesToArray(transform.GetChild(0).gameObject, 4);
	}

	public virtual void Start()
	{
		// Builds shotTotal slots, 3 by default.
		addBullets(shotTotal);
	}

	public virtual void OnGameOver(bool other)
	{
		// With shotsActive at 0, Shooting's shotNum < shotsActive check always fails, so no
		// further shot fires.
		shotsActive = 0;
	}

	public virtual void addBullets(int other)
	{
		shotLength = other;
		shotBulletObjs = new GameObject[shotLength];
		shotBulletScripts = new ShootBullet[shotLength];
		shotTargetObjs = new GameObject[shotLength];
		emitters = new GameObject[shotLength];
		turrets = new GameObject[shotLength];
		// Pointers must be generated first, because the slot loop reads each camera's
		// pointerRots[j] for every slot.
		for (int i = 0; i < gameManagerScript.playerCameraScripts.Length; i++)
		{
			PlayerCamera playerCamera = gameManagerScript.playerCameraScripts[i];
			playerCamera.GenerateAmmoPointer(shotLength);
		}
		for (int j = 0; j < shotLength; j++)
		{
			if (shotObject == null)
			{
				turrets[j] = new GameObject("turret");
				turrets[j].transform.position = transform.position;
				emitters[j] = new GameObject("emitter");
				// This position is set in world space before parenting; assigning transform.parent
				// keeps world position.
				emitters[j].transform.position = new Vector3(0, -2, 0.1f);
				shotBulletObjs[j] = (GameObject)Object.Instantiate(shotObjectPrefab, startPosition, Quaternion.identity);
				// The bullet is aimed from the controller's position toward the point (0, 4.5, 0).
				shotBulletObjs[j].transform.rotation = Quaternion.LookRotation(new Vector3(0, 4.5f, 0) - transform.position);
				shotBulletObjs[j].name = "ShootBullet" + j;
				shotTargetObjs[j] = (GameObject)Object.Instantiate(shotTargetPrefab, startPosition, Quaternion.identity);
				shotTargetObjs[j].name = "ShootTarget" + j;
				shotTargetObjs[j].SetActive(false);
				shotTargetObjs[j].transform.parent = transform;
				turrets[j].transform.parent = gameObject.transform;
				emitters[j].transform.parent = turrets[j].transform;
				shotBulletObjs[j].transform.parent = emitters[j].transform;
				shotBulletScripts[j] = (ShootBullet)shotBulletObjs[j].GetComponent(typeof(ShootBullet));
				shotBulletScripts[j].shootCtrlScript = this;
				shotBulletScripts[j].emitter = emitters[j];
				shotBulletScripts[j].bulletID = j;
				shotBulletScripts[j].turret = turrets[j];
				shotBulletScripts[j].playerCameraScripts = gameManagerScript.playerCameraScripts;
				shotBulletScripts[j].shotNum = j;
				shotBulletScripts[j].pointerRots = new GameObject[gameManagerScript.playerCameraScripts.Length];
				shotBulletScripts[j].parentPointers = new GameObject[gameManagerScript.playerCameraScripts.Length];
				for (int k = 0; k < gameManagerScript.playerCameraScripts.Length; k++)
				{
					shotBulletScripts[j].pointerRots[k] = gameManagerScript.playerCameraScripts[k].pointerRots[j];
					shotBulletScripts[j].parentPointers[k] = gameManagerScript.playerCameraScripts[k].parentPointer;
				}
				// Turrets start inactive; SyncAmmo switches on as many as the player's ammo allows
				// and overwrites the counts raised below.
				turrets[j].SetActive(false);
				shotsAvailable++;
				shotsActive++;
			}
		}
	}

	public virtual void CleanAmmo()
	{
		targetCtrls[(int)targetCtrlsIndex.Rotate].SetActive(false);
		for (int i = 0; i < gameManagerScript.playerCameraScripts.Length; i++)
		{
			PlayerCamera playerCamera = gameManagerScript.playerCameraScripts[i];
			playerCamera.HideAmmo();
		}
	}

	public virtual void LoadAmmo(int inPlayerNum)
	{
		if (gameManagerScript.globalGameType == gameType.Online)
		{
			// Only the owner of that player sends the RPC, so each load runs once per client.
			if (gameManagerScript.playerScripts[inPlayerNum].photonView.isMine)
			{
				photonView.RPC("SyncAmmo", PhotonTargets.All, inPlayerNum);
			}
		}
		else
		{
			SyncAmmo(inPlayerNum);
		}
	}

	[PunRPC]
	public virtual void SyncAmmo(int inPlayerNum)
	{
		// The index arrives over the network, so out-of-range players are ignored.
		if (inPlayerNum < 0 || inPlayerNum >= gameManagerScript.playerScripts.Length)
		{
			return;
		}
		// Shooting is rejected until the pool is reassigned below.
		weaponsEnabled = false;
		goatOnTop = gameManagerScript.playerScripts[inPlayerNum];
		CancelShots();
		for (int i = 0; i < gameManagerScript.playerCameraScripts.Length; i++)
		{
			PlayerCamera playerCamera = gameManagerScript.playerCameraScripts[i];
			// First every camera shows the pointer, then the top player's own camera hides it.
			playerCamera.parentPointer.SetActive(true);
		}
		if ((bool)goatOnTop && (bool)goatOnTop.playerCameraScript)
		{
			goatOnTop.playerCameraScript.parentPointer.SetActive(false);
		}
		CleanAmmo();
		if ((bool)goatOnTop)
		{
			if (goatOnTop.isHuman && (bool)goatOnTop.playerCameraScript)
			{
				targetCtrls[(int)targetCtrlsIndex.Rotate].SetActive(true);
				// Faces the Rotate control from the top player's camera toward this controller;
				// the next steps zero pitch and roll, leaving only yaw.
				targetCtrls[(int)targetCtrlsIndex.Rotate].transform.rotation = Quaternion.LookRotation(transform.position - goatOnTop.playerCameraScript.playerCameraComponent.transform.position);
				Vector3 eulerAngles = targetCtrls[(int)targetCtrlsIndex.Rotate].transform.eulerAngles;
				eulerAngles.x = 0;
				targetCtrls[(int)targetCtrlsIndex.Rotate].transform.eulerAngles = eulerAngles;
				Vector3 eulerAngles2 = targetCtrls[(int)targetCtrlsIndex.Rotate].transform.eulerAngles;
				eulerAngles2.z = 0;
				targetCtrls[(int)targetCtrlsIndex.Rotate].transform.eulerAngles = eulerAngles2;
				float upperLimit = goatOnTop.playerCameraScript.cameraOrbit.upperLimit;
				Vector3 position = targetCtrls[(int)targetCtrlsIndex.Pan].transform.position;
				// The Pan control's height follows the top camera's orbit upper limit.
				position.y = upperLimit;
				targetCtrls[(int)targetCtrlsIndex.Pan].transform.position = position;
				// The Point control takes the layer of the top player's camera object.
				targetCtrls[(int)targetCtrlsIndex.Point].layer = goatOnTop.playerCameraScript.playerCameraComponent.gameObject.layer;
				if (gameManagerScript.globalGameType == gameType.Online)
				{
					targetCtrls[(int)targetCtrlsIndex.Point].SetActive(!goatOnTop.isOverride);
				}
			}
			ammoNum = 0;
			shotsActive = 0;
			// Enables the first goatOnTop.ammo existing slots. For example, ammo 2 with 3 slots
			// turns on slots 0 and 1, turns off slot 2 and leaves shotsActive at 2.
			for (int j = 0; j < shotLength; j++)
			{
				if ((bool)shotBulletObjs[j])
				{
					if (ammoNum >= goatOnTop.ammo)
					{
						turrets[j].SetActive(false);
					}
					else
					{
						turrets[j].SetActive(true);
						if (goatOnTop.isHuman)
						{
							goatOnTop.playerCameraScript.AmmoChange(j, goatOnTop.charWeapon);
						}
						shotsActive++;
					}
					ammoNum++;
				}
			}
			// Starting full means Reload's threshold is reached only after every fired shot
			// returns.
			shotsAvailable = shotsActive;
			weaponsEnabled = true;
		}
	}

	public virtual void Shoot(Vector3 other)
	{
		if (gameManagerScript.globalGameType == gameType.Online)
		{
			photonView.RPC("SyncShooting", PhotonTargets.All, other);
		}
		else
		{
			Shooting(other);
		}
	}

	[PunRPC]
	public virtual IEnumerator SyncShooting(Vector3 other, PhotonMessageInfo info)
	{
		// The wait is 0.05 s minus transit time, so that clients fire at about the same moment.
		// Once the lag exceeds 0.05 s, no delay is left.
		float lag = (float)(PhotonNetwork.time - info.timestamp);
		yield return new WaitForSeconds(0.05f - lag);
		Shooting(other);
	}

	public virtual void Shooting(Vector3 other)
	{
		// A zero vector counts as no target. shotNum must stay below shotsActive, so slots fire in
		// order and stop once exhausted until Reload rewinds them.
		if (weaponsEnabled && goatOnTop != null && other != new Vector3(0, 0, 0) && shotNum < shotsActive && !shotBulletScripts[shotNum].isLaunched && turrets[shotNum].activeSelf)
		{
			lastShootBulletLaunched = shotBulletScripts[shotNum].gameObject;
			StartCoroutine(shotBulletScripts[shotNum].shotLaunch(other, goatOnTop));
			shotsAvailable--;
			goatOnTop.playerMeshScript.charAnimation.Play("Shoot");
			if (goatOnTop.isHuman)
			{
				StartCoroutine(goatOnTop.playerCameraScript.AmmoUpdate(shotNum, shotBulletScripts[shotNum]));
			}
			// The integer Range excludes its maximum, so this draws 0–4, a 1-in-5 chance.
			if (UnityEngine.Random.Range(0, 5) == 1)
			{
				AudioPlayer.PlaySound((int)soundIndex.BombsAway);
			}
			shotNum++;
		}
	}

	public virtual void CancelShots()
	{
		for (int i = 0; i < shotTotal; i++)
		{
			// In-flight shots explode, and every other slot is reset.
			if (shotBulletScripts[i].isLaunched && !shotBulletScripts[i].isExploded)
			{
				StartCoroutine(shotBulletScripts[i].Explode());
			}
			else
			{
				shotBulletScripts[i].ShotReset();
			}
		}
	}

	public virtual void Reload(int inShotNum)
	{
		shotsAvailable++;
		// For example, with shotsActive 3, three shots drop shotsAvailable to 0; the third Reload
		// brings it back to 3 and rewinds shotNum.
		if (shotsAvailable >= shotsActive)
		{
			shotNum = 0;
			if ((bool)goatOnTop && (bool)goatOnTop.playerCameraScript)
			{
				for (int i = 0; i < shotsActive; i++)
				{
					goatOnTop.playerCameraScript.AmmoReload(i);
				}
			}
		}
	}

	public virtual void Main()
	{
	}

	public GameManager gameManagerScript;

	private PlayerCamera playerCameraScript;

	private PhotonView photonView;

	/// <summary>
	/// The player who owns the pool; while it is null, Shooting does nothing.
	/// </summary>
	public Player goatOnTop;

	private Animation goatMeshAnimation;

	private GUIAtlas guiAmmo;

	private Material[] guiAmmoMaterials;

	private int ammoNum;

	/// <summary>
	/// The index of the next slot to fire.
	/// </summary>
	public int shotNum;

	public GameObject[] targetCtrls;

	public int charWeapon;

	private int clan;

	/// <summary>
	/// Decremented on each launch and incremented on each Reload.
	/// </summary>
	public int shotsAvailable;

	public int shotsActive;

	private Vector3 startPosition = new Vector3(0, 8, 0);

	public GameObject shotObjectPrefab;

	public GameObject shotTargetPrefab;

	private GameObject shotObject;

	private GameObject[] shotBulletObjs;

	public GameObject[] shotTargetObjs;

	private int shotLength;

	public ShootBullet[] shotBulletScripts;

	private ShootBullet shotObjectComponent;

	private GameObject[] emitters;

	private GameObject[] turrets;

	private GameObject[] guiPointers;

	public GameObject lastShootBulletLaunched;

	/// <summary>
	/// False while SyncAmmo reassigns the pool.
	/// </summary>
	private bool weaponsEnabled = true;

	public int shotTotal = 3;
}
