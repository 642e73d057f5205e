/*
 * Spawns the special platforms at startup. For each category it instantiates the set number of
 * copies of that category's prefab under this object, gives each copy a name and category-specific
 * settings, and appends it to one shared specialPlatforms array. Teleport platforms are made in
 * linked pairs that point at each other. After every category is spawned, a final pass gives each
 * platform's Specials or Teleport component the shared array, its length and the scene's
 * GameManager, so all platforms hold the same array reference.
 */
using UnityEngine;

[System.Serializable]
public class LoadSpecials : MonoBehaviour
{
	public Transform[] platforms;
	/// <summary>
	/// Rebuilt in Start in the category order gold, shield, speed, teleport pairs, trap, ammo,
	/// weapon, power; any value assigned beforehand is replaced.
	/// </summary>
	public Transform[] specialPlatforms;
	/// <summary>
	/// Indexed by category: 0 gold, 1 shield, 2 speed, 3 teleport, 4 trap, 5 ammo, 6 weapon, 7
	/// power. An index is read only when its count is above zero, and that prefab must carry a
	/// Specials component (Teleport for index 3).
	/// </summary>
	public Transform[] specialPlatformPrefabs;

	/// <summary>
	/// Per-category counts. Start overwrites all eight before using them, so values set here or in
	/// the Inspector do not change what is spawned.
	/// </summary>
	public int goldNum = 1;
	public int shieldNum = 1;
	public int speedNum = 1;
	public int trapNum = 1;
	public int ammoNum = 1;
	public int teleportNum = 1;
	public int weaponNum = 1;
	public int powerNum = 1;
	/// <summary>
	/// Passed only to gold platforms.
	/// </summary>
	public int score = 25;
	public float speed = 2f;
	/// <summary>
	/// Truncated to int before it reaches Teleport.minDist, so 7.9 becomes 7.
	/// </summary>
	public float teleportMinDist = 7f;
	
	private Transform[] goldPlatforms;
	private Transform[] shieldPlatforms;
	private Transform[] speedPlatforms;
	private Transform[] teleportPlatforms;
	private Transform[] trapPlatforms;
	private Transform[] ammoPlatforms;
	private Transform[] weaponPlatforms;
	private Transform[] powerPlatforms;

	private Specials specialsScript;
	private Teleport teleportScript;
	
	/// <summary>
	/// spNum is the next free index in specialPlatforms; after all the loops it equals
	/// specialPlatformsLength.
	/// </summary>
	private int platformsLength,specialPlatformsLength, spNum;
	private int clientCheckIn = 1;

	// Use this for initialization
	void Start () {

		//debug reduce num 
		goldNum = 0;
		shieldNum = 2;
		speedNum = 2;
		trapNum = 0;
		ammoNum = 1;
		teleportNum = 0;
		weaponNum = 2;
		powerNum = 0;

		//initialize SpecialPlatforms array
		specialPlatformsLength = goldNum + shieldNum + speedNum + teleportNum*2 + trapNum + ammoNum + weaponNum + powerNum; 		// number of special platforms
		// Each teleport counts twice because it is spawned as a pair. With the counts set just
		// above, the length is 0+2+2+0+0+1+2+0 = 7. Every loop below writes at spNum, so this sum
		// must match the number of objects the loops create.
		specialPlatforms = new Transform[specialPlatformsLength];
		
		//counter
		spNum = 0;
		
		//************************************ GOLD STARTS HERE
		goldPlatforms = new Transform[goldNum];
		for (int i = 0; i < goldNum; i++) {

			// Spawned at this object's position and rotation and parented to it.
			goldPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[0], transform.position, transform.rotation);
			goldPlatforms[i].parent = transform;
			// Renaming to the prefab's name drops the "(Clone)" suffix Unity adds, so exact name
			// checks against the prefab name still match. The specialName below appends the loop
			// index to tell copies apart; for example, the second copy gets the prefab name plus
			// "1".
			goldPlatforms[i].name = specialPlatformPrefabs[0].name;
			Specials specialComponent = (Specials)goldPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[0].name + i;
			specialComponent.score = score;
			
			
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = goldPlatforms[i];
			spNum++;
		}
		//***************************************** GOLD ENDS HERE
		
