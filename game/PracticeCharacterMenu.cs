/*
 * Runs the practice character menu. Opening shows the side menu and activates the character
 * selector, then waits until the selector reports it is loaded. It then fills the single avatar
 * with the local Steam picture and the stored username. Closing or disabling deactivates the
 * selector again. Every press closes the menu first, then Back returns and Next opens the practice
 * menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Steamworks;

[System.Serializable]
public class PracticeCharacterMenu : MonoBehaviour
{
    private MainManager mainManager;
    private Animation animComponent; 

    public CharacterSelect characterSelect;
    public GUIAvatar playerAvatar;

    public void Awake()
    {
        mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
        animComponent = (Animation)this.GetComponent(typeof(Animation));
    }

    public void OnEnable()
    {
        StartCoroutine(Open());
    }

    public void OnDisable()
    {
        characterSelect.gameObject.SetActive(false);
    }
	
    public IEnumerator Open()
    {
        animComponent.Play("ShowSideMenu");

        characterSelect.gameObject.SetActive(true);
        mainManager.eventSystem.SetSelectedGameObject(null);

        // Read before the wait, so the flag as it was at open time decides whether the labels are
        // blanked.
        bool isNext = mainManager.isNext;

        // Polls once per frame; the only exit is characterSelect.isLoaded becoming true.
        while (true)
        {
            if (characterSelect.isLoaded) break;
            yield return null;
        }

        // One extra frame after loading passes before the character labels are touched.
        yield return null;
            
        // With isNext set, every character editor's name label is emptied.
        for (int i = 0; i < characterSelect.charEditorScripts.Length; i++)
            if (isNext) characterSelect.charEditorScripts[i].labelName.text = string.Empty;

        Sprite profieImage = SteamX.GetAvatar(SteamX.GetSteamIDString());
        // If Steam returns no sprite, the avatar keeps its current image.
        if (profieImage) playerAvatar.profileImage.sprite = profieImage;

        playerAvatar.nameLabel.text = PlayerPrefs.GetString("Username");
    }

    public IEnumerator Close()
    {
        animComponent.Play("HideSideMenu");
        characterSelect.gameObject.SetActive(false);
        yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
    }
 
    public void OnClick(Button inButton)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);

        switch (inButton.gameObject.name)
        {
            // With only a default case, every press closes the menu; names other than Back and
            // Next just close it.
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
            case "Btn Next":
                // Next opens the Practice menu, where the character select's own Next goes too.
                mainManager.MenuOpen(menuIndex.Practice);
            break;
        }
    }
}
