/*
 * A collectable special shown with a rabbit and an icon. It keeps moving to a free platform picked
 * by the game manager, appears faded, becomes collectable after a random delay, then hides again,
 * and applies an effect to a player standing on it. Load waits for the game manager and sets up
 * components once; Start and OnGameOver both wait on it before getPlatform loops, sending
 * RabbitAnim locally or as an RPC in online games. RabbitAnim runs showRabbit and then hideRabbit.
 * The object's tag is the shared state: OnTriggerStay acts only while it is "Specials".
 */
using UnityEngine;

using System.Collections;

public class Specials : MonoBehaviour
{
	// Game
	public GameManager gameManagerScript;

	private bool isLoaded;

	public int maxIdleTime = 10;

	public int minIdleTime = 5;

	public int score = 25;

	public float speed = 2.0f;

	// Display
	public GameObject rabbit;

	public AudioClip audioFX;
	
	private AudioSource audioComponent;

	public GUIAtlas icon;

	public GUIAtlas weaponIcon;

	private Animation iconAnimation;

	public string specialName;

	public int RabbitAnimPlaying;

	private bool isGameOver;

	// Positions
	public Transform[] specialPlatforms;

	private Transform specialPlatform;

	private Quaternion newRotation;
	
	public int pos;
	
	public int showTime;
	
	public int hideTime;

	public int specialPlatformsLength;

	private int attempt;
	
	// Tags
	private string specialTag = "Specials";
	
	private string defaultTag = "Untagged";

	// Animation
	private int rabbitAnimLength;
	
	public Animation rabbitAnimation;

	// Effect
	public Effects hitEffectComponent;
	
	private bool hitEffectAvailable;

	private Player playerScript;

	private int charWeapon;

	public GameObject ammoEffect;

	public GUIAtlas ammoEffectIcon;

	public GUIAtlas ammoEffectNum;

	public Animation ammoEffectAnimation;

	private Vector3 velocity = Vector3.zero;

	private PhotonView photonView;
	
	public IEnumerator Load()
	{
		if(!isLoaded)
		{
			// Wait for game manager
			while(!gameManagerScript || !gameManagerScript.isLoaded) yield return null;

			// Set photonView id if required
			if(gameManagerScript.globalGameType == gameType.Online)
			{
				photonView = (PhotonView) GetComponent(typeof(PhotonView));
				// Each special gets its own view id from its index in specialPlatforms, e.g. index
				// 2 gives 202; if this transform is not in the array, IndexOf returns -1 and the
				// id is 199.
				photonView.viewID = 200 + System.Array.IndexOf(specialPlatforms, this.gameObject.transform);
			}

			// Check if effect component is available
			if(hitEffectComponent)
			{
				hitEffectAvailable = true;
				hitEffectComponent.gameObject.SetActive(true);
				StartCoroutine(hitEffectComponent.on());
			}

			// Audio
			audioComponent = (AudioSource) GetComponent(typeof(AudioSource));

			// Get icon
			LoadIcon();

			isLoaded = true;
		}
	}

	public void LoadIcon()
	{
		if(!iconAnimation)
		{
			// The null check makes the atlas load run once. Later calls return early because
			// iconAnimation is already set.
			iconAnimation = (Animation) icon.GetComponent(typeof(Animation));

			// The icon is chosen by the object's name. A name with no case here, such as "Trap",
			// keeps whatever atlas the icon already holds.
			switch(this.gameObject.name)
			{
				case "Score" : icon.LoadAtlas(208); break;
				case "Shield" : icon.LoadAtlas(264); break;
				case "Speed" : icon.LoadAtlas(206); break;
				case "Ammo" : icon.LoadAtlas(304); break;
				case "Weapon" : icon.LoadAtlas(222); break;
				case "Power" : icon.LoadAtlas(262); break;
			}
		}
	}

	public void Start()
	{
		StartCoroutine(OnStart());
	}

	public IEnumerator OnStart()
	{
		yield return StartCoroutine(Load());

		// Passing false starts the first getPlatform cycle, so each special begins cycling as soon
		// as it loads.
		StartCoroutine(OnGameOver(false));
	}

