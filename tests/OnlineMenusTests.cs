/*
 * Runs the online flows end to end: each test goes through Start and Main, clicks through the
 * menus, then checks Photon room state, PlayerPrefs and what the local backend received. The
 * Photon client, the backend's tables and static fields such as AnalyticsX.id persist from one
 * test to the next. Dispose therefore runs before and after each test, and backend tests point
 * DatabaseX's URLs at a server of their own. The last group of tests checks the rules the flows
 * depend on: slot claiming and release, join history order, locale-independent sync and the
 * SyncData done flag.
 */
using Hashtable = ExitGames.Client.Photon.Hashtable;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

// The online jobs on the Photon, Steam and backend stand-ins, each from Main through the menus.
public class OnlineMenusTests : EngineTest, System.IDisposable
{
	/// <summary>
	/// This is the signed-in Steam ID. The avatar sprite name, invite senders, slot values and
	/// uploads are all compared against it.
	/// </summary>
	static readonly string me = SteamX.GetSteamIDString();

	// The Photon stand-in's client outlives the engine reset: each test starts and ends offline.
	public OnlineMenusTests() { Dispose(); }
	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so with the
	/// constructor call this runs at both ends. PeerCreated is the state of a client that never
	/// connected, so Disconnect is only called otherwise.
	/// </summary>
	public void Dispose()
	{
		PhotonServer.Depart("Eve");
		PhotonServer.Depart("ZED");
		if (PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated) PhotonNetwork.Disconnect();
	}

	// The backend stand-in on a port of this test's own; DatabaseX posts there.
	static void Backend(int port)
	{
		string url = "http://127.0.0.1:" + port + "/";
		GameBackend.Backend.Stop();
		GameBackend.Backend.Start(url);
		DatabaseX.urlTimer = url + "timer"; DatabaseX.urlComp = url + "comp"; DatabaseX.urlInbox = url + "inbox";
		DatabaseX.urlInvite = url + "invite"; DatabaseX.urlAnalytics = url + "analytics";
	}

	// Start signs in to Steam (writing Username), then Main.
	static MainManager Main()
	{
		Load("Start");
		Load("Main");
		// The wait gives Main's menus time to open before the first click.
		Seconds(1f);
		return Find<MainManager>();
	}

	/// <summary>
	/// The menus array is indexed by menuIndex, so the enum cast selects the menu's GameObject.
	/// </summary>
	static T Menu<T>(MainManager main, menuIndex menu) where T : Component { return main.menus[(int)menu].GetComponent<T>(); }

	[Fact]
	public void OnlineCharacterShowsTheSteamUser()
	{
		MainManager main = Main();
		Click("Btn Play");
		Click("Btn Online");
		OnlineCharacterMenu menu = Menu<OnlineCharacterMenu>(main, menuIndex.OnlineCharacter);
		// The name label fills in later, so the test polls for the persona name before checking
		// the avatar sprite, which is named after the Steam ID.
		Until(() => menu.playerAvatar.nameLabel.text == SteamFriends.GetPersonaName());
		Assert.Equal("Avatar " + me, menu.playerAvatar.profileImage.sprite.name);
	}

	// Lobby: friends listed and invited through the backend; the rematch row joins the friend's room from history.
	[Fact]
	public void OnlineLobbyInvitesAFriendAndRematches()
	{
		Backend(47811);
		SteamFriends.AddFriend(76561197960265800UL, "Ann", true);
		PhotonServer.OnlineFriends["Bob"] = "Bobroom";
		// The region is stored before Main loads, so the test can later check that joining a
		// rematch leaves it at 3.
		PlayerPrefs.SetInt("PhotonRegion", 3);
		MainManager main = Main();
		// The history is written after Main loads: Bob has been joined once, and joining the
		// rematch must raise that count to 2.
		PlayerPrefsX.SetStringArray("OnlineJoinHistory", new[] { "Bob" });
		PlayerPrefsX.SetIntArray("OnlineJoinHistoryCount", new[] { 1 });
		Click("Btn Play");
		Click("Btn Online");
		Click("Btn Next");
		Until(() => PhotonNetwork.insideLobby);
		// This gives the lobby's friend and rematch rows time to fill after entering the lobby.
		Seconds(2f);
		Click("Btn Invite Friend");
		// Invites are keyed by the recipient's Steam ID, and the value is the sender's ID.
		Until(() => GameBackend.Backend.invites.ContainsKey(SteamX.friendsIDs[0].ToString()));
		Assert.Equal(me, GameBackend.Backend.invites[SteamX.friendsIDs[0].ToString()]);
		Click("Btn Join Rematch");
		Until(() => main.currentMenu == (int)menuIndex.OnlineStage);
		Assert.Equal("Bobroom", PhotonNetwork.room.name);
		Assert.Equal(new[] { 2 }, PlayerPrefsX.GetIntArray("OnlineJoinHistoryCount"));
		Assert.Equal(3, PlayerPrefs.GetInt("PhotonRegion"));
		// The region rows are listed in reverse; a row connects to the region it names.
		Menu<OnlineMenu>(main, menuIndex.Online).regionList.listRow.First(r => r.nameLabel.text == "Europe").button.onClick.Invoke();
		Assert.Equal(6, PlayerPrefs.GetInt("PhotonRegion"));
	}

