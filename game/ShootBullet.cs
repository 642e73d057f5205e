/*
 * Moves one projectile from launch to blast and back to rest. shotLaunch runs as a coroutine: it
 * loads the chosen weapon's stats from GameData, turns on its trail and a target marker held by
 * ShootCtrl, then each frame moves the shot toward the target while steering the turret and
 * shooter. On arrival or timeout it starts Explode, which grows the capsule collider and then
 * calls ShotReset, and ShotReset asks ShootCtrl to reload this shotNum. The coroutines share
 * isLaunched and uniqueShotID, so a late Explode cannot reset a shot that has been launched again.
 */
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class ShootBullet : MonoBehaviour
{
	public Player goatShooter;

	public string goatName;

	public PlayerCamera[] playerCameraScripts;

	public int points;

	private int addScore;

	private string[] weaponData;

	public int shotNum;

	public int shotHeight;

	public int shotSpeed;

	public float shotCaliber;

	public float shotBlast;

	public int shotDamage;

	public Vector3 shotTarget;

	public bool isLaunched;

	private float shotStartTime;

	private int shotTimeOut;

	public GameObject[] pointerRots;

	public GameObject[] parentPointers;

	private GameObject pointerRot;

	public bool isExploded;

	public bool isHit;

	public int uniqueShotID;

	public int bulletID;

	private float shotStopTime;

	public Effects[] shotTrailComponents;

	private int shotTrailComponentsLength;

	public Effects[] shotExplodeComponents;

	public ShootCtrl shootCtrlScript;

	private float explodeTimeLength;

	private float explodeFrameSpeed;

	private Quaternion lookRotation;

	public int speed;

	private float forwardSpeed;

	private Vector3 startPosition;

	public GameObject emitter;

	public GameObject turret;

	private GameObject collideObjPrev;

	private GameObject collideObj;

	public float normalisedDist;

	public int charWeapon;

	public CapsuleCollider capsuleCollideComponent;

	public AudioSource audioComponent;

	public AudioClip[] audioClipTrails;

	public AudioClip[] audioClipExplodes;

	private AudioClip audioClipExplode;

	/// <summary>
	/// Caliber, speed, blast and damage set here are only defaults, because every launch overwrites
	/// them from the weapon data.
	/// </summary>
	public ShootBullet()
	{
		points = 2;
		shotHeight = 2;
		shotSpeed = 20;
		shotCaliber = 0.4f;
		shotBlast = 1.2f;
		shotDamage = 1;
		shotTarget = new Vector3(0f, 0f, 0f);
		shotTimeOut = 5;
		explodeTimeLength = 0.3f;
		explodeFrameSpeed = 0.01f;
		speed = 7;
		startPosition = new Vector3(0f, 8f, 0f);
	}

	public virtual void Start()
	{
		// allShotTrailsOff uses this count to index both the trail array and the explode array, so
		// the explode array needs at least as many entries.
		shotTrailComponentsLength = shotTrailComponents.Length;
	}

	public virtual System.Collections.IEnumerator shotLaunch(Vector3 inTarget, Player inPlayer)
	{
		isLaunched = true;
		isExploded = false;
		isHit = false;
		// Each launch gets its own number, which feeds the object name and lets Explode tell
		// whether the shot was relaunched.
		uniqueShotID++;
		base.gameObject.name = "ShootBullet" + bulletID + "_" + uniqueShotID;
		charWeapon = inPlayer.charWeapon;
		// charWeapon indexes both audio arrays, both effect arrays and GameData.rawWeaponData, so
		// it must be in range for all of them.
		audioComponent.clip = audioClipTrails[charWeapon];
		audioClipExplode = audioClipExplodes[charWeapon];
		weaponData = GameData.rawWeaponData[charWeapon].Split(new char[1] { ',' });
		if (AudioPlayer.isSoundOn)
		{
			audioComponent.Play();
		}
		// Weapon fields are taken by position: 1 is damage, 2 is speed, 3 is caliber and 4 is
		// blast. They are read with the invariant culture, as GameData writes them, and a bad
		// field throws.
		shotCaliber = float.Parse(weaponData[3], CultureInfo.InvariantCulture);
		shotSpeed = (int)float.Parse(weaponData[2], CultureInfo.InvariantCulture);
		shotBlast = float.Parse(weaponData[4], CultureInfo.InvariantCulture);
		shotDamage = (int)float.Parse(weaponData[1], CultureInfo.InvariantCulture);
		shotTarget = inTarget;
		goatShooter = inPlayer;
		goatName = inPlayer.gameObject.name;
		allShotTrailsOff();
		capsuleCollideComponent.radius = shotCaliber;
		capsuleCollideComponent.height = shotHeight;
		shotTrailComponents[charWeapon].gameObject.SetActive(true);
		// Unity cannot start a coroutine on an inactive object, so the trail effect is only
		// started when this object and its grandparent are active.
		if (base.gameObject.activeSelf && transform.parent.parent.gameObject.activeSelf)
		{
			StartCoroutine(shotTrailComponents[charWeapon].on());
		}
		ToolsX.ToggleAllObjects(pointerRots, true);
		shootCtrlScript.shotTargetObjs[shotNum].transform.position = inTarget;
		shootCtrlScript.shotTargetObjs[shotNum].SetActive(true);
		// The marker spans the blast beyond the caliber; for example, caliber 0.4 and blast 1.2
		// give a scale of 1.0.
		float markerScale = shotBlast - shotCaliber + 0.2f;
		shootCtrlScript.shotTargetObjs[shotNum].transform.localScale = new Vector3(markerScale, markerScale, markerScale);
		// If the shot already sits on the target, this distance is zero, but the loop then never
		// runs, so the division below never sees it.
		float launchDistance = Vector3.Distance(transform.position, inTarget);
		shotStartTime = Time.time;
		// The loop ends on arrival, after shotTimeOut seconds, when Explode has already set
		// isExploded, or when ShotReset has cleared isLaunched. In the last two cases the closing
		// check skips the explosion.
		while (transform.position != shotTarget && !(Time.time >= shotStartTime + (float)shotTimeOut) && !isExploded && isLaunched)
		{
			// Only the most recently launched bullet steers, so older shots still in flight do not
			// fight over the turret.
			if (goatShooter != null && shootCtrlScript.lastShootBulletLaunched == base.gameObject)
			{
				lookRotation = Quaternion.LookRotation(shotTarget - turret.transform.position);
				// Zeroing x and z leaves only the turn about the vertical axis.
				lookRotation.x = 0f;
				lookRotation.z = 0f;
				turret.transform.rotation = Quaternion.Slerp(turret.transform.rotation, lookRotation, Time.deltaTime * (float)speed);
				goatShooter.transform.rotation = Quaternion.Slerp(goatShooter.transform.rotation, turret.transform.rotation, Time.deltaTime * (float)speed * 2f);
			}
			// The emitter eases out as its local z nears 5: at z 0 it moves at 20, at z 4 at 4,
			// and from z 5 on it stops.
			forwardSpeed = (5f - emitter.transform.localPosition.z) * 4f;
			if (!(forwardSpeed <= 0f))
			{
				emitter.transform.Translate(Vector3.forward * Time.deltaTime * forwardSpeed, turret.transform);
				emitter.transform.Translate(Vector3.up * Time.deltaTime * forwardSpeed, turret.transform);
			}
			// This falls from 1 at launch to 0 on arrival, and it shrinks the marker's inner child
			// to match.
			normalisedDist = Vector3.Distance(transform.position, inTarget) / launchDistance;
			shootCtrlScript.shotTargetObjs[shotNum].transform.GetChild(0).localScale = new Vector3(normalisedDist, normalisedDist, normalisedDist);
			for (int i = 0; i < pointerRots.Length; i++)
			{
				// Each pointer shows the turret's yaw relative to one camera's parent, so
				// playerCameraScripts needs at least as many entries as pointerRots.
				float y = turret.transform.localEulerAngles.y - playerCameraScripts[i].playerCameraComponent.transform.parent.transform.localEulerAngles.y;
				Vector3 localEulerAngles = pointerRots[i].transform.localEulerAngles;
				localEulerAngles.y = y;
				pointerRots[i].transform.localEulerAngles = localEulerAngles;
			}
			transform.position = Vector3.MoveTowards(transform.position, shotTarget, Time.deltaTime * (float)shotSpeed);
			transform.LookAt(new Vector3(0f, transform.position.y, 0f));
			yield return null;
		}
		shootCtrlScript.shotTargetObjs[shotNum].SetActive(false);
		if (!isExploded && isLaunched)
		{
			StartCoroutine(Explode());
		}
	}

	public virtual System.Collections.IEnumerator Explode()
	{
		// The launch number is saved so the check after the wait can tell whether a newer launch
		// has begun.
		int launchID = uniqueShotID;
		shotTarget = transform.position;
		isExploded = true;
		audioComponent.Stop();
		if (AudioPlayer.isSoundOn)
		{
			audioComponent.PlayOneShot(audioClipExplode, 0.4f);
		}
		capsuleCollideComponent.enabled = true;
		shotExplodeComponents[charWeapon].gameObject.SetActive(true);
		StartCoroutine(shotExplodeComponents[charWeapon].on());
		shotStopTime = Time.time;
		while (!(Time.time >= shotStopTime + explodeTimeLength) && isLaunched)
		{
			// If every wait took exactly 0.01 seconds, 30 steps of (1.2 - 0.4) / 30 would take the
			// radius from 0.4 to 1.2; longer frames mean fewer steps and a smaller final radius.
			capsuleCollideComponent.radius = capsuleCollideComponent.radius + (shotBlast - shotCaliber) / (explodeTimeLength / explodeFrameSpeed);
			yield return new WaitForSeconds(explodeFrameSpeed);
		}
		colliderReset();
		// Waits a short time after the blast before the reset hands the shot back to ShootCtrl for
		// reloading, unless the shot was reset (and maybe launched again) in the meantime.
		yield return new WaitForSeconds(0.25f);
		if (isLaunched && launchID == uniqueShotID)
		{
			ShotReset();
		}
	}

	public virtual void allShotTrailsOff()
	{
		for (int i = 0; i < shotTrailComponentsLength; i++)
		{
			shotTrailComponents[i].off();
			shotExplodeComponents[i].off();
		}
	}

	public virtual void colliderReset()
	{
		// The collider is turned off and shrunk to zero, so the shot cannot hit anything until the
		// next launch sizes it again.
		capsuleCollideComponent.enabled = false;
		capsuleCollideComponent.height = 0f;
		capsuleCollideComponent.radius = 0f;
	}

	public virtual void ShotReset()
	{
		ToolsX.ToggleAllObjects(pointerRots, false);
		allShotTrailsOff();
		colliderReset();
		transform.position = startPosition;
		shotTarget = new Vector3(0f, 0f, 0f);
		// The emitter goes back to its resting local spot, and the shot is placed on it, facing a
		// point on the vertical axis.
		emitter.transform.localPosition = new Vector3(0f, -2f, 0.1f);
		transform.position = emitter.transform.position;
		transform.rotation = Quaternion.LookRotation(new Vector3(0f, 4.5f, 0f) - transform.position);
		collideObjPrev = null;
		goatShooter = null;
		// Clearing isLaunched ends any running flight or blast loop, and Reload comes last so
		// ShootCtrl only gets the shot back after it is fully reset.
		isLaunched = false;
		shootCtrlScript.Reload(shotNum);
	}

	public virtual void OnGameOver(bool other)
	{
		if (other)
		{
			ShotReset();
		}
	}

	public virtual void Main()
	{
	}
}
