/*
 * Drives the online side menu over Photon, with an optional Steam friends list. OnEnable resets
 * the match settings to a four-player online King game, starts connecting, and loads the saved
 * join history and region choice. Update then polls Photon every frame. It switches between the
 * Connecting, Retry and Connected panels and, while in the lobby, refreshes the public games,
 * rematch and Steam friends lists about once a second. Button presses are dispatched by button
 * name, and every room the player joins or finds by name is recorded in a join history kept in
 * PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class OnlineMenu : MonoBehaviour {
	
	MainManager mainManager;
	Animation animComponent;
	public GameObject[] onlineMenus;
	/// <summary>
	/// Last panel shown by SubMenuOpen; OnEnable sets it to -1 so that the first panel request
	/// after enabling always goes through.
	/// </summary>
	onlineMenuIndex prevOnlineMenu;
	
	string roomName;
	string[] roomNames;
	
	public List gamesList;
	public List rematchList;
	public List friendsList;
	public List regionList;
	
	public Text playerNameLabel;
	
	public Text noGamesLabel;
	/// <summary>
	/// joinHistory and joinHistoryCount are parallel arrays: entry i is a room or friend name and
	/// the number of times it was joined, capped at maxHistory entries.
	/// </summary>
	int maxHistory = 10;
	string[] joinHistory;
	int[] joinHistoryCount;

	/// <summary>
	/// Time of the last list refresh in Update.
	/// </summary>
	float updateTime;
	
	public GUIKeyboard keyboard;
	public Button createButton;
	public Button retryButton;
	
	/// <summary>
	/// Time of the last accepted click; OnClick ignores presses within 0.5 seconds of it.
	/// </summary>
	float pressedTime;
	bool isDebbuging = true;

//-----------------------------------------------------------------------------
// Main Methods

	public virtual void Awake () {
		mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
		
		animComponent = (Animation)GetComponent(typeof(Animation));
	}
	
	public virtual void OnEnable () {
		animComponent.Play("ShowSideMenu");
		
		noGamesLabel.gameObject.SetActive(false);
		
		PhotonX.Connect();
		// Invalid value as a sentinel, so it matches no real panel.
		prevOnlineMenu = (onlineMenuIndex)(-1);
		
		// Resets the match to four human-slot characters on four screens, King mode, online, with
		// a 30 time limit; only slot 0 is a human player.
		GameData.charCount = 4;
		GameData.screenCount = 4;
		GameData.gameMode = gameMode.King;
		GameData.gameType = gameType.Online;
		GameData.timeLimit = 30;
		
		GameData.charTypes = new string [] {"Human", "None", "None", "None"};
		
		TalleyX.ResetWinsTalley();
		LoadHistory();
		StartCoroutine(LoadRegions());

		if(!SteamX.isConnected)
			friendsList.emptyLabel.text = LanguageX.GetText("Text Steam Disconnected");

		// Leaving any room still open means re-entering the menu always starts from the lobby.
		if(PhotonNetwork.inRoom)
			StartCoroutine(PhotonX.Leave());
	}

	public virtual IEnumerator LoadRegions () {
		// Waits frame by frame until the list has built all its rows, since Populate and Next need
		// them.
		while(regionList.listRow.Length != regionList.maxRows)
			yield return null;

		string[] labels = new string[regionList.maxRows];
		// Labels are reversed: with maxRows 7, row 0 shows Region 6 and row 6 shows Region 0.
		for(int i = 0; i < regionList.maxRows; ++i)
			labels[i] = LanguageX.GetText("Text Region " + (regionList.maxRows - (i + 1)));
		
		string[] icons = new string[regionList.maxRows];
		regionList.Populate(labels, icons);
		
		// Selection starts on the last row and is then moved with Next: by minus the saved region
		// index, or by a fixed offset for each best-region code; an unknown code leaves it on the
		// last row.
		regionList.targetNum = regionList.maxRows - 1;
		if(PlayerPrefs.HasKey("PhotonRegion"))
			regionList.Next( -PlayerPrefs.GetInt("PhotonRegion"));
		else if(PlayerPrefs.HasKey("PUNCloudBestRegion")) {
			string region = PlayerPrefs.GetString("PUNCloudBestRegion");
			
			if(region == "eu")
				regionList.Next(6);
			else if(region == "us")
				regionList.Next(5);
			else if(region == "asia")
				regionList.Next(4);
			else if(region == "jp")
				regionList.Next(3);
			else if(region == "au")
				regionList.Next(2);
			else if(region == "usw")
				regionList.Next(1);
			else if(region == "sa")
				regionList.Next(0);
		}
	}

	public virtual void LoadHistory () {
		if(PlayerPrefs.HasKey("OnlineJoinHistory")) {
			joinHistory = PlayerPrefsX.GetStringArray("OnlineJoinHistory");
			joinHistoryCount = PlayerPrefsX.GetIntArray("OnlineJoinHistoryCount");
			// Sorts the names together with their counts.
			ToolsX.SortArray(joinHistory, joinHistoryCount);
		}
	}

	public virtual void OnKeyboard (string inText) {
		noGamesLabel.gameObject.SetActive(false);
		
		if(!string.IsNullOrEmpty(inText)) {
			// Capitalises the first letter and lowercases the rest, so "rOOM" becomes "Room"; a
			// one-letter input just becomes upper case.
			inText = inText.Substring(0,1).ToUpper() + inText.Substring(1, inText.Length - 1).ToLower();
			roomName = inText;
			
			RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
			// With no rooms listed the label shows that no game was found.
			if(roomInfo.Length == 0) {
				inText = "";
				noGamesLabel.gameObject.SetActive(true);
			} else {
				bool roomFound = false;
				int roomPlayerCount = 0;
				foreach(RoomInfo info in roomInfo) {
					// Room names are compared case-insensitively, so the normalised input still
					// matches rooms whose names use other casing; the room's own name is joined.
					if(info.name.ToLower() == roomName.ToLower()) {
						roomFound = true;
						roomName = info.name;
						roomPlayerCount = info.playerCount;
						break;
					}
				}
				
				// Joins only a found room with fewer than PhotonX.maxPlayers players; a missing or
				// full room shows the no-games label instead.
				if(roomFound && roomPlayerCount < PhotonX.maxPlayers) {
					PhotonNetwork.JoinRoom(roomName);
					AddToJoinHistory(roomName);
				} else {
					inText = "";
					noGamesLabel.gameObject.SetActive(true);
				}
			}
		}
	}

//-----------------------------------------------------------------------------
// Close

	public virtual IEnumerator Close () {
		// Picks the difficulty with the most completed stages; the strict comparison keeps the
		// lowest row on a tie, and if every total is zero difficultyLevel is left unchanged.
		int mostComplete = 0;
		for(int row = 0; row < StageAchievements.difCount; ++row)
			if(mostComplete < StageAchievements.TotalCompleted(row)) {
				mostComplete = StageAchievements.TotalCompleted(row);
				PlayerDataX.difficultyLevel = (difficultyIndex)row;
			}
		
		if(keyboard.gameObject.activeSelf)
			StartCoroutine(keyboard.Hide());
		
		animComponent.Play("HideSideMenu");
		// Waits for the hide animation to finish so callers that yield on Close act only after the
		// menu is off screen.
		yield return new WaitForSeconds(animComponent["HideSideMenu"].length);
	}

//-----------------------------------------------------------------------------
// Private Methods

	public virtual void OnClick (Button inButton) {
		if(Time.time > pressedTime + 0.5f) {
			pressedTime = Time.time;
			AudioPlayer.PlaySound((int)soundIndex.Press);
			
			// Buttons are told apart by GameObject name, so renaming one in the scene breaks its
			// action.
			if(inButton.gameObject.name == "Btn Retry Connection")
				PhotonX.Connect();
			else if(inButton.gameObject.name == "Btn Create Game") {
				roomName = PhotonNetwork.playerName;
				PhotonX.Connect();
				StartCoroutine(PhotonX.CreateRoom(roomName, false));
			} else if(inButton.gameObject.name == "Btn Join Game") {
				// Row buttons read their data from the ListRow component on their parent.
				ListRow listRow = (ListRow)inButton.transform.parent.gameObject.GetComponent(typeof(ListRow));
				roomName = listRow.nameLabel.text;	
				StartCoroutine(PhotonX.CreateRoom(roomName, false));
				PhotonX.Connect();
				AddToJoinHistory(roomName);
			} else if(inButton.gameObject.name == "Btn Join Rematch") {
				ListRow listRow = (ListRow)inButton.transform.parent.gameObject.GetComponent(typeof(ListRow));
				string friendName = listRow.nameLabel.text;
				roomName = PhotonX.GetFriendsRoom(friendName);
				PhotonX.Connect();
				StartCoroutine(PhotonX.CreateRoom(roomName, false));
				AddToJoinHistory(friendName);
			} else if(inButton.gameObject.name == "Btn Create Lobby")
				SteamX.CreateLobby();
			else if(inButton.gameObject.name == "Btn Invite Friend") {
				ListRow listRow = (ListRow)inButton.transform.parent.gameObject.GetComponent(typeof(ListRow));
				int index = listRow.index;
				PhotonX photonX = (PhotonX)FindObjectOfType(typeof(PhotonX));
				photonX.InviteFriend(index);
			} else if(inButton.gameObject.name == "Btn Find Game")
				keyboard.Show(gameObject, LanguageX.GetText("Text Game Name"));
			else if(inButton.gameObject.name == "Btn Connect") {
				ListRow listRow = (ListRow)inButton.transform.parent.gameObject.GetComponent(typeof(ListRow));
				// The rows hold the regions in reverse order (LoadRegions), so row i is region maxRows - (i + 1).
				PhotonX.ConnectToRegion(regionList.maxRows - (listRow.index + 1));
			} else
				StartCoroutine(MenuOpen(inButton));
		}
	}

	/// <summary>
	/// Closes the menu first; only the Back button then returns to the previous menu, while other
	/// names just close it.
	/// </summary>
	public virtual IEnumerator MenuOpen (Button inButton) {
		yield return StartCoroutine(Close());
		
		if(inButton.gameObject.name == "Btn Back") {
			mainManager.MenuBack();
		}
	}

	public virtual IEnumerator SubMenuOpen (onlineMenuIndex inMenu) {
		// Update calls this every frame, so the check against prevOnlineMenu keeps the panel
		// toggle and focus change to one run per change.
		if(inMenu != prevOnlineMenu) {
			prevOnlineMenu = inMenu;
			ToolsX.SingleObjectToggle(onlineMenus[(int)inMenu], onlineMenus, true);
			
			switch(inMenu) {
				case onlineMenuIndex.Connecting:
					break;
				case onlineMenuIndex.Retry:
					// Moves controller focus to the main button of the newly shown panel.
					mainManager.eventSystem.SetSelectedGameObject(retryButton.gameObject);
					break;
				case onlineMenuIndex.Connected:
					mainManager.eventSystem.SetSelectedGameObject(createButton.gameObject);

					playerNameLabel.text = LanguageX.GetText("Text Game Name") + "  " + PhotonNetwork.playerName;
					yield return null;
					break;
				default: break;
			}
		}
	}

	public virtual void Update () {
		if(!PhotonNetwork.connected) {
			if(PhotonX.isConnectionFailed)
				StartCoroutine(SubMenuOpen(onlineMenuIndex.Retry));
			else if(PhotonNetwork.connecting)
				StartCoroutine(SubMenuOpen(onlineMenuIndex.Connecting));
		} else if(PhotonNetwork.insideLobby) {
			StartCoroutine(SubMenuOpen(onlineMenuIndex.Connected));
			
			// Lists refresh at most once per second while in the lobby.
			if(Time.time > updateTime + 1f) {
				updateTime = Time.time;
				
				ShowPublicList();
				ShowRematchList();
				ShowFriendsList();
			}
		}
	}

	/// <summary>
	/// Looks up the join-history names as Photon friends and fills the rematch list in four passes,
	/// so the order is grouped by state.
	/// </summary>
	public virtual void ShowRematchList () {
		if(joinHistory != null && joinHistory.Length > 0) {
			PhotonNetwork.FindFriends(joinHistory);
			List<FriendInfo> friends = PhotonNetwork.Friends;
			
			if(friends != null && friends.Count > 0) {
				List<string> newList = new List<string>();
				List<int> newListCount = new List<int>();
				List<bool> newListFlag = new List<bool>();
				
				int i = 0;
				RoomInfo info = null;

				// First group, flagged joinable: friends whose room is visible, open and not full,
				// plus online friends in a room for which GetRoomInfo returns null.
				for(i = 0; i < friends.Count; ++i) {
					info = PhotonX.GetRoomInfo(friends[i].Room);
					if((friends[i].IsInRoom && friends[i].IsOnline && info == null) ||
					   (info != null &&
						!info.customProperties.ContainsKey(PhotonX.Hidden) &&
						info.open && info.playerCount < info.maxPlayers)) {
						
						newList.Add(friends[i].Name);
						newListCount.Add(joinHistoryCount[i]);
						newListFlag.Add(true);
					}
				}
				
				// Second group: friends in a visible room that is closed or full, flagged false;
				// friends in a room hidden by PhotonX.Hidden appear in no group.
				for(i = 0; i < friends.Count; ++i) {
					info = PhotonX.GetRoomInfo(friends[i].Room);
					if(friends[i].IsInRoom && friends[i].IsOnline &&
					   (info != null && !info.customProperties.ContainsKey(PhotonX.Hidden))) {
						if(!info.open || info.playerCount >= info.maxPlayers) {
							newList.Add(friends[i].Name);
							newListCount.Add(joinHistoryCount[i]);
							newListFlag.Add(false);
						}
					}
				}
				
				// Third group: online friends not in a room.
				for(i = 0; i < friends.Count; ++i) {
					if(!friends[i].IsInRoom && friends[i].IsOnline) {
						newList.Add(friends[i].Name);
						newListCount.Add(joinHistoryCount[i]);
						newListFlag.Add(false);
					}
				}
				
				// Last group: offline friends not in a room.
				for(i = 0; i < friends.Count; ++i) {
					if(!friends[i].IsInRoom && !friends[i].IsOnline) {
						newList.Add(friends[i].Name);
						newListCount.Add(joinHistoryCount[i]);
						newListFlag.Add(false);
					}
				}
				
				string[] labels = newList.ToArray();
				
				int[] numbers = newListCount.ToArray();
				
				bool[] letters = newListFlag.ToArray();
				
				rematchList.Populate(labels, numbers, letters);
			}
		}
	}

	/// <summary>
	/// Adds or counts a join and saves the history.
	/// </summary>
	public virtual void AddToJoinHistory (string inName) {
		if(joinHistory != null && joinHistory.Length > 0) {
			// Sorts before searching, so the new name is inserted in front of the sorted order.
			ToolsX.SortArray(joinHistory, joinHistoryCount);

			int i = 0;
			bool isFound = false;
			for (i = 0; i < joinHistory.Length; ++i) {
				if(string.Equals(joinHistory[i], inName)) {
					++joinHistoryCount[i];
					isFound = true;
					break;
				}
			}
			
			if(!isFound) {
				// A new name goes to index 0 with count 1 and the rest shift right; with 10
				// entries already the array stays at 10, so the last entry is dropped.
				string[] tempHistory = new string[Mathf.Clamp(joinHistory.Length + 1, 0, maxHistory)];
				int[] tempCount = new int[tempHistory.Length];
				
				tempHistory[0] = inName;
				tempCount[0] = 1;
				
				for(i = 1; i < tempHistory.Length; ++i) {
					tempHistory[i] = joinHistory[i - 1];
					tempCount[i] = joinHistoryCount[i - 1];
				}
				
				joinHistory = tempHistory;
				joinHistoryCount = tempCount;
			}
			
		} else {
			joinHistory = new string[1];
			joinHistory[0] = inName;
			joinHistoryCount = new int[1];
			joinHistoryCount[0] = 1;
		}
		
		// Saves both arrays each time so the history and its counts stay in step across sessions.
		PlayerPrefsX.SetStringArray("OnlineJoinHistory", joinHistory);
		PlayerPrefsX.SetIntArray("OnlineJoinHistoryCount", joinHistoryCount);
	}

	/// <summary>
	/// Fills the friends list with online Steam friends, using each friend's position in the list
	/// as its number and SteamX.friendsAvatars as icons.
	/// </summary>
	public virtual void ShowFriendsList () {
		string[] friends = SteamX.GetFriendsOnline();
		if(friends != null && friends.Length > 0) {
			int[] friendNumbers = new int[friends.Length];
			bool[] friendState = new bool[friends.Length];
			
			for(int i = 0; i < friendNumbers.Length; ++i) {
				friendNumbers[i] = i;
				friendState[i] = true;
			}
			
			friendsList.Populate(friends, friendNumbers, SteamX.friendsAvatars);
		}
	}

	public virtual void ShowPublicList () {
		RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
		// Rebuilds the list when roomNames is null, has a different length, or differs in any name
		// at the same position.
		if(roomNames == null || roomNames.Length != roomInfo.Length)
			UpdatePublicList(roomInfo);
		else {
			for(int i = 0; i < roomInfo.Length; ++i)
				if(roomNames[i] != roomInfo[i].name) {
					UpdatePublicList(roomInfo);
					break;
				}
		}
	}

	/// <summary>
	/// Lists every room without the PhotonX.Hidden property, showing its player count.
	/// </summary>
	public virtual void UpdatePublicList (RoomInfo[] inRoomInfo) {
		List<string> newList = new List<string>();
		List<int> newListCount = new List<int>();
		List<bool> newListFlag = new List<bool>();
		
		for(int i = 0; i < inRoomInfo.Length; ++i)
			if(!inRoomInfo[i].customProperties.ContainsKey(PhotonX.Hidden)) {
				newList.Add(inRoomInfo[i].name);
				newListCount.Add(inRoomInfo[i].playerCount);
				// The flag marks joinable rooms: open with 3 of 4 players gives true, while 4 of 4
				// or a closed room gives false.
				newListFlag.Add(inRoomInfo[i].open && inRoomInfo[i].playerCount < inRoomInfo[i].maxPlayers);
			}
		
		string[] labels = newList.ToArray();
			
		int[] numbers = newListCount.ToArray();
		
		bool[] letters = newListFlag.ToArray();
		
		gamesList.Populate(labels, numbers, letters);
	}
}