	// Room: alone, the start waits for players; a remote player who joins takes slot 1 and raises the total, one who
	// leaves is cleared by the game's handler; the master's Random is drawn by RPC and the game loads with that stage.
	[Fact]
	public void OnlineRoomStartsARandomStageOnceARemotePlayerIsIn()
	{
		MainManager main = Main();
		Click("Btn Play");
		Click("Btn Online");
		Click("Btn Next");
		Until(() => PhotonNetwork.insideLobby);
		Click("Btn Create Game");
		Until(() => main.currentMenu == (int)menuIndex.OnlineStage);
		Seconds(1f);
		OnlineStageMenu menu = Menu<OnlineStageMenu>(main, menuIndex.OnlineStage);
		// With only the creator in the room, Start stays disabled.
		Assert.False(menu.startButton.interactable);
		OtherPlayers.Join(PhotonNetwork.room, "Eve");
		// Eve joins and leaves at once. The leave handler must set i1 back to "-1" and recount t
		// to "1".
		PhotonServer.Depart("Eve");
		Seconds(1f);
		Assert.Equal(new object[] { "-1", "1" }, new[] { PhotonNetwork.room.customProperties["i1"], PhotonNetwork.room.customProperties["t"] });
		OtherPlayers.Join(PhotonNetwork.room, "Eve");
		Seconds(1f);
		Assert.Equal("Eve", menu.playerAvatars[1].nameLabel.text);
		// StagesMenu sits on the same OnlineStage menu object. Its select field holds the stage
		// drawn by Random, which the game scene must receive through StageSelect.
		StagesMenu stages = Menu<StagesMenu>(main, menuIndex.OnlineStage);
		Click("Btn Random");
		Until(() => ActiveScene == "Tutorial");
		Assert.Equal(stages.select, PlayerPrefs.GetInt("StageSelect"));
		Assert.Equal(gameType.Online, GameData.gameType);
	}

	// Find Game: the typed name is matched to a room named in other casing, and that room is joined.
	[Fact]
	public void FindGameJoinsTheRoomWhoseNameDiffersInCasing()
	{
		MainManager main = Main();
		Click("Btn Play");
		Click("Btn Online");
		Click("Btn Next");
		Until(() => PhotonNetwork.insideLobby);
		// The remote player ZED opens the room while this client waits in the lobby. Find Game
		// then types the name on its on-screen keys and submits it.
		OtherPlayers.OpenRoom("ZED");
		Click("Btn Find Game");
		foreach (string key in new[] { "Key Z", "Key E", "Key D", "Btn Submit" }) Click(key);
		Until(() => main.currentMenu == (int)menuIndex.OnlineStage);
		Assert.Equal("ZED", PhotonNetwork.room.name);
	}

	[Fact]
	public void WebInviteShowsTheBannerAndYesJoinsTheSendersHiddenRoom()
	{
		Backend(47812);
		SteamFriends.AddFriend(76561197960265801UL, "Cid", true);
		// An invite addressed to this user, with Cid's ID as sender, is seeded before Main loads,
		// so the startup check finds it and shows the banner.
		GameBackend.Backend.invites[me] = "76561197960265801";
		MainManager main = Main();
		Until(() => PhotonX.instance.inviteAnim.gameObject.activeInHierarchy);
		Assert.Contains("Cid", PhotonX.instance.inviteLabel.text);
		Click("Btn Join Yes");
		// Yes opens character select first. The room is joined only on Next; it is named after the
		// sender's Steam ID and carries the hidden flag "1".
		Assert.Equal((int)menuIndex.OnlineCharacter, main.currentMenu);
		Click("Btn Next");
		Until(() => main.currentMenu == (int)menuIndex.OnlineStage);
		Assert.Equal("76561197960265801", PhotonNetwork.room.name);
		Assert.Equal("1", PhotonNetwork.room.customProperties[PhotonX.Hidden]);
	}

