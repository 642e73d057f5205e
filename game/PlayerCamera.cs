/*
 * Sets up and drives one player's split-screen view and HUD. LoadCamera runs first as a coroutine.
 * It places the camera in its slice of the screen, limits rendering to this player's layers and
 * applies the stage skybox, height limit and fog. The other methods are then called to refresh the
 * timer, goal count, countdown, ammo icons and tutorial hints. isUsedTutorials is written by the
 * attack and control code and read here to stop a hint's alert once that action has been used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class PlayerCamera : MonoBehaviour
{
    public GameManager gameManagerScript;

    [Header("Camera")]
    public int screenNum;
    public Player playerScript;
    public Camera playerCameraComponent;
	public Camera playerOverlapCameraComponent;
    public HighlightCamera highlightCamera;
	public CameraOrbit cameraOrbit;
    public Material[] skyboxes;
    public Skybox skybox;
    public GUINumbers[] guiNumbers;
    public GameObject guiHeader;
    public Canvas guiCanvas;

    [Header("Winner")]
    public Star star;
    public TextMesh labelTotalWins;

    [Header("Timer Counter")]
    public int countDownTimer;
    public Image imgTimerHead;
    public Image[] imgTimerColor;
    public Text[] labelTimerCounter;
    public Text[] labelTimerTotal;
    /// <summary>
    /// Last value drawn by TimerUpdate, used both to skip redraws and to tell a rising count from a
    /// falling one.
    /// </summary>
    private int prevTimerNum = new int();

    [Header("Frame")]
    public GameObject guiBoarder;
    public GUIPosition[] guiBoarderPositions;
    public Image boarderHighlight;

    [Header("Goal")]
    public GUIAtlas imgGoal;

    [Header("Shield")]
    public GUIAtlas imgBlock;

    [Header("Ammo")]
    public GameObject imgPointerPrefab;
    public GameObject[] imgPointers;
    public GameObject[] pointerRots;
    public GameObject parentPointer;
    public Image[] imgWeaponsInactive;
    public Image[] imgWeapons;
    public Sprite[] weaponSprites;

    public int ammoLength;

    [Header("Evo")]
    public Image imgEvoFill;
    public Color[] evoFillColors;

    [Header("Tutorial")]
    public GameObject[] tutorials;
    public Animation[] animTutorials;
    public GUIAtlas[] imgTutorials;
    private GUIAtlas imgTutorial;
    /// <summary>
    /// One flag per hint, indexed by imgTutorialIndex; once a flag is set, UpdateTutorial stops
    /// that hint's alert animation.
    /// </summary>
    public bool[] isUsedTutorials = new bool[6];

	public GameObject joinParent;
    public GameObject joinIcon;
    public GUINumbers recoverNumber;

    [Header("Online")]
    public GUIAvatar playerAvatar;
	public OnlinePlayerMessage onlinePlayerMessage;

    public virtual void UpdateColors(Color inColor)
    {
        // The four timer layers are tinted from one color: base, darker at 0.6, brightened at 3.0
        // for the marker TimerUpdate draws ahead of a rising count, and 0.8 for the limit bar.
        imgTimerColor[0].color = inColor * 1.0f;
        imgTimerColor[1].color = inColor * 0.6f;
        imgTimerColor[2].color = inColor * 3.0f;
        imgTimerColor[3].color = inColor * 0.8f;
        // Multiplying a Color by a float also scales alpha, so alpha is set back to 1 to keep this
        // layer opaque.
        imgTimerColor[3].color = new Color(imgTimerColor[3].color.r, imgTimerColor[3].color.g, imgTimerColor[3].color.b, 1);
        boarderHighlight.color = inColor;
    }

    public virtual IEnumerator LoadCamera(int inNum, GameManager inGameManager)
    {
        // Must run before the per-frame updates, which read the gameManagerScript and screenNum
        // set here.
        screenNum = inNum;
        gameManagerScript = inGameManager;

        // initial values
        cameraOrbit.panningSpeed = 3;
        cameraOrbit.orbitSpeed = 7;
        cameraOrbit.zoomSpeed = 1.5f;
        cameraOrbit.targetSpeed = 1.5f;
        cameraOrbit.zoomDist = -11;
        cameraOrbit.zoomEnabled = false;
        cameraOrbit.targetEnabled = false;
        cameraOrbit.upperLimit = 4;

        // apply stage data
        if (gameManagerScript.globalStageSelect >= 0)
        {
            // apply skybox
            skybox.material = skyboxes[gameManagerScript.globalStageSelect];

            // apply limits
            cameraOrbit.lowerLimit = GameData.stagesLowerLimits[gameManagerScript.globalStageSelect];

            // apply fog
            // we need to wait until stageNames is loaded in the GameManager
            while (GameData.stageNames == null)
                yield return null;
            // Fog distances come from per-stage arrays indexed like the skyboxes and are read only
            // after stageNames is loaded. With a negative stage selection the whole block is
            // skipped, skybox and lower limit included.
            RenderSettings.fogStartDistance = (float)GameData.stagesFogStarts[gameManagerScript.globalStageSelect];
            RenderSettings.fogEndDistance = (float)GameData.stagesFogEnds[gameManagerScript.globalStageSelect];
        }

        // display time limit
        labelTimerTotal[0].text = labelTimerTotal[1].text = "/" + gameManagerScript.globalTimeLimit;
        // show border
        guiBoarder.SetActive(true);

        // name player camera
        gameObject.name = "Player_Camera " + screenNum;

        // pass screen number to the camera orbit
        cameraOrbit.screenNum = screenNum;

        //Index cameras
        playerCameraComponent.rect = new Rect((1.0f / gameManagerScript.globalScreenCount) * screenNum, 0, 1.0f / gameManagerScript.globalScreenCount, 1);
        // The view is one vertical strip of width 1/screenCount; with 2 screens, screen 1 gets x
        // 0.5 and width 0.5. The main camera adds this player's layer to whatever it already
        // renders.
        playerCameraComponent.cullingMask |= (1 << LayerMask.NameToLayer("Player" + screenNum));
		
		playerOverlapCameraComponent.rect = playerCameraComponent.rect;
		// The overlap camera shares the strip but renders only this player's mesh layer and player
		// layer, because its mask is replaced rather than added to.
		playerOverlapCameraComponent.cullingMask =	(1 << LayerMask.NameToLayer("PlayerMesh" + screenNum));
		playerOverlapCameraComponent.cullingMask += (1 << LayerMask.NameToLayer("Player" + screenNum));
		
		
        // Puts the whole camera rig, HUD included, on this player's layer, so it is drawn by
        // cameras whose mask holds that layer, such as the two set up above.
        ToolsX.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Player" + screenNum));

        // show icon head only for king of the hill gameMode
        imgTimerHead.gameObject.SetActive(gameManagerScript.globalGameMode == gameMode.King);

        // set texture atlas
        if (gameManagerScript.globalGameType == gameType.PracticeShield || gameManagerScript.globalGameType == gameType.PracticeShoot)
            imgGoal.LoadAtlas(GUIAtlas.goalStar);
        else
            imgGoal.LoadAtlas(GUIAtlas.goalPeak);
    }

    public virtual void LoadTutorial(int inNum)
    {
        // assign controller icons
        if (GamepadX.CheckController(inNum))
        {
            // With no controller the tutorial panel is hidden, but UpdateTutorial(1) below still
            // runs for its colors and animations.
            tutorials[0].transform.parent.gameObject.SetActive(true);
            foreach (GUIAtlas guiTutorial in imgTutorials)
            {
                guiTutorial.gameObject.SetActive(true);
                // Swaps each hint icon to the art for the detected controller type.
                GamepadX.CustomIcon(guiTutorial, (controllerIndex)GamepadX.GetController(inNum));
            }
        }
        else
            tutorials[0].transform.parent.gameObject.SetActive(false);

        // Starts on entry 1, the one whose case in UpdateTutorial drives the Attack, Skill and
        // Shield hints.
        UpdateTutorial(1);
    }

    public virtual void UpdateTutorial(int inNum)
    {
        // set colors for tutorial mat
        RazerX.TutorialControlColor(screenNum, inNum);

        // check if tutorials array has valid number and activate
        if (inNum >= 0)
            ToolsX.SingleObjectToggle(tutorials[inNum], tutorials, true);
        else
            ToolsX.ToggleAllObjects(tutorials, false);
        // The Action icon is hidden on every call, even after LoadTutorial has shown all icons.
        imgTutorials[(int)imgTutorialIndex.Action].gameObject.SetActive(false);

        // update tutorial according to tutorial and action
        if (gameManagerScript.globalGameType != gameType.PracticeShoot)
        {
            // Entry 0 covers Dismount and Shoot, and entry 1 covers Attack, Skill and Shield.
            // Other entries touch no animation, and in PracticeShoot none are touched. Each hint
            // plays ButtonAlert until its isUsedTutorials flag is set; after that it is rewound
            // and stopped so it rests on its first frame.
            switch (inNum)
            {
                case 0:
                    if (!isUsedTutorials[(int)imgTutorialIndex.Dismount])
                        animTutorials[(int)imgTutorialIndex.Dismount].Play("ButtonAlert");
                    else
                    {
                        animTutorials[(int)imgTutorialIndex.Dismount].Rewind();
                        animTutorials[(int)imgTutorialIndex.Dismount].Stop();
                    }
                    if (!isUsedTutorials[(int)imgTutorialIndex.Shoot])
                        animTutorials[(int)imgTutorialIndex.Shoot].Play("ButtonAlert");
                    else
                    {
                        animTutorials[(int)imgTutorialIndex.Shoot].Rewind();
                        animTutorials[(int)imgTutorialIndex.Shoot].Stop();
                    }
                    break;
                case 1:
                    if (!isUsedTutorials[(int)imgTutorialIndex.Attack])
                        animTutorials[(int)imgTutorialIndex.Attack].Play("ButtonAlert");
                    else
                    {
                        animTutorials[(int)imgTutorialIndex.Attack].Rewind();
                        animTutorials[(int)imgTutorialIndex.Attack].Stop();
                    }
                    if (!isUsedTutorials[(int)imgTutorialIndex.Skill])
                        animTutorials[(int)imgTutorialIndex.Skill].Play("ButtonAlert");
                    else
                    {
                        animTutorials[(int)imgTutorialIndex.Skill].Rewind();
                        animTutorials[(int)imgTutorialIndex.Skill].Stop();
                    }
                    if (!isUsedTutorials[(int)imgTutorialIndex.Shield])
                        animTutorials[(int)imgTutorialIndex.Shield].Play("ButtonAlert");
                    else
                    {
                        animTutorials[(int)imgTutorialIndex.Shield].Rewind();
                        animTutorials[(int)imgTutorialIndex.Shield].Stop();
                    }
                    break;
            }
        }
    }

    public virtual void ShowShootTarget(bool inBool)
    {
        // The mask is changed by addition and subtraction rather than bit operations, so calls
        // must alternate true and false; two adds in a row would carry into a different layer bit.
        if (inBool)
            playerCameraComponent.cullingMask += 1 << LayerMask.NameToLayer("ShootTarget");
        else
            playerCameraComponent.cullingMask -= 1 << LayerMask.NameToLayer("ShootTarget");
    }

    public virtual void GenerateAmmoPointer(int inNum)
    {
        // ammoLength is set before HideAmmo, which hides that many weapon slots, so imgWeapons and
        // imgWeaponsInactive need at least inNum entries.
        ammoLength = inNum;
        imgPointers = new GameObject[ammoLength];
        pointerRots = new GameObject[ammoLength];

        HideAmmo();
        // draw pointers relative to the number of weapons
        for (int a = 0; a < ammoLength; a++)
        {
            //generate parent rotation holder
            pointerRots[a] = new GameObject("pointer");
            // Each pointer hangs under its own empty holder at the parent's origin, so turning a
            // holder swings its pointer around that point.
            pointerRots[a].transform.parent = parentPointer.transform;
            pointerRots[a].transform.localPosition = Vector3.zero;

            // generate pointer
            imgPointers[a] = (GameObject)Instantiate(imgPointerPrefab, Vector3.zero, Quaternion.identity);
            imgPointers[a].transform.parent = pointerRots[a].transform;
            Vector3 pointerAngles = imgPointers[a].transform.localEulerAngles;
            // y is set to 180 and then z to 180, each written on top of the angles read back after
            // the previous write.
            pointerAngles.y = 180;
            imgPointers[a].transform.localEulerAngles = pointerAngles;
            pointerAngles = imgPointers[a].transform.localEulerAngles;
            pointerAngles.z = 180;
            imgPointers[a].transform.localEulerAngles = pointerAngles;
            // Placed 2 units out along the holder's z, on this player's layer so it shows only
            // where that layer is drawn.
            imgPointers[a].transform.localPosition = new Vector3(0, 0, 2);
            imgPointers[a].layer = LayerMask.NameToLayer("Player" + screenNum);
        }
    }

    // update ammo images when a weapon is assigned
    public virtual void AmmoChange(int inNum, int inWeapon)
    {
        // set ammo
        imgWeapons[inNum].gameObject.SetActive(true);
        // The filled image and the inactive image get the same sprite; AmmoReload then fills the
        // active one completely.
        imgWeaponsInactive[inNum].gameObject.SetActive(true);
        imgWeapons[inNum].sprite = weaponSprites[inWeapon];
        imgWeaponsInactive[inNum].sprite = weaponSprites[inWeapon];

        AmmoReload(inNum);
    }

    //update ammo HUD images when resetting
    public virtual void AmmoReload(int inNum)
    {
        imgWeapons[inNum].fillAmount = 1.0f;
    }

    public virtual void HideAmmo()
    {
        // hide ammo icons
        for (int a = 0; a < ammoLength; a++)
        {
            // Uses the current ammoLength, so it hides only as many slots as the last
            // GenerateAmmoPointer asked for.
            imgWeapons[a].gameObject.SetActive(false);
            imgWeaponsInactive[a].gameObject.SetActive(false);
        }
    }

    // update the ammo fill while the bullet is launched
    public virtual IEnumerator AmmoUpdate(int inNum, ShootBullet inBullet)
    {
        while (inBullet.isLaunched)
        {
            // The fill drains as the bullet travels: at normalisedDist 0.25 the icon shows 0.75.
            // The loop ends when isLaunched turns false and leaves the last value, which
            // AmmoReload later refills.
            imgWeapons[inNum].fillAmount = 1 - inBullet.normalisedDist;
            yield return null;
        }
    }

    public virtual void GoalUpdate(int inCount)
    {
        // Kept within 0 to 999999 before display, so negatives show as 0.
        inCount = Mathf.Clamp(inCount, 0, 999999);
        guiNumbers[0].UpdateNumbers(inCount);
    }

    //update player numbers in GUI
    public virtual void TimerUpdate(int inNum, int inLimit)
    {
        // Redraws only when the value differs from the last one drawn.
        if (inNum != prevTimerNum)
        {
            // Clamped to 0..globalTimeLimit, and the clamped value is what prevTimerNum stores.
            inNum = Mathf.Clamp(inNum, 0, gameManagerScript.globalTimeLimit);

            labelTimerCounter[0].text = labelTimerCounter[1].text = inNum.ToString();
            float tempFillAmount = (float)inNum;
            float tempTimeLimit = (float)inLimit;
            float tempTimeMax = (float)gameManagerScript.globalTimeLimit;
            // Fills are fractions of the global limit. With limit 60, a count of 30 fills layer 0
            // to 0.5, and inLimit 45 fills layer 3 to 0.75.
            imgTimerColor[0].fillAmount = tempFillAmount / tempTimeMax;
            imgTimerColor[3].fillAmount = tempTimeLimit / tempTimeMax;
            // On a rise, layer 2 sits 0.03 ahead of layer 0 (0.53 in that example); on a fall, or
            // at 0, it is emptied.
            if (inNum > 0 && inNum > prevTimerNum)
                imgTimerColor[2].fillAmount = (tempFillAmount / tempTimeMax) + 0.03f;
            else
                imgTimerColor[2].fillAmount = 0;
        }

        prevTimerNum = inNum;
    }

    public virtual void CountDownUpdate(int inTime)
    {
        countDownTimer = inTime;
        // The countdown digits show only for values 1 to 10; 0, negatives and larger values hide
        // their parent.
        if (inTime <= 10 && inTime > 0)
        {
            if (!guiNumbers[1].transform.parent.gameObject.activeSelf)
                guiNumbers[1].transform.parent.gameObject.SetActive(true);
            guiNumbers[1].UpdateNumbers(inTime);
        }
        else
            guiNumbers[1].transform.parent.gameObject.SetActive(false);
    }
}
