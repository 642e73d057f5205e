/*
 * Runs the online stage-selection side menu. Each fixed step reads the Photon room's custom
 * properties. It enables Start and Random only once the room total reaches two, and fills each
 * avatar slot with the seated player's Steam picture and name. Start or Random sends an RPC to
 * every client. The random path plays the stage draw on each client, then the master sends
 * StartGame with the chosen index. StartGame stores the stage, fades the music, frees unused
 * assets, and on the master loads the "Tutorial" scene with scene sync on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class OnlineStageMenu : MonoBehaviour
{
    /// <summary>
    /// Found lazily in FixedUpdate rather than Awake; Close and the waiting notice use it after
    /// that lookup.
    /// </summary>
    private PhotonX photonX;
    private MainManager mainManager;
    private Animation animComponent; 
    private StagesMenu stagesMenu;
    private PhotonView photonView;
    /// <summary>
    /// Set by the first Start or Random press and reset only by Open, so further presses while the
    /// menu stays open send no more RPCs.
    /// </summary>
    private bool isSelected;
    public Button startButton;
    public Button randomButton;
    public GUIAvatar[] playerAvatars;
    /// <summary>
    /// Time.time when the last dot was added to the waiting notice, used to add at most one dot per
    /// second.
    /// </summary>
    private float updateTime;
    private bool isDebbuging;

    public void Awake()
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": Awake");

        mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
        animComponent = (Animation)this.GetComponent(typeof(Animation));
        stagesMenu = (StagesMenu)this.GetComponent(typeof(StagesMenu));
        photonView = (PhotonView)this.GetComponent(typeof(PhotonView));
    }

    public void OnEnable()
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": OnEnable");

        StartCoroutine(Open());
     }	
	
    public IEnumerator Open()
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": Open");

        isSelected = false;
        animComponent.Play("ShowSideMenu");
        // The selection is cleared now and set to the first child only after a one-frame yield.
        mainManager.eventSystem.SetSelectedGameObject(null);
        // FixedUpdate turns Start off again while fewer than two players are counted, and shows
        // the waiting notice at that point.
        startButton.interactable = true;
        yield return null;
        mainManager.eventSystem.SetSelectedGameObject(this.transform.GetChild(0).gameObject);
     }
 
    public IEnumerator Close()
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": Close");

        StartCoroutine(stagesMenu.Close());
        StartCoroutine(photonX.HideSmallNotice());
        // stagesMenu.Close and HideSmallNotice run as separate coroutines; only this wait on the
        // clip length is awaited.
        yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
    }
 
    public void OnClick(Button inButton)
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": OnClick: " + inButton.gameObject.name);

        AudioPlayer.PlaySound((int)soundIndex.Press);

        // Branches on the GameObject name, so renaming a button in the scene changes which case
        // runs; other names go through MenuOpen.
        switch (inButton.gameObject.name)
        {
            case "Btn Game":
                if (!isSelected)
                {
                    isSelected = true;
                    // PhotonTargets.All includes the sender, so this client also runs StartGame
                    // through the RPC.
                    photonView.RPC("StartGame", PhotonTargets.All, stagesMenu.select);
                }
                break;
            case "Btn Random":
                if (!isSelected)
                {
                    isSelected = true;
                    // The integer Random.Range excludes its upper bound: with stageLength 5 the
                    // index is 0 to 4. The value is drawn once here and sent to all.
                    photonView.RPC("RandomStart", PhotonTargets.All, Random.Range(0, stagesMenu.stageLength));
                }
                break;
            default:
                StartCoroutine(MenuOpen(inButton));
                break;
        }
    }

    public IEnumerator MenuOpen(Button inButton)
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": MenuOpen: " + inButton.gameObject.name);

        // Waits for Close, including its clip-length wait, before acting on the button.
        yield return StartCoroutine(Close());

        switch (inButton.gameObject.name)
        {
            case "Btn Back":
                mainManager.MenuBack();
                break;
        }
    }

    public void FixedUpdate()
    {
        if (!photonX) photonX = (PhotonX)FindObjectOfType(typeof(PhotonX));

        // The total is stored as a property and parsed from its string form, e.g. "1" gives 1 and
        // takes the waiting branch.
        int playerTotal = int.Parse(PhotonNetwork.room.customProperties[PhotonX.RoomTotal].ToString());

        // The interactable flag records which branch last ran, so the notice is hidden and buttons
        // enabled only on the step where the count reaches two.
        if (playerTotal > 1 && !startButton.interactable)
        {
            StartCoroutine(photonX.HideSmallNotice());
            randomButton.interactable = startButton.interactable = true;
        }

        else if (playerTotal < 2)
        {
            if (startButton.interactable)
            {
                photonX.ShowSmallNotice(LanguageX.GetText("Text Waiting for players"), string.Empty);
                randomButton.interactable = startButton.interactable = false;
            }

            // Once a second a dot is appended; e.g. from an empty label, the 75th dot clears it so
            // the dots start over.
            if (Time.time > updateTime + 1)
            {
                updateTime = Time.time;

                photonX.smallDescLabel.text = photonX.smallDescLabel.text + ".";

                if (photonX.smallDescLabel.text.Length >= 75)
                    photonX.smallDescLabel.text = string.Empty;
            }
        }

        // One sprite per seat; playerAvatars needs at least maxPlayers entries.
        Sprite[] profieImage = new Sprite[PhotonNetwork.room.maxPlayers];

        for (int i = 0; i < PhotonNetwork.room.maxPlayers; i ++)
        {
            // A seat counts as taken when its ID key exists and its value is not the string "-1".
            if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i) && !object.Equals(PhotonNetwork.room.customProperties[PhotonX.PhotonID + i], "-1"))
            {
                playerAvatars[i].profileImage.gameObject.SetActive(true);
                profieImage[i] = SteamX.GetAvatar(PhotonNetwork.room.customProperties[PhotonX.SteamID + i].ToString());
                // When no avatar is returned, the slot keeps its previous sprite.
                if (profieImage[i]) playerAvatars[i].profileImage.sprite = profieImage[i];

                // Without a stored name the label keeps its previous text.
                if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonName + i) && PhotonNetwork.room.customProperties[PhotonX.PhotonName + i] != null)
                    playerAvatars[i].nameLabel.text = PhotonNetwork.room.customProperties[PhotonX.PhotonName + i].ToString();
            }

            else
            {
                playerAvatars[i].profileImage.gameObject.SetActive(false);
                playerAvatars[i].nameLabel.text = string.Empty;
            }
        }
    }

    [PunRPC]
    public IEnumerator RandomStart(int inLevel)
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": RandomStart: inLevel " + inLevel);

        // Runs on every client, so each one plays the same draw animation before starting; the
        // master alone then starts the game for all.
        stagesMenu.select = inLevel;
        StartCoroutine(stagesMenu.NextSelect(0));

        yield return StartCoroutine(stagesMenu.RandomSelect(inLevel));

        if (PhotonNetwork.isMasterClient)
            photonView.RPC("StartGame", PhotonTargets.All, stagesMenu.select);
    }

    [PunRPC]
    public IEnumerator StartGame(int inLevel)
    {
        if (isDebbuging) Debug.Log(this.GetType() + ": StartGame: inLevel " + inLevel);

        // Persists the chosen index under the key "StageSelect".
        PlayerPrefs.SetInt("StageSelect", inLevel);

        StartCoroutine(AudioPlayer.FadeMusic(-1));
       
        System.GC.Collect();
        // Waits for the unload of unused assets before the master loads the scene.
        yield return Resources.UnloadUnusedAssets();

        if (PhotonNetwork.isMasterClient)
        {
            // Set before LoadLevel so the other clients follow into the same scene; non-master
            // clients do nothing further here.
            PhotonNetwork.automaticallySyncScene = true;
            PhotonNetwork.LoadLevel("Tutorial");
        }
    }
}
