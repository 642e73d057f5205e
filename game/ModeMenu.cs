/*
 * Runs the game-mode side menu. When enabled it animates in and selects its first child. On a
 * click it waits for the hide animation, records the chosen mode on MainManager, then opens the
 * next menu based on the game type already chosen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ModeMenu : MonoBehaviour
{
    MainManager mainManager;
    Animation animComponent;

    public void Awake()
    {
        mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
        animComponent = (Animation)GetComponent(typeof(Animation));
    }

    public void OnEnable()
    {
        StartCoroutine(Open());
    }

    public IEnumerator Open()
    {
        animComponent.Play("ShowSideMenu");
        // Selection is cleared now and set to the first child one frame later, so gamepad focus
        // starts at the top entry after the menu is enabled.
        mainManager.eventSystem.SetSelectedGameObject(null);
        yield return null;
        mainManager.eventSystem.SetSelectedGameObject(transform.GetChild(0).gameObject);
    }

    public IEnumerator Close()
    {
        animComponent.Play("HideSideMenu");
        yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
    }

    public void OnClick (Button inButton)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);

        string thisObject = inButton.gameObject.name;
        // Btn Exit only plays the press sound here.
        if (thisObject == "Btn Exit")
            return;

        StartCoroutine(MenuOpen(inButton));
    }

    public IEnumerator MenuOpen(Button inButton)
    {
        yield return StartCoroutine(Close());

        string thisObject = inButton.gameObject.name;
        // Back resets globalGameType to None, so the routing below opens nothing after MenuBack.
        if (thisObject == "Btn Back")
        {
            mainManager.globalGameType = gameType.None;
            mainManager.MenuBack();
        }
        else if (thisObject == "Btn King")
            mainManager.globalGameMode = gameMode.King;
        else if (thisObject == "Btn Treasure")
            mainManager.globalGameMode = gameMode.Treasure;
        else if (thisObject == "Btn Capture")
            mainManager.globalGameMode = gameMode.Capture;
        else if (thisObject == "Btn Team")
            mainManager.globalGameMode = gameMode.Team;
        else if (thisObject == "Btn Survival")
            mainManager.globalGameMode = gameMode.Survival;

        gameType thisType = mainManager.globalGameType;
        // Local loads stage achievements and then opens Difficulty. Online opens Online, and any
        // other type stops here.
        if (thisType == gameType.Local)
        {
            StageAchievements.Load();
            mainManager.MenuOpen(menuIndex.Difficulty);
        }
        else if (thisType == gameType.Online)
            mainManager.MenuOpen(menuIndex.Online);
    }
}
