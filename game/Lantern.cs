/*
 * Runs a repeating lantern flight. After Load, Reset picks a random yaw, speed and delay; online,
 * only the owner picks them and sends them to all clients by RPC. FloatUpwards then resets the
 * pose, waits out the delay and rises with a random sideways sway until it reaches a height limit
 * or its rider dies. Explode throws off any rider, hides the lantern and calls Reset again after 3
 * s. Ready boosts the climb and records the rider's first ride.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Lantern : UnityEngine.MonoBehaviour
{
	public int id;

	private GameManager gameManager;

	private PhotonView photonView;

	private bool isLoaded;

	public float speed;

	private float sway;

	private float targetSway;

	private float smoothTime;

	private float smoothVelocity;

	/// <summary>
	/// The time at which the next sway amplitude is rolled.
	/// </summary>
	private float changeTime;

	private UnityEngine.Transform pivot;

	private UnityEngine.Transform dist;

	private UnityEngine.MeshRenderer rendererComponent;

	private UnityEngine.AudioSource audioComponent;

	public UnityEngine.AudioClip soundLanternLaunch;

	public UnityEngine.AudioClip soundLanternExplode;

	public MovingPlatform movingPlatformScript;

	public Effects fxFirework;

	public UnityEngine.ParticleSystem fxTorch;

	private bool isRide;

	public Lantern()
	{
		speed = 2f;
		sway = 3f;
		targetSway = 3f;
		smoothTime = 2f;
	}

	public virtual IEnumerator Load()
	{
		if (!isLoaded)
		{
			gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
			audioComponent = (UnityEngine.AudioSource)GetComponent(typeof(UnityEngine.AudioSource));
			rendererComponent = (UnityEngine.MeshRenderer)GetComponent(typeof(UnityEngine.MeshRenderer));
			dist = base.transform.parent;
			// dist is the lantern's parent and pivot is dist's parent. Pivot's yaw sets the
			// direction and dist's z offset sets the radius.
			pivot = dist.parent;
			while (!gameManager.isLoaded)
			{
				yield return null;
			}
			if (gameManager.globalGameType == gameType.Online)
			{
				photonView = (PhotonView)base.gameObject.AddComponent(typeof(PhotonView));
				// View IDs are 500 plus id, which stays clear of the 600-based IDs used by Emu
				// while id is below 100.
				photonView.viewID = 500 + id;
			}
			isLoaded = true;
		}
	}

	public virtual void Start()
	{
		StartCoroutine_Auto(OnStart());
	}

	public virtual IEnumerator OnStart()
	{
		yield return StartCoroutine_Auto(Load());
		// Reset reads gameManager and photonView, so it must wait until Load has finished.
		Reset();
	}

	public virtual void Reset()
	{
		if (gameManager.globalGameType == gameType.Online)
		{
			if (photonView.isMine)
			{
				// Integer Random.Range excludes its maximum, so the angle is 0 to 359 and the
				// delay is 1 to 24 s; the speed is 1 to 3.
				photonView.RPC("FloatUpwards", PhotonTargets.All, UnityEngine.Random.Range(0, 360), UnityEngine.Random.value * 2f + 1f, UnityEngine.Random.Range(1, 25));
			}
		}
		else
		{
			StartCoroutine_Auto(FloatUpwards(UnityEngine.Random.Range(0, 360), UnityEngine.Random.value * 2f + 1f, UnityEngine.Random.Range(1, 25)));
		}
	}

	[PunRPC]
	public virtual IEnumerator FloatUpwards(int inAngle, float inSpeed, int inDelay)
	{
		yield return StartCoroutine_Auto(Load());
		// Dismounts any rider before the lantern is moved back to its start.
		StartCoroutine_Auto(movingPlatformScript.Dismount());
		base.transform.localPosition = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 pivotAngles = pivot.localEulerAngles;
		pivotAngles.y = inAngle;
		pivot.localEulerAngles = pivotAngles;
		speed = inSpeed;
		UnityEngine.Vector3 distPosition = dist.localPosition;
		distPosition.z = 4.3f;
		dist.localPosition = distPosition;
		fxTorch.startSize = 0.75f;
		fxTorch.startRotation = 0f;
		UnityEngine.Vector3 torchPosition = fxTorch.transform.localPosition;
		torchPosition.z = 0f;
		fxTorch.transform.localPosition = torchPosition;
		isRide = false;
		yield return new UnityEngine.WaitForSeconds(inDelay);
		rendererComponent.enabled = true;
		fxTorch.gameObject.SetActive(true);
		// The climb stops at local y 61 when there is a rider, or at 73 when there is none.
		while ((!(base.transform.localPosition.y >= 61f) || !movingPlatformScript.playerScript) && (!(base.transform.localPosition.y >= 73f) || movingPlatformScript.playerScript))
		{
			base.transform.Translate(UnityEngine.Vector3.up * UnityEngine.Time.deltaTime * speed);
			if (!(UnityEngine.Time.time <= changeTime))
			{
				// Every 1 to 3 s, a new sway amplitude from 2 to 4 is chosen.
				changeTime = UnityEngine.Time.time + UnityEngine.Random.value * 2f + 1f;
				targetSway = UnityEngine.Random.value * 2f + 2f;
			}
			// PingPong gives 0 to targetSway, and subtracting half centres it; for example, an
			// amplitude of 3 gives -1.5 to 1.5.
			sway = UnityEngine.Mathf.PingPong(UnityEngine.Time.time, targetSway) - targetSway / 2f;
			UnityEngine.Vector3 localPosition = base.transform.localPosition;
			// smoothVelocity is kept between frames so that SmoothDamp eases x toward the sway
			// over about 2 s.
			localPosition.x = UnityEngine.Mathf.SmoothDamp(base.transform.localPosition.x, sway, ref smoothVelocity, smoothTime);
			base.transform.localPosition = localPosition;
			// A rider who has been attacked and is no longer alive ends the climb early, which
			// leads straight to Explode.
			if ((bool)movingPlatformScript.playerScript && !movingPlatformScript.playerScript.isAlive && movingPlatformScript.playerScript.isAttacked)
			{
				break;
			}
			yield return null;
		}
		StartCoroutine_Auto(Explode());
	}

	public virtual IEnumerator Explode()
	{
		if ((bool)movingPlatformScript.playerScript)
		{
			StartCoroutine_Auto(fxFirework.on());
			audioComponent.Stop();
			if (AudioPlayer.isSoundOn)
			{
				audioComponent.PlayOneShot(soundLanternExplode);
			}
			movingPlatformScript.playerScript.rigidComponent.isKinematic = false;
			// Each velocity component is random in 0 to 40, so the rider is always thrown in a
			// non-negative direction on every axis.
			movingPlatformScript.playerScript.rigidComponent.velocity = new UnityEngine.Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value) * 40f;
			movingPlatformScript.playerScript.rigidComponent.angularVelocity = new UnityEngine.Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value) * 10f;
			movingPlatformScript.playerScript.playerMeshScript.charAnimation.Play("Death");
			StartCoroutine_Auto(movingPlatformScript.Dismount());
		}
		rendererComponent.enabled = false;
		fxTorch.gameObject.SetActive(false);
		yield return new UnityEngine.WaitForSeconds(3f);
		// Restarts the cycle. Online, only the owner picks the next random flight.
		Reset();
	}

	public virtual void Ready()
	{
		if (gameManager.globalGameType == gameType.Online)
		{
			if (photonView.isMine)
			{
				photonView.RPC("Boost", PhotonTargets.All);
			}
		}
		else
		{
			Boost();
		}
		// FloatUpwards clears isRide, so progress is added at most once per flight.
		if (!isRide && (bool)movingPlatformScript.playerScript)
		{
			isRide = true;
			CharAchievements.AddProgress(3, 5, movingPlatformScript.playerScript);
		}
	}

	[PunRPC]
	public virtual void Boost()
	{
		// Raises the climb speed from the 1 to 3 chosen in Reset to 7, and enlarges, flips and
		// offsets the torch.
		speed = 7f;
		fxTorch.startSize = 1.5f;
		fxTorch.startRotation = (float)Math.PI;
		UnityEngine.Vector3 localPosition = fxTorch.transform.localPosition;
		localPosition.z = -0.28f;
		fxTorch.transform.localPosition = localPosition;
		audioComponent.clip = soundLanternLaunch;
		if (AudioPlayer.isSoundOn)
		{
			audioComponent.Play();
		}
		fxTorch.gameObject.SetActive(false);
		fxTorch.gameObject.SetActive(true);
	}

	public virtual void Main()
	{
	}
}
