/*
 * Drives the front-end menus. It keeps a history of opened menu indices in a static array and
 * shows one menu object at a time. It tells MenuCamera where to point, and it turns gamepad
 * presses into UI clicks and back steps. Start rebuilds the history from a saved "Menu" preference
 * when the static array still holds entries; otherwise it begins at Main. MenuOpen pushes onto the
 * history and MenuBack pops from it. StartGame copies the chosen settings into GameData before
 * loading a scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class MainManager : MonoBehaviour
{
    public EventSystem eventSystem;

    private AnalyticsX analyticsX;
    [Header("Menus")]
    public GameObject[] menus;

    [Header("Global Variables")]
    public gameType globalGameType;
    public gameMode globalGameMode;
    public int globalCharCount = 4;
    public string[] globalCharTypes;
    public int globalScreenCount = 4;
    public int globalStageSelect;
    public int globalTimeLimit = 30;

    public int currentMenu;
    [NonSerialized]
    public static int[] prevMenus;
    public int[] prevMenu;
    /// <summary>
    /// Set while a Start-button back step waits for the hide animation, so the coroutines that
    /// Update starts each frame do not begin another back step.
    /// </summary>
    private bool isBack;
    /// <summary>
    /// False when the menu being opened sits just below the top of the history, that is, when
    /// stepping back.
    /// </summary>
    public bool isNext = true;
    public bool isInputEnabled = true;

    public Animation animComponent;

    [Header("Camera Settings")]
    public Material mainSkybox;
    private MenuCamera menuCamera;

    public void Awake()
    {
        eventSystem = (EventSystem)FindObjectOfType(typeof(EventSystem));
        menuCamera = (MenuCamera)FindObjectOfType(typeof(MenuCamera));
        // menus must be non-empty; UserInput reads the HideSideMenu clip length from this first
        // menu's Animation.
        animComponent = (Animation)menus[0].GetComponent(typeof(Animation));
    }

    public void Start()
    {
        LanguageX.LoadLanguage();
        LanguageX.UpdateAllChildLabels(gameObject);
        StartCoroutine(GamepadX.DetectJoysticks(true));

        RazerX.ShowMenuControls();

        if (PlayerPrefs.HasKey("Menu") && prevMenus != null && prevMenus.Length > 0)
        {
            int menuState = PlayerPrefs.GetInt("Menu");
            int iter = 0;
            for (int j = 0; j < prevMenus.Length; j++)
            {
                // Scans from the newest entry backwards. With history [0, 1, 2] and a saved menu
                // of 1, the match comes at j = 1, so iter = 2 (the match and everything after it)
                // is passed to RemoveLastFromIntArray before MenuOpen pushes 1 again.
                if (prevMenus[prevMenus.Length - 1 - j] == menuState)
                {
                    iter = j + 1;
                    break;
                }
            }
            prevMenus = ToolsX.RemoveLastFromIntArray(prevMenus, iter);
            MenuOpen((menuIndex)menuState);
            // Once the key is removed, a later Start without a newly saved menu clears the history
            // and opens Main.
            PlayerPrefs.DeleteKey("Menu");
        }
        else
        {
            prevMenus = new int[0];
            MenuOpen(menuIndex.Main);
        }

        StartCoroutine(PlayIntroMusic());
        PhotonX.isJoinAvailable = true;

        if (!analyticsX)
            analyticsX = (AnalyticsX)FindObjectOfType(typeof(AnalyticsX));
        if (analyticsX)
            StartCoroutine(analyticsX.Send());
    }

    public void MenuOpen(menuIndex inMenu)
    {
        // Example: with history [Main, Play], opening Main gives isNext false, because Main is
        // second from the top.
        if (prevMenus != null && prevMenus.Length > 1)
            isNext = !(prevMenus[prevMenus.Length - 2] == (int)inMenu);
        else
            isNext = true;
        menuCamera.MenuOpen(inMenu);
        // The push comes after the isNext check, so that check compares against the history as it
        // was before this call.
        prevMenus = ToolsX.AddToIntArray(prevMenus, (int)inMenu);
        // Arrays are references, so prevMenu and prevMenus now share one array.
        prevMenu = prevMenus;
        currentMenu = (int)inMenu;
        ToolsX.SingleObjectToggle(menus[(int)inMenu], menus, true);
    }

    public IEnumerator PlayIntroMusic()
    {
        AudioPlayer.PlaySound((int)soundIndex.GoatPunks);
        yield return new WaitForSeconds(1);
        AudioPlayer.PlayMusic((int)musicIndex.Main, true, AudioPlayer.defaultVolume);
    }

    public void MenuBack()
    {
        if (prevMenus.Length > 1)
        {
            // Worked case with history [A, B]: MenuOpen(A) sees A second from the top, sets isNext
            // false and pushes to make [A, B, A]. Dropping the last two then leaves [A]. With
            // fewer than two entries nothing happens.
            MenuOpen((menuIndex)prevMenus[prevMenus.Length - 2]);
            prevMenus = ToolsX.RemoveLastFromIntArray(prevMenus, 2);
            prevMenu = prevMenus;
        }
    }

    public IEnumerator StartGame()
    {
        StartCoroutine(AudioPlayer.FadeMusic(-1));
        RazerX.TutorialControlColor(0, -1);

        GameData.charTypes = globalCharTypes;
        GameData.charCount = globalCharCount;
        GameData.screenCount = globalScreenCount;
        GameData.gameMode = globalGameMode;
        GameData.gameType = globalGameType;
        GameData.timeLimit = globalTimeLimit;
        PlayerPrefs.SetInt("StageSelect", globalStageSelect);
        TalleyX.ResetWinsTalley(); // reset all the talley marks
        GC.Collect();
        // Garbage is collected and unused assets unloaded before the scene changes.
        yield return Resources.UnloadUnusedAssets();

        // Random.value lies in [0, 1], so about one start in three goes straight to MiniGame, and
        // only once TutorialsComplete has been saved. Every other start loads Tutorial with
        // playTutorial set to -1.
        if (0.33f > UnityEngine.Random.value && PlayerPrefs.HasKey("TutorialsComplete"))
            SceneManager.LoadScene("MiniGame");
        else
        {
            TutorialManager.playTutorial = -1;
            SceneManager.LoadScene("Tutorial");
        }
    }

    public void Update()
    {
        // A new UserInput coroutine starts every frame; most finish at once, and isBack stops a
        // pending back step from being repeated.
        StartCoroutine(UserInput());
    }

    public IEnumerator UserInput()
    {
        if (isInputEnabled)
        {
            // The Local and OnlineCharacter menus get no Bottom-button press from here.
            if (currentMenu != (int)menuIndex.Local && currentMenu != (int)menuIndex.OnlineCharacter)
            {
                if (GamepadX.GetAllButtonUp(buttonIndex.Bottom) && eventSystem.currentSelectedGameObject)
                {
                    Button menuButton = (Button)eventSystem.currentSelectedGameObject.GetComponent(typeof(Button));
                    Toggle menuToggle = (Toggle)eventSystem.currentSelectedGameObject.GetComponent(typeof(Toggle));

                    // While GamepadMapping is detecting, the button named Btn Settings Gamepad
                    // Clear is the only button the pad can still click.
                    if (menuButton && menuButton.interactable)
                        if (!GamepadMapping.isDetecting || menuButton.gameObject.name == "Btn Settings Gamepad Clear")
                            menuButton.onClick.Invoke();

                    if (menuToggle && menuToggle.interactable && !GamepadMapping.isDetecting)
                        menuToggle.isOn = !menuToggle.isOn;

                }
            }

            // The Main menu has no back step through Start.
            if (currentMenu != (int)menuIndex.Main)
            {
                if (GamepadX.GetAllButtonUp(buttonIndex.Start) && !GamepadMapping.isDetecting && !isBack)
                {
                    isBack = true;

                    // Close is sent by name to the current menu object. The wait then matches the
                    // HideSideMenu clip before stepping back.
                    menus[currentMenu].SendMessage("Close");

                    yield return new WaitForSeconds(animComponent["HideSideMenu"].length);

                    MenuBack();

                    isBack = false;
                }
            }
        }
    }
}