	public IEnumerator OnGameOver(bool other)
	{
		yield return StartCoroutine(Load());

		// When true, the special is left paused and untagged, and no new cycle is started.
		isGameOver = other;

		// Stop any coroutines that can affect new animations
		StopCoroutine("getPlatform");
		StopCoroutine("showRabbit");
		StopCoroutine("hideRabbit");

		// Remove special tag to prevent any action
		gameObject.tag = defaultTag;

		// Disable animations
		rabbitAnimation.Play("pauseRabbit");
        iconAnimation.Play("Pause Icon");

        // Display new special
		if(!other) StartCoroutine("getPlatform");
	}

	public IEnumerator getPlatform()
	{
		while(!isGameOver)
		{
			// The int overload of Random.Range excludes the maximum, so 5 and 10 give 5 to 9
			// seconds; if both bounds are equal, the result is that value.
			showTime = Random.Range(minIdleTime, maxIdleTime);
			hideTime = Random.Range(minIdleTime, maxIdleTime);
			// Set before dispatch and cleared at the end of RabbitAnim. The wait at the bottom of
			// this loop holds until the current show and hide cycle ends.
			RabbitAnimPlaying = 1;

			int rand = 0;

			// Select random weapon
			if(gameObject.name == "Weapon")
			rand = Random.Range(0, GameData.weaponsLength);

			// Implement local or online
			if(gameManagerScript.globalGameType == gameType.Online)
			{
				if(photonView.isMine)
				{
					// Only the owner picks the platform and timings. PhotonTargets.All also runs
					// the RPC on the owner, so all clients animate from identical values.
					photonView.RPC("RabbitAnim", PhotonTargets.All, gameManagerScript.GetFreePlatform(), showTime, hideTime, rand);
				}
			}
			else
			{
				StartCoroutine(RabbitAnim(gameManagerScript.GetFreePlatform(), showTime, hideTime, rand));
			}

			// Check to see if rabbit animation is still playing
			while(RabbitAnimPlaying == 1) yield return null;
		}
	}

	/// <summary>
	/// Places the special on platform otherPos and pauses it in a faded, untagged state. It then
	/// waits otherShowTime before allowing collection and otherHideTime before hiding. Stopping
	/// getPlatform here also stops the loop that sent this call, so a new loop is started at the
	/// end.
	/// </summary>
	[PunRPC]
	public IEnumerator RabbitAnim(int otherPos, int otherShowTime, int otherHideTime, int otherConfig)
	{
		// Wait
		yield return StartCoroutine(Load());

		// Stop any other coroutines that could restart the rabbit animation
		StopCoroutine("getPlatform");
		StopCoroutine("showRabbit");
		StopCoroutine("hideRabbit");

		// Set parent
		transform.parent = gameManagerScript.platforms[otherPos];

		// Reposition
		transform.localPosition = Vector3.zero;

		// Look at centre of platform
		newRotation = Quaternion.LookRotation(Vector3.zero - transform.position);
		// Only the y and w parts of the rotation are kept, so the special turns about the vertical
		// axis to face the centre and does not tilt.
		newRotation.x = 0;
		newRotation.z = 0;
		transform.rotation = newRotation;

		// Display the rabbit as normal
		Quaternion rabbitRotation = rabbit.transform.localRotation;
		rabbitRotation.y = 180;
		rabbit.transform.localRotation = rabbitRotation;
		Quaternion iconRotation = icon.transform.localRotation;
		iconRotation.y = 0.0f;
		icon.transform.localRotation = iconRotation;

		// Disable special tag to stop player from being able to collect it before time.
		gameObject.tag = "Untagged";

		// Play animation for new platform for rabbit and icon
		rabbitAnimation.Play("pauseRabbit");
        iconAnimation.Play("Pause Icon");

        // Show icon as faded
        float iconAlpha = 0.5f;
		// Half alpha marks the special as not yet collectable; showRabbit raises it back to 1.
		Color currentIconAlpha = icon.meshRendererComponent.material.color;
		currentIconAlpha.a = iconAlpha;
		icon.meshRendererComponent.material.color = currentIconAlpha;

        // Setup time show/hide is displayed
        showTime = otherShowTime;
		hideTime = otherHideTime;

		// Setup weapons animation again as this could be affected by other animations
		if(gameObject.name == "Weapon")
		{
			charWeapon = otherConfig;

			// Display weapon icon on new platform
			weaponIcon.LoadAtlas(GUIAtlas.ammoIndex + charWeapon);

			// Show weapon icon as faded
			float weaponIconAlpha = 0.5f;
			Color currentWeaponIconAlpha = weaponIcon.meshRendererComponent.material.color;
			currentWeaponIconAlpha.a = weaponIconAlpha;
			weaponIcon.meshRendererComponent.material.color = currentWeaponIconAlpha;
		}

        // Wait until show time
        yield return StartCoroutine("showRabbit");

		 // Wait until end of show time
        yield return StartCoroutine("hideRabbit");

        // Cleared so a getPlatform loop still waiting on this flag can continue.
        RabbitAnimPlaying = 0;

        // Rest of the animation can play on a loop until someone collects it
		StartCoroutine("getPlatform");
	}