	[Fact]
	public void CompetitionShowsWeekTimerAndPastWinnersThenMatchmakesInTheCompLobby()
	{
		Backend(47813);
		// This seeds one past winner in the backend's leaders table so the winners list has a row
		// to show.
		GameBackend.Backend.leaders[1] = ("Champ", me, 999999);
		MainManager main = Main();
		Click("Btn Comp");
		CompMenu comp = Menu<CompMenu>(main, menuIndex.Comp);
		Until(() => comp.winnersList.listRow.Length > 0 && comp.winnersList.listRow[0].nameLabel.text == "Champ");
		Assert.True(int.Parse(comp.weekNumberLabel.text) > 1);
		Until(() => comp.weeklyTimerLabel.text != "");
		Click("Btn Ranked Match");
		CharacterSelect select = Menu<OnlineCharacterMenu>(main, menuIndex.CompCharacter).characterSelect;
		Until(() => select.isLoaded);
		// The key press on the loaded character select starts matchmaking. The menu stays on Comp,
		// with Ranked Match disabled while in the competition room.
		Input.Press("0");
		Until(() => PhotonNetwork.inRoom && PhotonX.isCompetition);
		Seconds(1f);
		Assert.Equal((int)menuIndex.Comp, main.currentMenu);
		Assert.False(comp.rankedMatchButton.interactable);
	}

	// The server down: the Comp menu offers Retry; once the server is back, Retry connects and the stats load again.
	[Fact]
	public void CompRetryConnectsOnceTheServerIsBack()
	{
		Backend(47815);
		MainManager main = Main();
		CompMenu comp = Menu<CompMenu>(main, menuIndex.Comp);
		try
		{
			// Availability is a static switch, so the finally block restores it even when an
			// assertion fails; otherwise later tests would start offline.
			PhotonServer.Available = false;
			Click("Btn Comp");
			Until(() => comp.retryButton.gameObject.activeInHierarchy);
			PhotonServer.Available = true;
			Click("Btn Retry Connection");
			// The test waits for the weekly leaderboard names as well as the button, which shows
			// the stats were loaded again after the reconnect.
			Until(() => comp.rankedMatchButton.gameObject.activeInHierarchy && SteamX.weeklyLeaderboardNames != null);
			Assert.True(PhotonNetwork.insideLobby);
			Assert.False(comp.retryButton.gameObject.activeInHierarchy);
		}
		finally { PhotonServer.Available = true; }
	}

