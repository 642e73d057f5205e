/*
 * Turns a directional input into a weapon swing: while the input is strong enough, the weapon
 * grows to a smoothed strength, faces the input angle and enables its collider; otherwise it
 * shrinks back to a half-size idle pose with the collider off. Start captures the collider's
 * resting position and sets that idle pose, and Hit only plays the weapon's sound.
 */
using UnityEngine;

[System.Serializable]
/*プレイヤーの武器*/
public class PlayerWeapon : MonoBehaviour {
	private GameManager gameManager;
	public Player playerScript;	//プレイヤー情報
  
	public Collider weaponCollider;
	public GameObject weaponObj;	//武器情報
	public Weapon weapon;
	public Vector2 direction;		//向いている方向
	private bool isHitting;
	private float strength = 0f;
	private float targetStrength = 0f;

	private float angle;
	private Vector3 resetPos;

	private float hitTime = 0f;
	
	public void Start(){
		gameManager = (GameManager) FindObjectOfType(typeof(GameManager));
		// Saved so Attack can put the collider back at this local position on every call.
		resetPos = weaponCollider.transform.localPosition;

		transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		Vector3 startAngles = transform.localEulerAngles;
		startAngles.z = 180;
		transform.localEulerAngles = startAngles;

		weaponCollider.gameObject.SetActive(false);
	}

	public void Hit(){
		if(AudioPlayer.isSoundOn) AudioPlayer.audioComponents[1].PlayOneShot(weapon.audioClips[weapon.id], 0.5f);
	}

	public void Attack(Vector2 inDir){
		if(weapon){
				// Stored as whole hundredths, e.g. (0.707, -0.707) becomes (71, -71).
				direction = new Vector2(System.Convert.ToInt16(inDir.x*100), System.Convert.ToInt16(inDir.y*100));
			
			strength = Mathf.Abs(inDir.magnitude);

			if(strength > 0.15f && playerScript.isAlive && !playerScript.isOnGoal && !playerScript.isBlocking && !playerScript.isAttack){
				isHitting = true;

				// Eases toward the input rather than jumping, e.g. at 60 fps the factor is about
				// 0.33, so from 0 toward 1 it goes about 0.33, 0.56, 0.70.
				targetStrength = Mathf.Lerp(targetStrength, strength, Time.deltaTime * 20);
			}else{
				isHitting = false;
				
				targetStrength = 0;
			}

			// The swing shows only once the smoothed strength, not just the raw input, passes
			// 0.15.
			if(targetStrength > 0.15f){
				transform.localScale = new Vector3(targetStrength, targetStrength, targetStrength);
				
				weaponCollider.gameObject.SetActive(true);
				weaponObj.SetActive(true);
				playerScript.playerAttack.AttackOff();

				//回転制限
				transform.LookAt ( new Vector3(0, transform.position.y, 0) );

				// Converts to degrees, e.g. input (1, 0) gives 90 and (0, -1) gives 0, while (0,
				// 1) gives 180, matching the idle z angle.
				angle = Mathf.Atan2 (inDir.x, -inDir.y) * 57.29578f;
				Vector3 attackAngles = transform.localEulerAngles;
				attackAngles.z = angle;
				transform.localEulerAngles = attackAngles;
			}else{ 
				transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				Vector3 resetAngles = transform.localEulerAngles;
				resetAngles.z = 180;
				transform.localEulerAngles = resetAngles;

				weaponCollider.gameObject.SetActive(false);
			}

			weaponCollider.transform.localPosition = resetPos;
			weaponCollider.transform.localRotation = Quaternion.identity;
		}
	}

	public void Main () {
	
	}
		
}