	/// <summary>
	/// After showTime seconds, restores full alpha and sets the "Specials" tag. From this point
	/// OnTriggerStay accepts a collection.
	/// </summary>
	public IEnumerator showRabbit()
	{
		// Show
		yield return new WaitForSeconds(showTime);
			
		// Re-add mesh to show icon
		float iconAlpha = 1.0f;
		Color currentIconAlpha = icon.meshRendererComponent.material.color;
		currentIconAlpha.a = iconAlpha;
		icon.meshRendererComponent.material.color = currentIconAlpha;

		if(gameObject.name == "Weapon")
		{
			// Re-add mesh to show weapon icon
			float weaponIconAlpha = 1.0f;
			Color currentWeaponIconAlpha = weaponIcon.meshRendererComponent.material.color;
			currentWeaponIconAlpha.a = weaponIconAlpha;
			weaponIcon.meshRendererComponent.material.color = currentWeaponIconAlpha;
		}

		gameObject.tag = specialTag;

		// Play animation
		rabbitAnimation.Play("showRabbit");
        iconAnimation.Play("Show Icon");
	}

	/// <summary>
	/// After hideTime seconds, plays the hide animations and waits for the length of the "Hide
	/// Icon" clip before untagging. The special stays collectable for hideTime plus that clip
	/// length.
	/// </summary>
	public IEnumerator hideRabbit()
	{
		// Time on platform
		yield return new WaitForSeconds(hideTime);
		
		// Play animation
		rabbitAnimation.Play("hideRabbit");
        iconAnimation.Play("Hide Icon");

        yield return new WaitForSeconds(iconAnimation["Hide Icon"].length);

		// Remove tag
		gameObject.tag = defaultTag;
	}

