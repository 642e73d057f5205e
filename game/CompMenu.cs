/*
 * Drives the competitive side menu: enabling it plays the show animation and calls Connect, which
 * sets up a four-slot online match and restarts the UpdateStats coroutine. UpdateStats runs a
 * chain of polling loops against SteamX and DatabaseX, each retried until its result is ready, and
 * then fills the weekly leaderboard and past-winners lists. Update runs every frame alongside it:
 * it picks the connecting, retry or connected sub-panel from PhotonNetwork's state and ticks the
 * weekly countdown. Buttons go through OnClick, which either reconnects or runs Close before
 * handing navigation to MainManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class CompMenu : MonoBehaviour
{
	private PhotonX photonX;
	private MainManager mainManager;
	private Animation animComponent;
	public List leaderboardList;
	public List winnersList;
	public Text weeklyTimerLabel;
	public Text weekNumberLabel;
	public Text rankLabel;
	public Text winsLabel;
	public Text lossesLabel;
	public Text playerCountLabel;
	public GameObject[] compMenus;
	/// <summary>
	/// Last sub-panel shown; SubMenuOpen compares against it, so the panel toggle and focus change
	/// happen once per change rather than every frame.
	/// </summary>
	private compMenuIndex prevCompMenu;
	/// <summary>
	/// Countdown value taken from the second field of the timer result; Update shows and decrements
	/// it about once per second while it is above zero.
	/// </summary>
	private int weeklyTimer;
	/// <summary>
	/// Time of the last once-per-second refresh in Update.
	/// </summary>
	private float updateTime;
	public Button rankedMatchButton;
	public Button retryButton;
	private bool isDebugging;
	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
		animComponent = (Animation)GetComponent(typeof(Animation));
	}
	
	public virtual void  OnEnable ()
	{
		animComponent.Play("ShowSideMenu");
		Connect();
	}
	
	/// <summary>
	/// Also run by the retry button, so everything here must be safe to repeat: it leaves any open
	/// room, resets the match settings to a four-slot online King game with one human, and stops
	/// a running UpdateStats before starting it again.
	/// </summary>
	public virtual void  Connect ()
	{
		PhotonX.Connect();
		if (PhotonNetwork.inRoom) StartCoroutine(PhotonX.Leave());
		// -1 matches no panel, so the next SubMenuOpen call from Update toggles panels and focus
		// again even if the connection state is unchanged.
		prevCompMenu = (compMenuIndex)(-1);
		GameData.charCount = 4;
		GameData.screenCount = 4;
		GameData.gameMode = gameMode.King;
		GameData.gameType = gameType.Online;
		GameData.timeLimit = 30;
		string[] tempCharTypes = {"Human","None","None","None"};
		GameData.charTypes = tempCharTypes;
		TalleyX.ResetWinsTalley();
		StopCoroutine("UpdateStats");
		StartCoroutine("UpdateStats");
	}
	
	/// <summary>
	/// Each stage polls: it asks SteamX or DatabaseX for data and yields until a flag or result
	/// shows it arrived, so this can run for several seconds and is stopped by Close or restarted
	/// by Connect.
	/// </summary>
	public virtual IEnumerator UpdateStats ()
	{
		int weekNumberInt = 0;
		if (SteamX.isConnected)
		{
			// The loop below waits until a key with "_Done" appended to this name exists, then
			// reads the reply stored under the name itself.
			StartCoroutine(DatabaseX.SyncData("OnlineTimerResult", string.Empty, DatabaseX.urlTimer));
			while (!PlayerPrefs.HasKey("OnlineTimerResult_Done"))
				yield return null;
			// Expects at least "week,timer"; with fewer fields the coroutine ends here and leaves
			// the labels and lists untouched, and a non-numeric field makes int.Parse throw and
			// end it.
			string[] weeks = PlayerPrefs.GetString("OnlineTimerResult").Split(',');
			if (weeks.Length < 2)
				yield break;
			weekNumberLabel.text = weeks[0];
			weeklyTimer = int.Parse(weeks[1]);
			weekNumberInt = int.Parse(weekNumberLabel.text);
			
			if (isDebugging) Debug.Log(GetType() + ": UpdateStats ");
			SteamX.ResetLeaderboard();
			while (!SteamX.isStatsReceived)
			{
				SteamX.UpdateStats();
				yield return new WaitForSeconds(1);
			}
			
			if (isDebugging) Debug.Log(GetType() + ": ShowLeaderboard ");
			while (!SteamX.CheckLeaderboard())
			{
				SteamX.ShowLeaderboard(weekNumberInt);
				yield return new WaitForSeconds(1);
			}
			
			// Wins and losses for the stored week are read from CompWeek0 and CompWeek3.
			int compWins = (int)SteamX.RecieveStats("CompWeek0");
			int compLosses = (int)SteamX.RecieveStats("CompWeek3");
			int compWeekNumber = (int)SteamX.RecieveStats("CompWeekNumber");
			// A stored week that differs from the current week means a new week began: the new
			// week number is saved, the four weekly stats are zeroed, and no score is uploaded on
			// this pass.
			if (compWeekNumber != weekNumberInt)
			{
				float tempWeek = weekNumberInt;
				SteamX.SendStats("CompWeekNumber", tempWeek);
				SteamX.SendStats("CompWeek0", 0);
				SteamX.SendStats("CompWeek1", 0);
				SteamX.SendStats("CompWeek2", 0);
				SteamX.SendStats("CompWeek3", 0);
				compWins = 0;
				compLosses = 0;
			}
			else if (compWins > 0)
			{
				if (isDebugging) Debug.Log(GetType() + ": UploadLeaderBoardScore ");
				// Retries the upload every second until SteamX reports a positive rank; with zero
				// wins this step is skipped and the rank label keeps its previous text.
				while (SteamX.rank <= 0)
				{
					SteamX.UploadLeaderBoardScore(compWins);
					yield return new WaitForSeconds(1);
				}
				rankLabel.text = SteamX.rank.ToString();
			}
			
			winsLabel.text = compWins.ToString();
			lossesLabel.text = compLosses.ToString();
			
			if (isDebugging) Debug.Log(GetType() + ": DownloadLeaderboard ");
			while (!SteamX.CheckLeaderboardEntry())
			{
				SteamX.DownloadLeaderboard();
				yield return new WaitForSeconds(1);
			}
			
			if (isDebugging) Debug.Log(GetType() + ": GetDownloadedLeaderboardEntry ");
			while (SteamX.weeklyLeaderboardNames == null)
			{
				SteamX.GetDownloadedLeaderboardEntry();
				yield return new WaitForSeconds(1);
			}
			
			if (isDebugging) Debug.Log(GetType() + ": leaderboardList ");
			// Populate needs the list's rows to exist, so this waits a frame at a time until they
			// do.
			while (leaderboardList.listRow.Length == 0)
			{
				yield return null;
			}
			leaderboardList.Populate(SteamX.weeklyLeaderboardNames, SteamX.weeklyLeaderboardScores, ConvertSteamIDsToSprite(SteamX.weeklyLeaderboardAvatars));
		}
		else
		{
			leaderboardList.emptyLabel.text = LanguageX.GetText("Text Steam Disconnected");
			winnersList.emptyLabel.text = LanguageX.GetText("Text Steam Disconnected");
		}

		// The payload is the week number followed by the top leaderboard entry's name, avatar id
		// and score, one per line; without Steam or without entries it is sent empty.
		string uploadScore = weekNumberInt + "\n";
		if (SteamX.isConnected && SteamX.weeklyLeaderboardNames.Length > 0)
		{
			uploadScore = uploadScore + SteamX.weeklyLeaderboardNames[0] + "\n";
			uploadScore = uploadScore + SteamX.weeklyLeaderboardAvatars[0] + "\n";
			uploadScore = uploadScore + SteamX.weeklyLeaderboardScores[0];
		}
		else uploadScore = string.Empty;
		
		if (isDebugging) Debug.Log(GetType() + ": OnlineCompResult ");
		StartCoroutine(DatabaseX.SyncData("OnlineCompResult", uploadScore, DatabaseX.urlComp));
		while (!PlayerPrefs.HasKey("OnlineCompResult_Done"))
			yield return null;

		// The reply is '|'-separated entries of rank:name:avatar:score, and the Length - 1 sizing
		// drops the piece after the last '|'; for "1:a:x:5|2:b:y:3|" the split gives three pieces
		// and two rows, and an empty reply gives zero rows.
		string[] getWinners = PlayerPrefs.GetString("OnlineCompResult").Split("|"[0]);
		int[] topRank = new int[getWinners.Length - 1];
		string[] topName = new string[getWinners.Length - 1];
		int[] topScore = new int[getWinners.Length - 1];
		string[] topAvatar = new string[getWinners.Length - 1];
		int i = 0;
		while (i < getWinners.Length - 1)
		{
			string[] splitWinners = getWinners[i].Split(":"[0]);
			// Entries with fewer than four fields leave their row at 0 and null.
			if (splitWinners.Length > 3)
			{
				topRank[i] = int.Parse(splitWinners[0]);
				topName[i] = splitWinners[1];
				topAvatar[i] = splitWinners[2];
				topScore[i] = int.Parse(splitWinners[3]);
			}
			i++;
		}
		
		if (isDebugging) Debug.Log(GetType() + ": winnersList ");
		while (winnersList.listRow.Length == 0)
		{
			yield return null;
		}
		winnersList.Populate(topRank, topName, topScore, ConvertSteamIDsToSprite(topAvatar));
	}
	
	/// <summary>
	/// Builds one sprite per id, in the same order, so the avatars line up with the name and score
	/// arrays passed alongside them.
	/// </summary>
	public virtual Sprite[] ConvertSteamIDsToSprite (string[] inIDs)
	{
		Sprite[] outSprites = new Sprite[inIDs.Length];
		for (int i = 0; i < inIDs.Length; i++)
		{
			outSprites[i] = SteamX.GetAvatar(inIDs[i]);
		}
		return outSprites;
	}
	
	/// <summary>
	/// Stopping UpdateStats first keeps its polling from writing to the labels while the menu
	/// hides; the wait lets callers yield until the hide animation has finished.
	/// </summary>
	public virtual IEnumerator Close ()
	{
		StopCoroutine("UpdateStats");
		animComponent.Play("HideSideMenu");
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}
	
	/// <summary>
	/// The retry button reconnects in place; any other button closes the menu first through
	/// MenuOpen.
	/// </summary>
	public virtual void  OnClick (Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Retry Connection")
			Connect();
		else StartCoroutine(MenuOpen(inButton));
	}
	
	/// <summary>
	/// Yielding on Close holds the menu switch until the hide animation has played.
	/// </summary>
	public virtual IEnumerator MenuOpen (Button inButton)
	{
		yield return StartCoroutine(Close());
		string buttonName = inButton.gameObject.name;
		if (buttonName == "Btn Ranked Match")
		    mainManager.MenuOpen(menuIndex.CompCharacter);
		else if (buttonName == "Btn Back")
		    mainManager.MenuBack();
	}
	
	public virtual IEnumerator SubMenuOpen (compMenuIndex inMenu)
	{
		if (inMenu != prevCompMenu)
		{
			prevCompMenu = inMenu;
			ToolsX.SingleObjectToggle(compMenus[(int)inMenu], compMenus, true);
			switch (inMenu)
			{
			case compMenuIndex.Connecting: 
				break;
			case compMenuIndex.Retry: 
				mainManager.eventSystem.SetSelectedGameObject(retryButton.gameObject);
				break;
			case compMenuIndex.Connected: 
				mainManager.eventSystem.SetSelectedGameObject(rankedMatchButton.gameObject);
				yield return null;
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs every frame; SubMenuOpen is started each time, but it only acts when the panel actually
	/// changes.
	/// </summary>
	public virtual void  Update ()
	{
		// Not connected: a failed connection shows the retry panel, an attempt in progress shows
		// the connecting panel, and otherwise the current panel stays.
		if (!PhotonNetwork.connected)
		{
			if (PhotonX.isConnectionFailed)
			    StartCoroutine(SubMenuOpen(compMenuIndex.Retry));
			else if (PhotonNetwork.connecting)
			    StartCoroutine(SubMenuOpen(compMenuIndex.Connecting));
		}
		else if (PhotonNetwork.insideLobby)
		{
			StartCoroutine(SubMenuOpen(compMenuIndex.Connected));
			// Limits the countdown and player-count refresh to about once per second.
			if (Time.time > updateTime + 1)
			{
				updateTime = Time.time;
				if (weeklyTimer > 0)
				{
				    weeklyTimerLabel.text = ToolsX.ParseTimer(weeklyTimer);
				    weeklyTimer--;
				}
			    playerCountLabel.text = PhotonNetwork.countOfPlayersInRooms.ToString();
    		}
		}
		// PhotonX is looked up on first need and then kept.
		if (!photonX)
		    photonX = (PhotonX)FindObjectOfType(typeof(PhotonX));
		// The ranked match button stays disabled while PhotonX's smallAnim object is active; the
		// property is written only when it disagrees with that state.
		if (rankedMatchButton.interactable == photonX.smallAnim.gameObject.activeSelf)
		    rankedMatchButton.interactable = !photonX.smallAnim.gameObject.activeSelf;
	}
	
	public virtual void  Main ()
	{

	}
}
