/*
 * Launches this emu's parent object upward and back down in three stages. PreAction plays a windup
 * and measures its strength as the fraction of the Windup clip that has played. Action turns that
 * strength into a target height and starts Launch, either locally or through a Photon RPC that
 * only the owner sends to all clients. Launch raises the parent, brings it back to the stored
 * reset height, plays Land and then re-arms. The isReset and isWindup flags decide which stage may
 * run, and Cancel can abort a windup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Emu : UnityEngine.MonoBehaviour
{
	private UnityEngine.Animation animComponent;

	public float targetHeight;

	public float targetForward;

	private bool isWindup;

	private bool isReset;

	/// <summary>
	/// Set by PreAction to the fraction of the windup that has elapsed, from 0 to just under 1, and
	/// read by Action when the windup ends.
	/// </summary>
	public float windupNormilisedStrength;

	/// <summary>
	/// The parent's world Y captured in Load, used as the resting height that Launch returns to.
	/// </summary>
	private float resetPos;

	public ActionPlatform actionPlatform;

	private PhotonView photonView;

	private GameManager gameManager;

	private bool isLoaded;

	public int id;

	public Emu()
	{
		targetHeight = 15f;
		// Starts as reset so Idle can play Eat and the first PreAction can begin.
		isReset = true;
	}

	/// <summary>
	/// Safe to call repeatedly; Action and Launch await it so RPCs that arrive before Start
	/// finishes still find the animation, manager and reset height; a call made while another waits
	/// adds no second PhotonView.
	/// </summary>
	public virtual IEnumerator Load()
	{
		if (!isLoaded)
		{
			resetPos = base.transform.parent.position.y;
			animComponent = (UnityEngine.Animation)GetComponent(typeof(UnityEngine.Animation));
			gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
			while (!gameManager.isLoaded)
			{
				yield return null;
			}
			if (!isLoaded && gameManager.globalGameType == gameType.Online)
			{
				photonView = (PhotonView)base.gameObject.AddComponent(typeof(PhotonView));
				// View IDs are 600 plus id, so each emu needs a distinct id; for example, id 3
				// gives view 603.
				photonView.viewID = 600 + id;
			}
			isLoaded = true;
		}
	}

	public virtual void Start()
	{
		// Load assigns animComponent in its first step, before it waits on the manager, so Idle
		// can use it after its first wait.
		StartCoroutine_Auto(Load());
		StartCoroutine_Auto(Idle());
	}

	public virtual IEnumerator Idle()
	{
		while (true)
		{
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
			// Eat is only played while the emu is at rest, never during a windup or a launch.
			if (isReset)
			{
				animComponent.CrossFade("Eat");
			}
		}
	}

	public virtual IEnumerator PreAction(ActionPlatform inCtrl)
	{
		if (isReset)
		{
			isReset = false;
			animComponent.CrossFade("Windup");
			float startTime = UnityEngine.Time.time;
			isWindup = true;
			// The loop ends when the clip length has passed or when Action or Cancel clears
			// isWindup.
			while (UnityEngine.Time.time < startTime + animComponent["Windup"].length && isWindup)
			{
				// For example, with a 2 s Windup clip, 1.5 s in gives a strength of 0.75.
				windupNormilisedStrength = (UnityEngine.Time.time - startTime) / animComponent["Windup"].length;
				if ((bool)inCtrl.playerScript)
				{
					inCtrl.playerScript.transform.localRotation = UnityEngine.Quaternion.Lerp(inCtrl.playerScript.transform.localRotation, UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 270f, 0f)), UnityEngine.Time.deltaTime * 10f);
				}
				yield return null;
			}
		}
	}

	public virtual IEnumerator Action(ActionPlatform inCtrl)
	{
		yield return StartCoroutine_Auto(Load());
		if (isWindup)
		{
			isWindup = false;
			// For example, resetPos 2, targetHeight 15 and strength 0.6 give a target of 11.
			float targetPos = resetPos + targetHeight * windupNormilisedStrength;
			if (gameManager.globalGameType == gameType.Online)
			{
				// Only the owner sends the RPC, so every client launches once toward the same
				// target.
				if (photonView.isMine)
				{
					photonView.RPC("Launch", PhotonTargets.All, targetPos);
				}
			}
			else
			{
				StartCoroutine_Auto(Launch(targetPos));
			}
		}
	}

	[PunRPC]
	public virtual IEnumerator Launch(float inTarget)
	{
		yield return StartCoroutine_Auto(Load());
		animComponent.CrossFade("Launch");
		float startUpTime = UnityEngine.Time.time;
		// Lerp only approaches the target, so the 0.01 margin is what ends this loop. If the
		// target is not above the current height, the ascent is skipped.
		while (base.transform.parent.position.y < inTarget - 0.01f)
		{
			base.transform.parent.position = new UnityEngine.Vector3(base.transform.parent.position.x, UnityEngine.Mathf.Lerp(base.transform.parent.position.y, inTarget, UnityEngine.Time.deltaTime * 4f), base.transform.parent.position.z);
			base.transform.localPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Lerp(base.transform.localPosition.x, targetForward, UnityEngine.Time.deltaTime * 4f), base.transform.localPosition.y, base.transform.localPosition.z);
			yield return null;
		}
		float startDownTime = UnityEngine.Time.time;
		// The descent gets the time left in the Launch clip plus 0.5 s; for example, a 3 s clip
		// with a 1.2 s ascent gives 2.3 s.
		float duration = animComponent["Launch"].length - (startDownTime - startUpTime) + 0.5f;
		while (base.transform.parent.position.y > resetPos + 0.01f)
		{
			base.transform.parent.position = new UnityEngine.Vector3(base.transform.parent.position.x, ToolsX.InverseLerp(base.transform.parent.position.y, resetPos, startDownTime, duration, 2f), base.transform.parent.position.z);
			base.transform.localPosition = new UnityEngine.Vector3(ToolsX.InverseLerp(base.transform.localPosition.x, 0f, startDownTime, duration, 2f), base.transform.localPosition.y, base.transform.localPosition.z);
			yield return null;
		}
		animComponent.CrossFade("Land");
		yield return new UnityEngine.WaitForSeconds(animComponent["Land"].length);
		// Re-arms the emu. If a player is still on the platform, this clears their action flag and
		// starts a new windup right away.
		isReset = true;
		if ((bool)actionPlatform.playerScript)
		{
			actionPlatform.playerScript.isActionActive = false;
			StartCoroutine_Auto(PreAction(actionPlatform));
		}
	}

	public virtual void Cancel()
	{
		if (isWindup)
		{
			// Clearing isWindup also makes a running PreAction loop exit on its next frame.
			isWindup = false;
			isReset = true;
			animComponent.CrossFade("Cancel");
		}
	}

	public virtual void Main()
	{
	}
}