	[Fact]
	public void AnalyticsRecordsTheMatchAndUploadsTheSessionOnEnteringMainKeepingItsId()
	{
		Backend(47814);
		// AnalyticsX.id is static. Resetting it to -1 means the wait below only passes on an id
		// assigned during this test.
		AnalyticsX.id = -1;
		Main();
		Until(() => AnalyticsX.id > 0);
		int id = AnalyticsX.id;
		Load("Lantern");
		// The object is kept inactive while its fields are set, so the GameManager only wakes as a
		// loaded match with one human player and no cameras.
		GameObject go = new GameObject("Lantern");
		go.SetActive(false);
		GameManager gm = go.AddComponent<GameManager>();
		gm.isLoaded = true;
		gm.playerScripts = new[] { go.AddComponent<Player>() };
		gm.playerScripts[0].isHuman = true;
		gm.playerCameraScripts = new PlayerCamera[0];
		go.SetActive(true);
		// LevelLoaded and OnGameOver are called directly, so the match is recorded without being
		// played.
		AnalyticsX.instance.LevelLoaded(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), UnityEngine.SceneManagement.LoadSceneMode.Single);
		AnalyticsX.instance.OnGameOver(true);
		Assert.Equal(1, UnityEngine.Analytics.Analytics.Events.Last().Value["stage"]);
		Load("Main");
		// Returning to Main uploads the session. The backend stores it at index id - 1 (id 5 lands
		// in analytics[4]), and the id stays unchanged afterwards.
		Until(() => GameBackend.Backend.analytics[id - 1][8] == "1 | ");
		Assert.Equal(id, AnalyticsX.id);
	}

	// Rules the jobs rest on.
	[Fact]
	public void JoinClaimsTheFirstFreeSlotAndLeaveReleasesItAndRecounts()
	{
		Main();
		PhotonX.Connect();
		Until(() => PhotonNetwork.insideLobby);
		PhotonX.instance.StartCoroutine(PhotonX.CreateRoom("Slots", false));
		Until(() => PhotonNetwork.inRoom);
		Hashtable props = PhotonNetwork.room.customProperties;
		// A fresh room holds this player's ID in slot 0, marks slot 1 free as "-1" and counts a
		// total of 1, with the Steam ID as slot 0's value.
		Assert.Equal(new object[] { PhotonNetwork.player.ID.ToString(), "-1", "1" }, new[] { props["i0"], props["i1"], props["t"] });
		Assert.Equal(me, props["v0"]);
		// This pretends player 7 holds slot 1. After leaving, only slot 1 is still taken, so t
		// must drop from 2 to 1.
		PhotonNetwork.room.SetCustomProperties(new Hashtable { { "i1", "7" }, { "t", "2" } });
		PhotonX.instance.StartCoroutine(PhotonX.Leave());
		// The values are checked straight after StartCoroutine, so Leave must make these changes
		// before its first yield.
		Assert.Equal(new object[] { "-1", "-1", "7", "1" }, new[] { props["i0"], props["v0"], props["i1"], props["t"] });
		Assert.Equal(-1, PhotonX.viewID);
	}

	// A match's speed and start time published by an owner on a comma-decimal locale read the same on a client with
	// another locale.
	[Fact]
	public void OnlineSpeedAndStartTimeReadTheSameOnAClientWithAnotherLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			PhotonX.Connect();
			Until(() => PhotonNetwork.insideLobby);
			PhotonNetwork.CreateRoom("Speed", new RoomOptions { MaxPlayers = 4 }, null);
			Until(() => PhotonNetwork.inRoom);
			GameObject go = new GameObject("Goat");
			go.SetActive(false);
			OnlinePlayerSync sync = go.AddComponent<OnlinePlayerSync>();
			sync.player = go.AddComponent<Player>();
			sync.player.rigidComponent = go.AddComponent<Rigidbody>();
			sync.player.fxSpeed = new GameObject("Fx Speed");
			sync.player.playerSkill = go.AddComponent<PlayerSkill>();
			sync.photonView = go.AddComponent<PhotonView>();
			sync.playerID = 0;
			// The private hTable and GameManager's photonView are filled by reflection, so Update
			// and SyncStartTime can run on objects assembled by hand.
			typeof(OnlinePlayerSync).GetField("hTable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sync, new Hashtable());
			sync.player.speed = 7.5f;
			GameManager gm = go.AddComponent<GameManager>();
			gm.globalGameType = gameType.Online;
			typeof(GameManager).GetField("photonView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gm, sync.photonView);
			// The owner publishes under de-DE, where 7.5 prints as "7,5". Under en-US, "7,5" would
			// parse as 75, so reading back exactly 7.5 shows that the format does not depend on
			// culture.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			sync.Update();
			gm.StartCoroutine(gm.SyncStartTime(12.5));
			// The owner hands the room over, so this client now reads that player's speed as any other client.
			PhotonNetwork.SetMasterClient(PhotonServer.Arrive(PhotonNetwork.room, "Eve"));
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			// The local speed is set to 7, so reading 7.5 afterwards proves that Update took the
			// published value instead of keeping its own.
			sync.player.speed = 7f;
			sync.Update();
			// On the client, SyncStartTime(0) must take 12.5 from the room rather than the 0 it
			// was passed.
			gm.StartCoroutine(gm.SyncStartTime(0));
			Assert.Equal(7.5f, sync.player.speed);
			Assert.Equal(12.5, gm.startTime);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void JoinHistoryRaisesAKnownNameInPlaceAndPutsANewOneFirstDroppingTheLeastJoined()
	{
		OnlineMenu menu = Main().menus[(int)menuIndex.Online].GetComponent<OnlineMenu>();
		foreach (string name in new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "B", "J" }) menu.AddToJoinHistory(name);
		Assert.Equal(new[] { "J", "B", "I", "H", "G", "F", "E", "D", "C", "A" }, PlayerPrefsX.GetStringArray("OnlineJoinHistory"));
		Assert.Equal(new[] { 1, 2, 1, 1, 1, 1, 1, 1, 1, 1 }, PlayerPrefsX.GetIntArray("OnlineJoinHistoryCount"));
		menu.AddToJoinHistory("K");
		// K arrives with the list full at ten. The lowest count, 1, is shared by all but B, and
		// the last of those, A, is dropped.
		Assert.Equal(new[] { "K", "B", "J", "I", "H", "G", "F", "E", "D", "C" }, PlayerPrefsX.GetStringArray("OnlineJoinHistory"));
	}

	[Fact]
	public void SyncDataClearsDoneFirstAndSetsItEvenWhenTheRequestFails()
	{
		PlayerPrefs.SetInt("Probe_Done", 1);
		MonoBehaviour runner = new GameObject("Runner").AddComponent<DatabaseX>();
		// Port 1 refuses the connection, so the request fails.
		runner.StartCoroutine(DatabaseX.SyncData("Probe", "x", "http://127.0.0.1:1/none"));
		// This is checked straight after StartCoroutine, so SyncData must delete the done flag
		// before its first yield. The flag comes back once the failed request ends, and the data
		// string is not left empty.
		Assert.False(PlayerPrefs.HasKey("Probe_Done"));
		Until(() => PlayerPrefs.HasKey("Probe_Done"));
		Assert.NotEqual("", PlayerPrefs.GetString("Probe"));
	}
}
