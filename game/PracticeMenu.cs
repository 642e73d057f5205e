/*
 * Runs the practice menu, which opens like the other side menus. The two practice buttons fill the
 * manager's global match settings and start a game at once, without closing the menu first. Any
 * other button waits for the hide animation, and only Back then acts, going to the previous menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class PracticeMenu : MonoBehaviour
{
    private MainManager mainManager;
    private Animation animComponent; 

    public void Awake()
    {
        mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
        animComponent = (Animation)this.GetComponent(typeof(Animation));
    }

    public void OnEnable()
    {
        StartCoroutine(Open());
    }

    public IEnumerator Open()
    {
        animComponent.Play("ShowSideMenu");

        mainManager.eventSystem.SetSelectedGameObject(null);
        yield return null;
        mainManager.eventSystem.SetSelectedGameObject(this.transform.GetChild(0).gameObject);
    }

    public IEnumerator Close()
    {
        animComponent.Play("HideSideMenu");
        yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
    }
 
    public void OnClick(Button inButton)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);

        switch (inButton.gameObject.name)
        { 
            case "Btn Shot Practice":
            {
                // Shot practice uses King mode, a 60 time limit, stage 0 and one screen.
                mainManager.globalGameMode = gameMode.King;
                mainManager.globalGameType = gameType.PracticeShoot;

                mainManager.globalTimeLimit = 60;
                mainManager.globalStageSelect = 0;
                mainManager.globalScreenCount = 1;

                // Six characters match the six type entries: one Human against five NPCs.
                mainManager.globalCharCount = 6;
                mainManager.globalCharTypes = new string[] {"Human", "NPC", "NPC", "NPC", "NPC", "NPC"};

                StartCoroutine(mainManager.StartGame());
            }
            break;
            case "Btn Shield Practice":
            {
                // Shield practice uses the same mode, time, stage and screen values as shot
                // practice.
                mainManager.globalGameMode = gameMode.King;
                mainManager.globalGameType = gameType.PracticeShield;

                mainManager.globalTimeLimit = 60;
                mainManager.globalStageSelect = 0;
                mainManager.globalScreenCount = 1;
                // Two characters are used, and the type list puts Human and Boss in the first two
                // slots.
                mainManager.globalCharCount = 2;

                mainManager.globalCharTypes = new string[] {"Human", "Boss", "None", "None"};

                StartCoroutine(mainManager.StartGame());
            }
            break;
            default:
                StartCoroutine(MenuOpen(inButton));
                break;
        }
    }

    public IEnumerator MenuOpen(Button inButton)
    {
        yield return StartCoroutine(Close());

        switch (inButton.gameObject.name)
        { 
            case "Btn Back":
                mainManager.MenuBack();
            break;
        }
    }
}
