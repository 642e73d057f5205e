/*
 * Runs a linked pair of teleport platforms. The component with mainControl loops in getPlatform:
 * it picks two free platforms at least minDist apart, places both teleports there and starts
 * RabbitAnim. RabbitAnim waits a random show delay, tags both teleports "Specials" and shows
 * rabbits and icons, then after a random hide delay hides them and clears the tags. A Player
 * standing exactly on a tagged teleport triggers OnTriggerStay, which clears both tags, moves the
 * player to teleportPlatform and restarts the main component's cycle two seconds later. Coroutines
 * are mostly started and stopped by name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Teleport
  :
  MonoBehaviour
{
  public GameManager gameManagerScript;
  /// <summary>
  /// Bounds in seconds for the random show and hide delays.
  /// </summary>
  public int maxIdleTime = 10;
  public int minIdleTime = 5;

  public Transform teleportPlatform;

  public bool mainControl;
  /// <summary>
  /// Minimum distance between the two chosen platforms.
  /// </summary>
  public int minDist = 7;

  public AudioClip audioFX;
  private AudioSource audioComponent;
  public GUIAtlas icon;
  public Animation iconAnimation;
  public string specialName;
  /// <summary>
  /// Set to 1 while a cycle runs and to 0 by RabbitAnim when it ends.
  /// </summary>
  public int RabbitAnimPlaying;
  private bool isOnlineGame;
  public Vector3 targetPlatform;

  public GameObject rabbit;
  public GameObject otherRabbit;
  public Animation rabbitAnimation;
  public Animation otherRabbitAnimation;

  private bool isGameOver;

  public Transform[] specialPlatforms;

  private Quaternion newRotation;
  private Quaternion otherNewRotation;
  private Player playerScript;

  /// <summary>
  /// Indices into gameManagerScript.platforms for this teleport and its partner.
  /// </summary>
  public int[] pos = new int[2];
  public float showTime;
  public float hideTime;
  private float dist;

  public Teleport otherTeleportComponent;
  public int specialPlatformsLength;
  private int attempt;
  public Effects hitEffectComponent;
  public Effects otherHitEffectComponent;
  private string specialTag = "Specials";
  private string defaultTag = "Untagged";

  public virtual void Awake()
  {
    audioComponent = (AudioSource)GetComponent(typeof(AudioSource));
    icon.LoadAtlas(224);
    iconAnimation = (Animation)icon.GetComponent(typeof(Animation));
    return;
  }

  public virtual void Start()
  {
    OnGameOver(false);
    return;
  }

  /// <summary>
  /// Passing false resets the pair to untagged and paused, then restarts the platform loop; passing
  /// true only stops it.
  /// </summary>
  public virtual void OnGameOver(bool other)
  {
    isGameOver = other;

    // A stop by name reaches only coroutines started through the string overload.
    StopCoroutine("getPlatform");
    StopCoroutine("hideRabbit");
    StopCoroutine("showRabbit");

    gameObject.tag = defaultTag;

    rabbitAnimation.Play("pauseRabbit");
    iconAnimation.Play("Pause Icon");

    if (!isGameOver)
      StartCoroutine("getPlatform");
  }

  public virtual IEnumerator getPlatform()
  {
    // Only the mainControl component cycles; the partner is driven entirely by the main one.
    while (!isGameOver && mainControl)
    {
      // Waits until the partner rabbit is assigned.
      while (!otherRabbit)
        yield return null;

      attempt = 0;
      pos[0] = gameManagerScript.GetFreePlatform();
      do{
        pos[1] = gameManagerScript.GetFreePlatform();
      }while(Vector3.Distance(gameManagerScript.platforms[pos[0]].position, gameManagerScript.platforms[pos[1]].position) < minDist || pos[0] == pos[1]);
      // The integer Range overload excludes the maximum, so 5 and 10 yield whole seconds from 5 to
      // 9.
      showTime = UnityEngine.Random.Range(minIdleTime, maxIdleTime);
      hideTime = UnityEngine.Random.Range(minIdleTime, maxIdleTime);
      RabbitAnimPlaying = 1;

      if (isOnlineGame)
      {
      }
      else
        StartCoroutine(RabbitAnim(pos[0], pos[1], showTime, hideTime));

      // RabbitAnim stops this loop by name on entry and starts a new one when it finishes, so each
      // getPlatform run handles a single cycle.
      while (RabbitAnimPlaying == 1)
        yield return null;
    }
  }

  public virtual IEnumerator RabbitAnim(int otherPos1, int otherPos2, float otherShowTime, float otherHideTime)
  {
    StopCoroutine("getPlatform");
    StopCoroutine("showRabbit");
    StopCoroutine("hideRabbit");

    otherTeleportComponent.StopCoroutine("getPlatform");
    otherTeleportComponent.StopCoroutine("hideRabbit");
    otherTeleportComponent.StopCoroutine("showRabbit");

    transform.position = gameManagerScript.platforms[otherPos1].position;
    // The partner stores this teleport's platform and this one stores the partner's, so each
    // points at the other's destination.
    otherTeleportComponent.targetPlatform = gameManagerScript.platforms[otherPos1].position;
    teleportPlatform.position = gameManagerScript.platforms[otherPos2].position;
    targetPlatform = gameManagerScript.platforms[otherPos2].position;

    // Faces the world origin, then zeroes the quaternion's x and z components, leaving only y and
    // w.
    newRotation = Quaternion.LookRotation(Vector3.zero - transform.position);
    newRotation.x = 0;
    newRotation.z = 0;
    transform.rotation = newRotation;
    Quaternion rabbitRotation = rabbit.transform.localRotation;
    rabbitRotation.y = 180;
    rabbit.transform.localRotation = rabbitRotation;
    Quaternion iconRotation = icon.transform.localRotation;
    iconRotation.y = 0;
    icon.transform.localRotation = iconRotation;

    otherNewRotation = Quaternion.LookRotation(Vector3.zero - teleportPlatform.position);
    otherNewRotation.x = 0;
    otherNewRotation.z = 0;
    teleportPlatform.rotation = otherNewRotation;

    Quaternion otherRabbitRotation = otherRabbit.transform.localRotation;
    otherRabbitRotation.y = 180;
    otherRabbit.transform.localRotation = otherRabbitRotation;
    Quaternion otherIconRotation = otherTeleportComponent.icon.transform.localRotation;
    otherIconRotation.y = 0;
    otherTeleportComponent.icon.transform.localRotation = otherIconRotation;

    gameObject.tag = defaultTag;
    otherTeleportComponent.gameObject.tag = defaultTag;

    rabbitAnimation.Play("pauseRabbit");
    otherRabbitAnimation.Play("pauseRabbit");
    iconAnimation.Play("Pause Icon");
    otherTeleportComponent.iconAnimation.Play("Pause Icon");
    // The partner's icon stays hidden until showRabbit reactivates it.
    otherTeleportComponent.icon.gameObject.SetActive(false);

    showTime = otherShowTime;
    hideTime = otherHideTime;

    // Show and hide run in sequence. For example, showTime 6 and hideTime 8 make the pair usable
    // from about 6 s to 14 s, plus the icon hide animation.
    yield return StartCoroutine("showRabbit");
    yield return StartCoroutine("hideRabbit");

    RabbitAnimPlaying = 0;

    StartCoroutine("getPlatform");
  }

  public virtual IEnumerator showRabbit()
  {
    yield return new WaitForSeconds(showTime);
    // This tag is the condition OnTriggerStay checks before teleporting.
    gameObject.tag = specialTag;
    otherTeleportComponent.gameObject.tag = specialTag;
    otherTeleportComponent.icon.gameObject.SetActive(true);

    rabbitAnimation.Play("showRabbit");
    otherRabbitAnimation.Play("showRabbit");
    iconAnimation.Play("Show Icon");
    otherTeleportComponent.iconAnimation.Play("Show Icon");
  }

  public virtual IEnumerator hideRabbit()
  {
    yield return new WaitForSeconds(hideTime);
    rabbitAnimation.Play("hideRabbit");
    otherRabbitAnimation.Play("hideRabbit");

    iconAnimation.Play("Hide Icon");
    otherTeleportComponent.iconAnimation.Play("Hide Icon");

    // Tags are cleared only after the icon hide animation, so the pair stays usable until it ends.
    yield return new WaitForSeconds(iconAnimation["Hide Icon"].length);

    otherTeleportComponent.icon.gameObject.SetActive(false);

    gameObject.tag = defaultTag;
    otherTeleportComponent.gameObject.tag = defaultTag;
  }

  public virtual IEnumerator OnTriggerStay(Collider other)
  {
    // Needs the Player's position to equal this teleport's exactly, and the tag to be "Specials".
    if (other.tag == "Player" && other.transform.position == transform.position && gameObject.tag == specialTag)
    {
      // Clearing both tags first keeps later trigger frames from teleporting again.
      gameObject.tag = defaultTag;
      otherTeleportComponent.gameObject.tag = defaultTag;

      rabbitAnimation.Stop();
      otherRabbitAnimation.Stop();
      iconAnimation.Stop();
      otherTeleportComponent.iconAnimation.Stop();

      // Counts the use in charRecs[5] only for a human player with isOverride set.
      if (((Player)other.GetComponent(typeof(Player))).isHuman && ((Player)other.GetComponent(typeof(Player))).isOverride)
        ((Player)other.GetComponent(typeof(Player))).charRecs[5] = ((Player)other.GetComponent(typeof(Player))).charRecs[5] + 1;

      if (AudioPlayer.isSoundOn)
        audioComponent.PlayOneShot(audioFX);

      // The main component restarts its own cycle; otherwise the partner, which owns the loop, is
      // stopped and restarted.
      if (mainControl)
      {
        StopCoroutine("getPlatform");
        StopCoroutine("hideRabbit");
        StopCoroutine("showRabbit");

        hitEffectComponent.gameObject.SetActive(false);
        hitEffectComponent.gameObject.SetActive(true);
        StartCoroutine(hitEffectComponent.on());

        // A zero hide delay makes hideRabbit play the hide animations at once.
        hideTime = 0;
        StartCoroutine(hideRabbit());

        playerScript = (Player)other.GetComponent(typeof(Player));
        // The player takes this teleport's targetPlatform, and its trail is cleared before the
        // position jump.
        playerScript.targetPlatform = targetPlatform;
        playerScript.playerAttack.fxTrail.Clear();
        other.transform.position = teleportPlatform.position;

        otherHitEffectComponent.gameObject.SetActive(false);
        otherHitEffectComponent.gameObject.SetActive(true);
        StartCoroutine(otherHitEffectComponent.on());

        // Waits two seconds before starting the next cycle.
        yield return new WaitForSeconds(2.0f);

        StartCoroutine("getPlatform");
      }
      else
      {
        otherTeleportComponent.StopCoroutine("getPlatform");
        otherTeleportComponent.StopCoroutine("hideRabbit");
        otherTeleportComponent.StopCoroutine("showRabbit");

        hitEffectComponent.gameObject.SetActive(false);
        hitEffectComponent.gameObject.SetActive(true);
        StartCoroutine(hitEffectComponent.on());

        otherTeleportComponent.hideTime = 0;
        StartCoroutine(otherTeleportComponent.hideRabbit());

        playerScript = (Player)other.GetComponent(typeof(Player));
        playerScript.targetPlatform = targetPlatform;
        playerScript.playerAttack.fxTrail.Clear();
        other.transform.position = teleportPlatform.position;

        otherHitEffectComponent.gameObject.SetActive(false);
        otherHitEffectComponent.gameObject.SetActive(true);
        StartCoroutine(otherHitEffectComponent.on());

        yield return new WaitForSeconds(2.0f);

        otherTeleportComponent.StartCoroutine("getPlatform");
      }
    }
  }

  public virtual void Main()
  {
  }
}
