/*
 * Drives a charged attack for one player. While the player stands still, the attack button starts
 * a timed power-up count, and the next move spends that count. Two levels give a faster dash.
 * Three or more give a dash with doubled jump and a trail, then a leap toward the furthest
 * platform once the player stops. AttackTrailUpdate runs AttackUpdate before TrailUpdate each
 * time. TrailOn and TrailOff bracket the trail, and AttackOff clears the charge flags and charge
 * effects. State is shared with the Player through its speed, jump, isAttacking and isMoving
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAttack : MonoBehaviour
{
    public Player playerScript;
    public GameObject fxAttack;
    public GameObject fxAttackPowerUp;
    public GameObject fxAttackPowered;
    /// <summary>
    /// Start and end points of a three-level dash, kept until the player stops so
    /// FindFurthestPlatform can use both.
    /// </summary>
    private Vector3 powerUpPlatformPrevious;
    private Vector3 powerUpPlatformCurrent;
    private float powerUpTime;
    private bool isAttackPoweringUp = false;
    private bool isAttackDoubleStep = false;
    private int powerUpCount = 0;
    /// <summary>
    /// Stops a held button from restarting the charge: it only becomes true again on a still frame
    /// where the attack input is off.
    /// </summary>
    private bool isAttackReleased = true;
    public bool isActive = false;

    private float trailTime;

    public TrailRenderer fxTrail;
    public Material[] trailMaterials;
    public float AttackTrailLength;
    public int hitCount;

    public virtual void LoadTrail(int inScreenNum)
    {
        fxTrail.material = trailMaterials[inScreenNum];
    }

    public virtual void AttackOff()
    {
        // Undoes the doubling that a three-level release applies to jump.
        playerScript.jump = playerScript.jumpReset;
        powerUpCount = 0;
        fxAttack.SetActive(false);
        fxAttackPowerUp.SetActive(false);
        fxAttackPowered.SetActive(false);
        isAttackPoweringUp = false;
        isAttackDoubleStep = false;
        isAttackReleased = true;
        isActive = false;
    }

    public virtual void AttackTrailUpdate()
    {
        AttackUpdate();
        TrailUpdate();
    }

    public virtual void AttackUpdate()
    {
        if (!playerScript.isOnGoal)
        {
            if (!playerScript.isMoving)
            {
                // start powering up when attack button is pressed
                if (playerScript.isAttack)
                {
                    if (!isAttackPoweringUp && isAttackReleased)
                    {
                        isAttackReleased = false;
                        isAttackPoweringUp = true;
                        // Backdating by 0.25 s makes the first count arrive 0.25 s sooner than the
                        // ones after it.
                        powerUpTime = Time.time - 0.25f;
                        powerUpCount = 0;
                        powerUpPlatformPrevious = transform.position;
                        playerScript.attackHitCount = 0;
                    }
                }
                else
                    isAttackReleased = true;

                // count number of attack power ups
                if (isAttackPoweringUp && Time.time > powerUpTime + (1 - (playerScript.charStats[(int)statsIndex.Charge]/10f)))
                {
                    // The gap between counts is 1 - Charge/10 seconds. With Charge 5 that is 0.5
                    // s, so counts land 0.25 s, 0.75 s and 1.25 s after pressing. Counting goes on
                    // while the player stands still, whether or not the button is still held.
                    powerUpTime = Time.time;
                    powerUpCount++;
                    isActive = powerUpCount >= 2;
                    // Only the first three counts replay the effect and sound, with pitch rising
                    // 0.8, 1.0, 1.2.
                    if (powerUpCount <= 3)
                    {
                        fxAttackPowerUp.SetActive(false);
                        fxAttackPowerUp.SetActive(true);
                        playerScript.PlayAudio((int)audioGoatIndex.ChargeUp, (0.2f * powerUpCount) + 0.6f);
                    }
                    if (powerUpCount >= 3)
                        fxAttackPowered.SetActive(true);
                }

                // enable double step
                if (isAttackDoubleStep)
                {
                    // Runs on the first still frame after a three-level dash, when both the charge
                    // start and the dash target are known.
                    playerScript.FindFurthestPlatform(powerUpPlatformCurrent, powerUpPlatformPrevious);
                    isAttackDoubleStep = false;
                    playerScript.PlayAudio((int)audioGoatIndex.AttackRelease, 1);
                    TutorialManager.Counter("Attack", 5);
                    if(playerScript.playerCameraScript)
                        playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Attack] = true;
                }
                else
                {
                    // Not in a double step, so any earlier attack is over and speed goes back to
                    // the boost value.
                    playerScript.isAttacking = false;
                    playerScript.speed = playerScript.speedBoost;
                }
            }
            else{
                // Moving while charged releases the charge; with fewer than two counts the release
                // does nothing else.
                if (isAttackPoweringUp)
                {
                    isAttackPoweringUp = false;
                    fxAttackPowered.SetActive(false);
                    if(powerUpCount >= 3)
                    {
                        powerUpPlatformCurrent = playerScript.targetPlatform;
                        fxAttack.SetActive(false);
                        fxAttack.SetActive(true);
                        TrailOn();
                        playerScript.speed = playerScript.speedBoost + 15;
                        // Doubled from its current value; AttackOff and TrailUpdate restore
                        // jumpReset.
                        playerScript.jump = playerScript.jump * 2;
                        isAttackDoubleStep = true;
                        playerScript.isAttacking = true;
                    }
                    else if (powerUpCount == 2)
                    {
                        // A two-level dash clears isActive, which reaching a count of two had set.
                        isActive = false;
                        fxAttack.SetActive(false);
                        fxAttack.SetActive(true);
                        playerScript.isAttacking = true;
                        playerScript.speed = playerScript.speedBoost + 5;
                    }
                }
            }
        }
    }

    public virtual void TrailUpdate()
    {
        if(AttackTrailLength != 0)
        {
            // A trail lasts 0.5 s from TrailOn, or until the player reaches the goal, and then
            // speed and jump are restored.
            if( playerScript.isOnGoal || Time.time > trailTime + 0.5f)
            {
                TrailOff();
                playerScript.speed = playerScript.speedBoost;
                playerScript.jump = playerScript.jumpReset;
            }
        }

        // Trail time eases toward twice the trail length at 3 per second, so length 1 aims at 2 s
        // and gets there in about 0.67 s. After TrailOff the target is 0, so the trail shrinks
        // instead of cutting off.
        fxTrail.time = Mathf.MoveTowards(fxTrail.time, AttackTrailLength * 2, Time.deltaTime * 3);

        // The object stays shown while time is above 0, so one hidden by TrailOff is shown again
        // until its time has run down to 0.
        if(fxTrail.time == 0)
        {
            if(fxTrail.gameObject.activeSelf)
                fxTrail.gameObject.SetActive(false);
        }
        else if(!fxTrail.gameObject.activeSelf)
        {
            fxTrail.gameObject.SetActive(true);
        }
    }

    public virtual void TrailOn()
    {
        trailTime = Time.time;
        // Each call lengthens the trail by one. Width is half the length, capped at 1.5, so length
        // 1 gives 0.5 and length 3 or more gives 1.5.
        AttackTrailLength += 1;
        fxTrail.startWidth = Mathf.Clamp(AttackTrailLength/2, 0, 1.5f);
        fxTrail.endWidth = Mathf.Clamp(AttackTrailLength / 2, 0, 1.5f);
    }

    public virtual void TrailOff()
    {
        trailTime = 0;
        AttackTrailLength = 0;
        fxTrail.gameObject.SetActive(false);
        isActive = false;
    }
}