		//***************************************** SHIELD STARTS HERE
		shieldPlatforms = new Transform[shieldNum];
		for (int i = 0; i < shieldNum; i++) {			
			shieldPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[1], transform.position, transform.rotation);
			shieldPlatforms[i].parent = transform;
			shieldPlatforms[i].name = specialPlatformPrefabs[1].name;
			Specials specialComponent = (Specials)shieldPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[1].name + i;

			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = shieldPlatforms[i];
			spNum++;
		}		
		//******************************************** SHIELD ENDS HERE
		
		//******************************************** SPEED STARTS HERE
		speedPlatforms = new Transform[speedNum];
		for (int i = 0; i < speedNum; i++) {
			speedPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[2], transform.position, transform.rotation);
			speedPlatforms[i].parent = transform;
			speedPlatforms[i].name = specialPlatformPrefabs[2].name;
			Specials specialComponent = (Specials)speedPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[2].name + i;
			// Only speed platforms receive the speed value.
			specialComponent.speed = speed;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = speedPlatforms[i];
			spNum++;
		}		
		// *************************************** SPEED ENDS HERE
		
		// ****************************************** TELEPORT STARTS HERE		
		teleportPlatforms = new Transform[teleportNum*2];
		
		// firstSlot and secondSlot walk teleportPlatforms two slots at a time. firstSlot restarts
		// one past the previous secondSlot, so iteration 0 uses slots 0 and 1 and iteration 1 uses
		// 2 and 3.
		int firstSlot = 0;
		int secondSlot = -1;
		for (int i = 0; i < teleportNum; i++) {
			
			firstSlot = secondSlot + 1;
			secondSlot = firstSlot + 1;
			
			teleportPlatforms[firstSlot] = (Transform)Instantiate(specialPlatformPrefabs[3], transform.position, transform.rotation);
			teleportPlatforms[secondSlot] = (Transform)Instantiate(specialPlatformPrefabs[3], transform.position, transform.rotation);
			
			teleportPlatforms[firstSlot].parent = transform;
			teleportPlatforms[secondSlot].parent = transform;
			
			teleportPlatforms[firstSlot].name = specialPlatformPrefabs[3].name;
			teleportPlatforms[secondSlot].name = specialPlatformPrefabs[3].name;
			
			Teleport teleportComponent1 = (Teleport)teleportPlatforms[firstSlot].GetComponent(typeof(Teleport));
			Teleport teleportComponent2 = (Teleport)teleportPlatforms[secondSlot].GetComponent(typeof(Teleport));
			
			// Teleport names use the slot index rather than i, so each half of every pair gets a
			// distinct suffix.
			teleportComponent1.specialName = specialPlatformPrefabs[3].name + firstSlot;
			teleportComponent2.specialName = specialPlatformPrefabs[3].name + secondSlot;
			
			// Cross-links the pair: each side stores the other's transform and component. Below,
			// the partner's rabbit, animation and hit-effect fields are read as they stand right
			// after instantiation.
			teleportComponent1.teleportPlatform = teleportPlatforms[secondSlot];
			teleportComponent2.teleportPlatform = teleportPlatforms[firstSlot];
			
			teleportComponent1.minDist = (int)teleportMinDist;
			teleportComponent2.minDist = (int)teleportMinDist;
			
			teleportComponent1.otherTeleportComponent = teleportComponent2;
			teleportComponent2.otherTeleportComponent = teleportComponent1;
			
			teleportComponent1.otherRabbit = teleportComponent2.rabbit;
			teleportComponent2.otherRabbit = teleportComponent1.rabbit;
			
			teleportComponent1.otherRabbitAnimation = teleportComponent2.rabbitAnimation;
			teleportComponent2.otherRabbitAnimation = teleportComponent1.rabbitAnimation;
			
			teleportComponent1.otherHitEffectComponent = teleportComponent2.hitEffectComponent;
			teleportComponent2.otherHitEffectComponent = teleportComponent1.hitEffectComponent;
			
			// Exactly one side of each pair is marked as the controlling side.
			teleportComponent1.mainControl = true;
			teleportComponent2.mainControl = false;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = teleportPlatforms[firstSlot];
			spNum++;
			specialPlatforms[spNum] = teleportPlatforms[secondSlot];
			spNum++;
		}
		// ******************************* TELEPORT ENDS HERE
		
		// ******************************* TRAP STARTS HERE
		trapPlatforms = new Transform[trapNum];
		for (int i = 0; i < trapNum; i++) {
			trapPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[4], transform.position, transform.rotation);
			trapPlatforms[i].parent = transform;
			trapPlatforms[i].name = specialPlatformPrefabs[4].name;
			Specials specialComponent = (Specials)trapPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[4].name + i;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = trapPlatforms[i];
			spNum++;
		}		
		// ******************************* TRAP ENDS HERE
		
		// ******************************* AMMO STARTS HERE
		ammoPlatforms = new Transform[ammoNum];
		for (int i = 0; i < ammoNum; i++) {
			ammoPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[5], transform.position, transform.rotation);
			ammoPlatforms[i].parent = transform;
			ammoPlatforms[i].name = specialPlatformPrefabs[5].name;
			Specials specialComponent = (Specials)ammoPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[5].name + i;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = ammoPlatforms[i];
			spNum++;
		}		
		// ******************************* AMMO ENDS HERE
		
		// ******************************* WEAPON STARTS HERE
		weaponPlatforms = new Transform[weaponNum];
		for (int i = 0; i < weaponNum; i++) {
			weaponPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[6], transform.position, transform.rotation);
			weaponPlatforms[i].parent = transform;
			weaponPlatforms[i].name = specialPlatformPrefabs[6].name;
			Specials specialComponent = (Specials)weaponPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[6].name + i;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = weaponPlatforms[i];
			spNum++;
		}		
		// ******************************* WEAPON ENDS HERE
		
		// ******************************* POWER STARTS HERE
		powerPlatforms = new Transform[powerNum];
		for (int i = 0; i < powerNum; i++) {
			powerPlatforms[i] = (Transform)Instantiate(specialPlatformPrefabs[7], transform.position, transform.rotation);
			powerPlatforms[i].parent = transform;
			powerPlatforms[i].name = specialPlatformPrefabs[7].name;
			Specials specialComponent = (Specials)powerPlatforms[i].GetComponent(typeof(Specials));
			specialComponent.specialName = specialPlatformPrefabs[7].name + i;
			
			// Pupulate SpecialPlatforms array
			specialPlatforms[spNum] = powerPlatforms[i];
			spNum++;
		}		
		// ******************************* POWER ENDS HERE
		
		GameManager gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));
		for (int i = 0; i < spNum; i++) {
			// Specials is tested first, so an object carrying both components is set up only as
			// Specials, and an object with neither is skipped. The specialsScript and
			// teleportScript fields end up holding the last component of each kind visited.
			if (specialPlatforms[i].GetComponent(typeof(Specials))){
				specialsScript = (Specials)specialPlatforms[i].GetComponent(typeof(Specials));
				specialsScript.specialPlatforms = specialPlatforms;
				specialsScript.gameManagerScript= gameManagerScript;
				specialsScript.specialPlatformsLength = specialPlatformsLength;
			}
			else if (specialPlatforms[i].GetComponent(typeof(Teleport))){
				teleportScript = (Teleport)specialPlatforms[i].GetComponent(typeof(Teleport));
				teleportScript.specialPlatforms = specialPlatforms;
				teleportScript.gameManagerScript= gameManagerScript;
				teleportScript.specialPlatformsLength = specialPlatformsLength;
			}
		}		
	}
}
