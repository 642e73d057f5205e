/*
 * Runs the play-mode side menu. Enabling it plays the show animation and selects its first child
 * one frame later. A press plays a sound, waits for the hide animation, then acts on the button's
 * name. Local and Online set the manager's global game type before opening the mode or online
 * character menu. Practice opens the practice character menu and leaves the type as it was.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class PlayMenu : MonoBehaviour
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
        // Waits the clip length so the next menu opens only after the hide animation ends.
        yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
    }
 
    public void OnClick(Button inButton)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);

        switch (inButton.gameObject.name)
        { 
            case "Btn Exit":
                // "Btn Exit" only plays the press sound; it neither closes this menu nor opens
                // another.
                return;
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
            case "Btn Local":
                mainManager.globalGameType = gameType.Local;
                mainManager.MenuOpen(menuIndex.Mode);
                break;
            case "Btn Online":
                mainManager.globalGameType = gameType.Online;
                mainManager.MenuOpen(menuIndex.OnlineCharacter);
                break;
            case "Btn Practice":
                mainManager.MenuOpen(menuIndex.PracticeCharacter);
                break;
        }
    }
}
