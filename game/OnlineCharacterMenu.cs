/*
 * Runs the online character side menu. Enabling it starts the show animation and the character
 * selector, waits for the selector to load, then fills in the player's avatar and name. Its
 * buttons hide it and either step back or open the Online menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class OnlineCharacterMenu : MonoBehaviour
{
    MainManager mainManager;
    Animation animComponent;
    public CharacterSelect characterSelect;
    public GUIAvatar playerAvatar;
    
    public void Awake()
    {
        mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
        animComponent = (Animation)GetComponent(typeof(Animation));
    }

    public void OnEnable()
    {
        StartCoroutine(Open());
    }

    public void OnDisable()
    {
        // The selector is hidden whenever this menu is disabled, as well as in Close.
        characterSelect.gameObject.SetActive(false);
    }

    public IEnumerator Open()
    {
        animComponent.Play("ShowSideMenu");
        characterSelect.gameObject.SetActive(true);
        mainManager.eventSystem.SetSelectedGameObject(null);

        // isNext is read before the wait, since a MenuOpen call during loading would change it.
        var prevNext = mainManager.isNext;

        while (!characterSelect.isLoaded)
            yield return null;
        yield return null;

        // Name labels are cleared only when arriving forward; coming back through a back step
        // leaves them as they were.
        for (var i = 0; i < characterSelect.charEditorScripts.Length; i++)
            if (prevNext)
                characterSelect.charEditorScripts[i].labelName.text = string.Empty;

        // Steam avatar picture ////
        var tempAvatar = SteamX.GetAvatar(SteamX.GetSteamIDString());
        // The avatar sprite is replaced only when Steam returns one, while the name always comes
        // from the Username preference.
        if (tempAvatar)
            playerAvatar.profileImage.sprite = tempAvatar;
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

        string buttonName = inButton.gameObject.name;
        StartCoroutine(MenuOpen(inButton));
    }

    public IEnumerator MenuOpen(Button inButton)
    {
        yield return StartCoroutine(Close());

        string buttonName = inButton.gameObject.name;
        // Any other button name just closes the menu.
        if (buttonName == "Btn Back")
            mainManager.MenuBack();
        else if (buttonName == "Btn Next")
            mainManager.MenuOpen(menuIndex.Online);
    }
}
