/*
 * Plays a repeating volcano eruption: after a random delay of 0 to 7 seconds the object shakes,
 * raises debris with the moving platform, then launches it with effects and sound. StartDebris
 * drives the loop and waits on isReset, which only the end of Debris sets, so a new round begins
 * only after the launch animation finishes. Online, only the PhotonView owner picks the delay and
 * sends it to every client, so all clients run the same sequence. Shake shares isShaking across
 * runs, so Shake(false) ends an already running shake loop on its next frame.
 */
using UnityEngine;
using System.Collections;

public class Erupt:MonoBehaviour
{
	public Animation debrisAnimation;
	public GameObject debrisSmokeFX;
	public GameObject erruptFX;
	public GameObject smokeFX;
	public MovingPlatform movingPlatformScript;
	Vector3 shakeResetPos;
	float shakeIntensity = 0.03f;
	bool isShaking;
	public AudioClip audioClip;
	PhotonView photonView;
	GameManager gameManager;
	bool isLoaded;
	bool isReset;
	public int id;
	public IEnumerator Load ()
	{
		if (!isLoaded) {
			shakeResetPos = transform.localPosition;
			smokeFX.SetActive(false);
			erruptFX.SetActive(false);
			debrisSmokeFX.SetActive(false);
			StartCoroutine(movingPlatformScript.Dismount());
			StartCoroutine(Shake(false));
			gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
			// GameManager decides between online and offline play, so nothing past this point runs
			// until it has loaded.
			while (!gameManager.isLoaded) {
				yield return null;
			}
			if (gameManager.globalGameType == gameType.Online) {
				photonView = gameObject.AddComponent(typeof(PhotonView)) as PhotonView;
				// Photon matches views by ID, so 600 plus id must come out the same on every
				// client for the RPC to reach this object.
				photonView.viewID = 600 + id;
			}
			isLoaded = true;
		}
	}
	public void Start ()
	{
		StartCoroutine(StartDebris());
	}
	public IEnumerator StartDebris ()
	{
		yield return StartCoroutine(Load());
		while (true) {
			isReset = false;
			int seed = Random.Range(0, 8);
			if (gameManager.globalGameType == gameType.Online) {
				if (photonView.isMine) {
					photonView.RPC("SyncDebris", PhotonTargets.All, seed);
				}
			} else {
				StartCoroutine(Debris(seed));
			}
			while (!isReset) {
				yield return null;
			}
		}
	}
	[PunRPC]
	public void SyncDebris (int inTime, PhotonMessageInfo info)
	{
		float newTime = inTime;
		//Balance out the time it takes for the message to travel
		float lag = (float)(PhotonNetwork.time - info.timestamp);
		StartCoroutine(Debris(newTime - lag));		
	}
	public IEnumerator Debris (float inTime)
	{
		yield return new WaitForSeconds(inTime);
		smokeFX.SetActive(true);
		erruptFX.SetActive(false);
		debrisSmokeFX.SetActive(false);
		StartCoroutine(movingPlatformScript.Dismount());
		debrisAnimation.gameObject.transform.localRotation = Quaternion.identity;
		StartCoroutine(Shake(true));
		debrisAnimation.Play("VolcanoDebrisShow");
		yield return new WaitForSeconds(debrisAnimation["VolcanoDebrisShow"].length);
		// The platform is enabled only once the debris has risen into view.
		movingPlatformScript.gameObject.SetActive(true);
		debrisAnimation.Play("VolcanoDebrisShake");
		yield return new WaitForSeconds(debrisAnimation["VolcanoDebrisShake"].length);
		StartCoroutine(Shake(false));
		smokeFX.SetActive(false);
		erruptFX.SetActive(true);
		debrisSmokeFX.SetActive(true);
		debrisAnimation.Play("VolcanoDebrisLaunch");
		if (AudioPlayer.isSoundOn) {
			AudioPlayer.audioComponents[0].PlayOneShot(audioClip);
		}
		yield return new WaitForSeconds(debrisAnimation["VolcanoDebrisLaunch"].length);
		isReset = true;
	}
	public IEnumerator Shake (bool inActive)
	{
		isShaking = inActive;
		while (isShaking) {
			if (shakeIntensity > 0) {
				// Each frame the offset lies somewhere within a sphere of radius 0.03 around the
				// rest position.
				transform.localPosition = shakeResetPos + Random.insideUnitSphere * shakeIntensity;
			}
			yield return null;
		}
		transform.localPosition = shakeResetPos;
	}
}