	public IEnumerator OnTriggerStay(Collider other)
	{
		// Collection needs the player's position to match this object's position exactly, and the
		// special to still carry the "Specials" tag.
		if(other.tag == "Player" && other.transform.position == this.transform.position && gameObject.tag == specialTag)
		{
			// Get player script
			playerScript = (Player) other.GetComponent(typeof(Player));

			// Remove tag
			gameObject.tag = "Untagged";

			// Stop animation
			rabbitAnimation.Stop();
			iconAnimation.Stop();

			// Stop animation coroutines
			StopCoroutine("getPlatform");
			StopCoroutine("hideRabbit");
			StopCoroutine("showRabbit");

			// Play sound if available
			if(AudioPlayer.isSoundOn) audioComponent.PlayOneShot(audioFX);

			// Play hit effect if available
			if(hitEffectAvailable)
			{
				hitEffectComponent.gameObject.SetActive(false);
				hitEffectComponent.gameObject.SetActive(true);

				StartCoroutine(hitEffectComponent.on());
			}

			// With hideTime at 0, the hideRabbit started below plays the hide animations at once.
			hideTime = 0;

			StartCoroutine(hideRabbit());

			if(playerScript.isHuman && !playerScript.isOverride)
			{
				// Counted only for human players who are not overridden, the same rule used for
				// charRecs[7] in the Trap case.
				playerScript.charRecs[5] = playerScript.charRecs[5] + 1;
				StageAchievements.AddCounter(4, playerScript);
			}

			switch(gameObject.name)
			{
				case "Shield" :
				playerScript.playerShield.BlockRestore();
				break;

				case "Speed" :
				// The boost applies only while the player's speed is below 13.
				if(!(playerScript.speed >= 13)) playerScript.SpeedBoost(speed);
				break;

				case "Trap" :
				// A king caught by a trap loses the crown, and its trigger component is handed to
				// the crown script before the player is marked dead.
				if(playerScript.isKing)
				{
					playerScript.isKing = false;
					playerScript.gameManagerScript.crownScript.enabledCollider(playerScript.triggerComponents[1]);
				}
				playerScript.isAlive = false;
				playerScript.shield = 0;
				if(playerScript.isHuman && !playerScript.isOverride) playerScript.charRecs[7] = playerScript.charRecs[7] + 1;
				break;

				case "Ammo" :
				playerScript.ammo = playerScript.ammo + 1;
				// The count is held between 1 and 3: 2 becomes 3, and 3 stays 3. The NPC reload
				// speed below still drops by 0.5 on every pickup.
				playerScript.ammo = Mathf.Clamp(playerScript.ammo, 1, 3);
				if(playerScript.ammo >= 3) CharAchievements.SetProgress(9, playerScript);
				playerScript.npcReloadSpeed = playerScript.npcReloadSpeed - 0.5f;
				if(playerScript.isHuman)
				{
					// The effect's parent starts 3 units up. It faces the player camera while
					// "ShowCharLevelUp" plays, then glides toward the player's first control
					// object during "HideCharLevelUp". The velocity field is shared between uses
					// of SmoothDamp.
					ammoEffect.transform.parent.transform.localPosition = new Vector3(0, 3, 0);
					ammoEffect.SetActive(true);

					ammoEffectNum.LoadAtlas(GUIAtlas.numbersIndex + playerScript.ammo);
					ammoEffectIcon.LoadAtlas(GUIAtlas.ammoIndex + playerScript.charWeapon);

					ammoEffectAnimation.Rewind();
					ammoEffectAnimation.Play("ShowCharLevelUp");

					while(ammoEffectAnimation.isPlaying)
					{
						if(playerScript.playerCameraScript) ammoEffect.transform.parent.transform.LookAt(playerScript.playerCameraScript.playerCameraComponent.transform);
						yield return null;
					}

					ammoEffectAnimation.Play("HideCharLevelUp");

					while(ammoEffectAnimation.isPlaying)
					{
						if(playerScript.playerCameraScript) ammoEffect.transform.parent.transform.LookAt(playerScript.playerCameraScript.playerCameraComponent.transform);

	    				ammoEffect.transform.parent.transform.position = Vector3.SmoothDamp(ammoEffect.transform.parent.transform.position, playerScript.playerMeshScript.ctrlObjs[0].transform.position, ref velocity, 0.1f);
	    				yield return null;
	    			}
				}
				break;

				case "Weapon" :
				// Grants the weapon index stored by RabbitAnim for this appearance.
				playerScript.charWeapon = charWeapon;
				if(playerScript.isHuman)
				{
					ammoEffect.transform.parent.transform.localPosition = new Vector3(0, 3, 0);
					ammoEffect.SetActive(true);
					ammoEffectIcon.LoadAtlas(GUIAtlas.ammoIndex + playerScript.charWeapon);

					ammoEffectAnimation.Rewind();
					ammoEffectAnimation.Play("ShowCharLevelUp");

					while(ammoEffectAnimation.isPlaying)
					{
						if(playerScript.playerCameraScript) ammoEffect.transform.parent.transform.LookAt(playerScript.playerCameraScript.playerCameraComponent.transform);
						yield return null;
					}

					ammoEffectAnimation.Play("HideCharLevelUp");

					while(ammoEffectAnimation.isPlaying)
					{
						if(playerScript.playerCameraScript) ammoEffect.transform.parent.transform.LookAt(playerScript.playerCameraScript.playerCameraComponent.transform);

	    				ammoEffect.transform.parent.transform.position = Vector3.SmoothDamp(ammoEffect.transform.parent.transform.position, playerScript.playerMeshScript.ctrlObjs[0].transform.position, ref velocity, 0.1f);
	    				yield return null;
	    			}
				}
				break;

				case "Power" :
				playerScript.EvolvePlayer(1);
				break;
			}

			// For human players, this two-second pause starts only after the effect animations
			// above finish, and then a new cycle begins.
			yield return new WaitForSeconds(2);

			// Show new special
			StartCoroutine("getPlatform");
		}
	}
}
