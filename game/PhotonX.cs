/*
 * Runs the Photon multiplayer session: it connects to a saved or default region, joins or creates
 * hidden invite rooms and competition rooms, and shows friend invites as bottom-screen notices.
 * One persistent instance outlives scene loads and receives Photon callbacks. Most room logic sits
 * in static methods that share the static viewID and flags. Players claim numbered slots in the
 * room's custom properties: a prefix plus a slot index holds a player's Photon ID, SteamX ID and
 * name, "-1" marks a free slot, and RoomTotal holds the count. OnJoinedRoom calls Join to claim a
 * slot, and Leave frees it before leaving.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[System.Serializable]
public class PhotonX : MonoBehaviour
{
	[System.NonSerialized]
	public static int viewID = -1;
	[System.NonSerialized]
	public static bool isJoinAvailable = true;
	[System.NonSerialized]
	public static int maxPlayers = 4;
	[System.NonSerialized]
	public static bool isCompetition;
	[System.NonSerialized]
	public static string[] customProperties = new string[]
	{
		"h"
	};
	[System.NonSerialized]
	public static PhotonX instance;
	[System.NonSerialized]
	public static string PhotonName = "n";
	[System.NonSerialized]
	public static string PhotonID = "i";
	[System.NonSerialized]
	public static string SteamID = "v";
	[System.NonSerialized]
	public static string RoomTotal = "t";
	[System.NonSerialized]
	public static string Hidden = "h";
	[System.NonSerialized]
	public static string Speed = "s";
	[System.NonSerialized]
	public static string FxSpeed = "f";
	[System.NonSerialized]
	public static string KillSpree = "k";
	[System.NonSerialized]
	public static string GoalCount = "g";
	[System.NonSerialized]
	public static string Weapon = "w";
	[System.NonSerialized]
	public static string Ammo = "a";
	[System.NonSerialized]
	public static string StartTime = "b";
	[System.NonSerialized]
	public static bool isConnectionFailed;
	public bool isJoinAuto = true;
	/// <summary>
	/// Assigned by the failure callbacks but not read here.
	/// </summary>
	private string ErrorDialog;
	/// <summary>
	/// Time of the last invite poll in Update, used to space polls 2 seconds apart.
	/// </summary>
	private float updateTime;
	/// <summary>
	/// Friend ID of the outstanding outgoing invite; empty or null means there is none for
	/// CancelInvite to withdraw.
	/// </summary>
	private string inviteReceiver;
	public Animation inviteAnim;
	public UnityEngine.UI.Text inviteLabel;
	public Animation smallAnim;
	public UnityEngine.UI.Text smallTitleLabel;
	public UnityEngine.UI.Text smallDescLabel;
	[System.NonSerialized]
	public static bool isPhotonXDebugging;


	public virtual void Awake()
	{
		// Keeps a single PhotonX: a copy created by a later scene load destroys itself, and the
		// first instance survives scene changes.
		if (PhotonX.instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			PhotonX.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	public virtual void Disconnect()
	{
		// StopCompWaitForPlayers runs only when a connection existed.
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
			this.StopCompWaitForPlayers();
		}
	}

	/// <summary>
	/// Maps a menu index to a Photon cloud region and saves the choice for Connect. With 6 it
	/// connects to eu and with 0 to sa. Any value outside 0–6 connects nothing but is still saved.
	/// </summary>
	public static void ConnectToRegion(int inNum)
	{
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
		// The connect call runs only when the client is in its initial PeerCreated state.
		if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
		{
			PhotonNetwork.automaticallySyncScene = true;
			switch (inNum)
			{
				case 6:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "0.9");
					break;
				}
				case 5:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.us, "0.9");
					break;
				}
				case 4:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, "0.9");
					break;
				}
				case 3:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, "0.9");
					break;
				}
				case 2:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.au, "0.9");
					break;
				}
				case 1:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.usw, "0.9");
					break;
				}
				case 0:
				{
					PhotonNetwork.ConnectToRegion(CloudRegionCode.sa, "0.9");
					break;
				}
			}
		}
		// Saved even when no connect call ran, so Connect picks this region next time.
		PlayerPrefs.SetInt("PhotonRegion", inNum);
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: ConnectToRegion");
		}
	}

	/// <summary>
	/// Starts a connection only from the initial PeerCreated state. A saved region is reused; with
	/// none saved, the default settings are used. "0.9" is the game version string passed to
	/// Photon.
	/// </summary>
	public static void Connect()
	{
		PhotonX.isConnectionFailed = false;
		if (!PhotonNetwork.connected && PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
		{
			PhotonNetwork.automaticallySyncScene = true;
			if (PlayerPrefs.HasKey("PhotonRegion"))
			{
				PhotonX.ConnectToRegion(PlayerPrefs.GetInt("PhotonRegion"));
			}
			else
			{
				PhotonNetwork.ConnectUsingSettings("0.9");
			}
		}
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: Connect");
		}
	}

	/// <summary>
	/// While auto-join is on and the player is outside a room, polls SteamX at most once every 2
	/// seconds and shows the invite notice when an invite is pending.
	/// </summary>
	public virtual void Update()
	{
		if (this.isJoinAuto && PhotonX.isJoinAvailable && !PhotonNetwork.inRoom && !(Time.time <= this.updateTime + 2f))
		{
			this.updateTime = Time.time;
			if (SteamX.IsInviteValid())
			{
				this.ShowInviteNotice();
			}
		}
	}

	/// <summary>
	/// Plays the hide animation, waits for its length, and then deactivates the notice and its
	/// parent. It does nothing if the notice is already hidden.
	/// </summary>
	public virtual IEnumerator HideSmallNotice()
	{
		if ((this.smallAnim.gameObject.activeSelf))
		{
			this.smallAnim.Play("HideBottomNotice");
			yield return new WaitForSeconds(this.smallAnim["HideBottomNotice"].length);
			this.smallAnim.gameObject.SetActive(false);
			this.smallAnim.transform.parent.gameObject.SetActive(false);
		}
	}

	public virtual void ShowSmallNotice(string inTitle, string inDesc)
	{
		// A notice that is already showing keeps its text; new titles are ignored until it is
		// hidden.
		if (!(this.smallAnim.gameObject.activeSelf))
		{
			this.smallTitleLabel.text = inTitle;
			this.smallDescLabel.text = inDesc;
			this.smallAnim.transform.parent.gameObject.SetActive(true);
			this.smallAnim.gameObject.SetActive(true);
			this.smallAnim.Play("ShowBottomNotice");
		}
	}

	public virtual IEnumerator HideInviteNotice()
	{
		if ((this.inviteAnim.gameObject.activeSelf))
		{
			// Clears the pending invite before hiding, so Update does not raise the same invite
			// again.
			SteamX.ClearInvite();
			this.inviteAnim.Play("HideBottomNotice");
			yield return new WaitForSeconds(this.inviteAnim["HideBottomNotice"].length);
			this.inviteAnim.gameObject.SetActive(false);
			this.inviteAnim.transform.parent.gameObject.SetActive(false);
		}
	}

	public virtual void ShowInviteNotice()
	{
		if (!(this.inviteAnim.gameObject.activeSelf))
		{
			this.inviteLabel.text = LanguageX.GetText("Text Invite") + ": " + SteamX.GetInviteSenderName();
			this.inviteAnim.transform.parent.gameObject.SetActive(true);
			this.inviteAnim.gameObject.SetActive(true);
			this.inviteAnim.Play("ShowBottomNotice");
			// Selects the notice's first child through the scene's EventSystem, so it holds focus
			// for navigation without a pointer.
			UnityEngine.EventSystems.EventSystem eventSystem = (UnityEngine.EventSystems.EventSystem)UnityEngine.Object.FindObjectOfType(typeof(UnityEngine.EventSystems.EventSystem));
			eventSystem.SetSelectedGameObject(this.inviteAnim.transform.GetChild(0).gameObject);
		}
	}

	public virtual void OnClick(UnityEngine.UI.Button inButton)
	{
		AudioPlayer.PlaySound((int)soundIndex.Press);
		// Dispatches on the button's GameObject name. Accepting joins the sender's room and hides
		// the notice; declining only hides it.
		if (inButton.gameObject.name == "Btn Join No")
		{
			this.StartCoroutine_Auto(this.HideInviteNotice());
		}
		else
		{
			if (inButton.gameObject.name == "Btn Join Yes")
			{
				this.StartCoroutine_Auto(this.JoinInvite(SteamX.GetInviteSenderStringID()));
				this.StartCoroutine_Auto(this.HideInviteNotice());
			}
		}
	}

	public virtual IEnumerator JoinInvite(string inSender)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": JoinInvite " + inSender);
		}
		// Clears the local player's web inbox entry so the accepted invite is not fetched again.
		this.ClearWebInvite(SteamX.GetSteamIDString());
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
		{
			MainManager mainManager = (MainManager)UnityEngine.Object.FindObjectOfType(typeof(MainManager));
			// Opens the character menu unless the player is already in one of the three online
			// menus.
			if (mainManager.currentMenu != (int)menuIndex.OnlineCharacter && mainManager.currentMenu != (int)menuIndex.Online && mainManager.currentMenu != (int)menuIndex.OnlineStage)
			{
				mainManager.MenuOpen(menuIndex.OnlineCharacter);
			}
			// The connection starts only after the menu leaves OnlineCharacter.
			while (mainManager.currentMenu == (int)menuIndex.OnlineCharacter)
			{
				yield return null;
			}
			PhotonX.Connect();
			// The room is named after the sender's ID, which is the same name the inviter's
			// InviteFriendRoutine searches for, so both sides reach one hidden room.
			this.StartCoroutine_Auto(PhotonX.CreateRoom(inSender, true));
		}
	}

	public virtual IEnumerator CheckWebInvite()
	{
		// SyncData writes its reply to the "OnlineInboxResult" PlayerPrefs key and sets a key with
		// the "_Done" suffix, which this loop polls each frame.
		this.StartCoroutine_Auto(DatabaseX.SyncData("OnlineInboxResult", SteamX.GetSteamIDString(), DatabaseX.urlInbox));
		while (!(PlayerPrefs.HasKey("OnlineInboxResult_Done")))
		{
			yield return null;
		}
		string result = PlayerPrefs.GetString("OnlineInboxResult");
		if (result.Contains("Success"))
		{
			// The reply is tab-separated; on success its second field is stored as the invite
			// sender's ID.
			var resultArray = result.Split("\t"[0]);
			SteamX.SetInviteSenderID(resultArray[1]);
		}
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": CheckForInvite " + PlayerPrefs.GetString("OnlineInboxResult"));
		}
	}

	public virtual void ClearWebInvite(string inSteamID)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": ClearWebInvite ");
		}
		this.StartCoroutine_Auto(DatabaseX.SyncData("OnlineInboxResult", inSteamID, DatabaseX.urlInbox));
	}

	public virtual void CancelInvite()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": CancelInvite ");
		}
		// Acts only when an invite is outstanding. It clears the receiver's inbox entry, stops the
		// invite routine and hides its notice.
		if (!(string.IsNullOrEmpty(this.inviteReceiver)))
		{
			this.ClearWebInvite(this.inviteReceiver);
			// Stopping by name works because InviteFriend starts the routine by name as well.
			this.StopCoroutine("InviteFriendRoutine");
			this.inviteReceiver = string.Empty;
			this.StartCoroutine_Auto(this.HideSmallNotice());
		}
	}

	public virtual void OnApplicationQuit()
	{
		// Withdraws any outstanding invite when the application exits.
		this.CancelInvite();
	}

	public virtual void InviteFriend(int index)
	{
		// Started by string name so CancelInvite can stop it with StopCoroutine.
		this.StartCoroutine("InviteFriendRoutine", index);
	}

	public virtual IEnumerator InviteFriendRoutine(int index)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": InviteFriend");
		}
		// A friend already reported in a room gets a 3-second notice and no invite.
		if (!(string.IsNullOrEmpty(PhotonX.GetFriendsRoom(SteamX.GetFriendsName(index)))))
		{
			this.ShowSmallNotice(LanguageX.GetText("Text Player currently in game"), "...........................................................................");
			yield return new WaitForSeconds(3f);
			this.StartCoroutine_Auto(this.HideSmallNotice());
		}
		else
		{
			// A SteamX lobby is created and awaited frame by frame before the invite is sent.
			if (!(SteamX.InLobby()))
			{
				SteamX.CreateLobby();
				while (!(SteamX.InLobby()))
				{
					yield return null;
				}
			}
			this.inviteReceiver = SteamX.friendsIDs[index].ToString();
			// The web invite payload is the receiver's ID and the sender's ID, separated by a
			// newline.
			string sendData = this.inviteReceiver + "\n" + SteamX.GetSteamIDString();
			if (PhotonX.isPhotonXDebugging)
			{
				Debug.Log(this.GetType() + ": InviteFriend sendData:" + sendData);
			}
			this.StartCoroutine_Auto(DatabaseX.SyncData("OnlineInviteResult", sendData, DatabaseX.urlInvite));
			while (!(PlayerPrefs.HasKey("OnlineInviteResult_Done")))
			{
				yield return null;
			}
			if (PhotonX.isPhotonXDebugging)
			{
				Debug.Log(this.GetType() + ": InviteFriend OnlineInviteResult:" + PlayerPrefs.GetString("OnlineInviteResult"));
			}
			SteamX.InviteFriend(index);
			this.ShowSmallNotice(LanguageX.GetText("Text Waiting for players"), string.Empty);
			// Search deadline 300 seconds from now, truncated to whole seconds.
			int timeout = (int)(Time.time + 300f);
			if (PhotonX.isPhotonXDebugging)
			{
				Debug.Log("PhotonX: InviteFriend Search:" + SteamX.GetSteamIDString());
			}
			bool isFound = false;
			// Polls the room list every 4 seconds for a room named after the local ID, which the
			// invitee's JoinInvite creates. Each poll adds a dot to the notice, so 20 seconds of
			// waiting shows five dots.
			do
			{
				RoomInfo[] rooms = PhotonNetwork.GetRoomList();
				for (int i = 0; i < rooms.Length; i++)
				{
					if (rooms[i].name == SteamX.GetSteamIDString())
					{
						isFound = true;
						break;
					}
				}
				this.smallDescLabel.text += ".";
				yield return new WaitForSeconds(4f);
			}
			while (!isFound && Time.time < timeout);
			// When the deadline passes without a match, the notice is hidden and no room is
			// joined.
			if (isFound)
			{
				PhotonX.Connect();
				this.StartCoroutine_Auto(PhotonX.CreateRoom(SteamX.GetSteamIDString(), true));
			}
			this.StartCoroutine_Auto(this.HideSmallNotice());
		}
	}

	/// <summary>
	/// Waits each frame until the client is in a lobby, then joins or creates the named room unless
	/// it is already in one. The room lists the Hidden key in the lobby; when inHidden is true,
	/// that key is set to "1".
	/// </summary>
	public static IEnumerator CreateRoom(string inRoomName, bool inHidden)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: CreateRoom " + inRoomName);
		}
		// An invite or named room is never a competition room, so OnJoinedRoom takes the menu
		// path.
		PhotonX.isCompetition = false;
		while (!(PhotonNetwork.insideLobby))
		{
			yield return null;
		}
		if (!(PhotonNetwork.inRoom))
		{
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.CustomRoomPropertiesForLobby = PhotonX.customProperties;
			roomOptions.MaxPlayers = (byte)PhotonX.maxPlayers;
			if (inHidden)
			{
				var ht = new Hashtable(2);
				ht[Hidden] = "1";
				roomOptions.CustomRoomProperties = ht;
			}
			PhotonNetwork.JoinOrCreateRoom(inRoomName, roomOptions, null);
		}
	}

	/// <summary>
	/// Competition matchmaking in the "Comp" lobby. When inCreate is false it tries to fill an
	/// existing room with room for maxPlayers, and OnPhotonRandomJoinFailed then calls this with
	/// true to create an unnamed room instead.
	/// </summary>
	public static void CompRoom(bool inCreate)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: JoinCompRoom");
		}
		PhotonX.isCompetition = true;
		if (!(PhotonNetwork.inRoom))
		{
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.CustomRoomPropertiesForLobby = PhotonX.customProperties;
			roomOptions.MaxPlayers = (byte)PhotonX.maxPlayers;
			if (!inCreate)
			{
				PhotonNetwork.JoinRandomRoom(null, (byte)PhotonX.maxPlayers, MatchmakingMode.FillRoom, new TypedLobby("Comp", LobbyType.Default), null, null);
			}
			else
			{
				PhotonNetwork.CreateRoom(null, roomOptions, new TypedLobby("Comp", LobbyType.Default));
			}
		}
	}

	/// <summary>
	/// Polls RoomTotal every 4 seconds until at least two slots are occupied. The master client
	/// then stores a random stage index and loads the level; automaticallySyncScene makes the other
	/// clients follow.
	/// </summary>
	public virtual IEnumerator StartCompWaitForPlayers()
	{
		this.ShowSmallNotice(LanguageX.GetText("Text Waiting for players"), string.Empty);
		int playerTotal = 0;
		while (playerTotal <= 1)
		{
			playerTotal = int.Parse(((PhotonNetwork.room.customProperties[PhotonX.RoomTotal])).ToString());
			this.smallDescLabel.text += ".";
			yield return new WaitForSeconds(4f);
		}
		if (PhotonNetwork.isMasterClient)
		{
			// Random.Range with int arguments excludes the upper bound, so the index runs from 0
			// to stagesLength - 1.
			PlayerPrefs.SetInt("StageSelect", UnityEngine.Random.Range(0, GameData.stagesLength));
			PhotonNetwork.automaticallySyncScene = true;
			PhotonNetwork.LoadLevel("Tutorial");
		}
		yield return new WaitForSeconds(2f);
		this.StartCoroutine_Auto(this.HideSmallNotice());
	}

	public virtual void StopCompWaitForPlayers()
	{
		// OnJoinedRoom starts this routine by name, so it can be stopped by name.
		this.StopCoroutine("StartCompWaitForPlayers");
		this.StartCoroutine_Auto(this.HideSmallNotice());
	}

	public virtual void OnConnectedToPhoton()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnConnectedToPhoton");
		}
		// Uses the saved username, or else a guest name: Random.Range(1, 9999) yields 1 to 9998,
		// for example "Guest42".
		if (PlayerPrefs.HasKey("Username"))
		{
			PhotonNetwork.playerName = PlayerPrefs.GetString("Username");
		}
		else
		{
			PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
		}
		PlayerDataX.UpdateData(0, charIndex.Name, PhotonNetwork.playerName);
	}

	public virtual IEnumerator OnJoinedRoom()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnJoinedRoom");
		}
		// The slot is claimed before any scene or menu handling.
		PhotonX.Join();
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
		{
			if (PhotonX.isCompetition)
			{
				this.StartCoroutine("StartCompWaitForPlayers");
			}
			else
			{
				MainManager mainManager = (MainManager)UnityEngine.Object.FindObjectOfType(typeof(MainManager));
				// Closes the current menu and waits for the side-menu hide animation before
				// opening the stage menu, with a back history leading through the online menus.
				mainManager.menus[mainManager.currentMenu].SendMessage("Close", UnityEngine.SendMessageOptions.DontRequireReceiver);
				yield return new WaitForSeconds(mainManager.animComponent["HideSideMenu"].length);
				MainManager.prevMenus = (object)new menuIndex[]{menuIndex.Main,menuIndex.Play,menuIndex.OnlineCharacter,menuIndex.Online} as int[];
				mainManager.MenuOpen(menuIndex.OnlineStage);
			}
		}
	}

	public virtual void OnJoinedLobby()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnJoinedLobby");
		}
	}

	public virtual void OnLeftRoom()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnLeftRoom: " + PhotonX.viewID);
		}
	}

	/// <summary>
	/// The creating client marks every slot free with "-1", so PlayerCount and FindEmptyViewIDs
	/// work from the start; 4 players give keys PhotonID + "0" to "3".
	/// </summary>
	public virtual void OnCreatedRoom()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnCreatedRoom");
		}
		Hashtable roomProperties = new Hashtable();
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			roomProperties.Add(PhotonX.PhotonID + i, "-1");
		}
		PhotonNetwork.room.SetCustomProperties(roomProperties, null, true);
	}

	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnPhotonPlayerDisconnected");
		}
		// Frees the departed player's slot only when that player held one.
		int newViewID = PhotonX.GetViewID(otherPlayer);
		if (newViewID >= 0)
		{
			PhotonX.RemovePlayer(newViewID);
		}
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log(this.GetType() + ": OnDisconnectedFromPhoton");
		}
		PhotonX.isCompetition = false;
	}

	public virtual void OnFailedToConnectToPhoton()
	{
		PhotonX.isConnectionFailed = true;
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("OnFailedToConnectToPhoton. StatusCode:  ServerAddress: " + PhotonNetwork.ServerAddress);
		}
	}

	public virtual void OnPhotonCreateRoomFailed()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			this.ErrorDialog = "Error: Can\'t create room (room name maybe already used).";
			Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
		}
	}

	public virtual void OnPhotonJoinRoomFailed(string[] cause)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			this.ErrorDialog = "Error: Can\'t join room (full or unknown room name). " + cause[1];
			Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
		}
	}

	public virtual void OnPhotonRandomJoinFailed()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			this.ErrorDialog = "Error: Can\'t join random room (none found).";
			Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
		}
		// In competition mode, a failed random join is followed by creating a new competition
		// room.
		if (PhotonX.isCompetition)
		{
			PhotonX.Connect();
			PhotonX.CompRoom(true);
		}
	}

	/// <summary>
	/// Returns the room reported for the friend with this exact name, or null when the friend list
	/// is null, empty or lacks the name.
	/// </summary>
	public static string GetFriendsRoom(string inName)
	{
		string room = null;
		var friends = PhotonNetwork.Friends;
		if (friends != null && friends.Count > 0)
		{
			for (int i = 0; i < friends.Count; i++)
			{
				if (friends[i].Name == inName)
				{
					room = (friends[i]).Room;
					break;
				}
			}
		}
		return room;
	}

	/// <summary>
	/// Returns the first listed room whose name matches exactly, or null.
	/// </summary>
	public static RoomInfo GetRoomInfo(string inName)
	{
		RoomInfo roomFound = null;
		var rooms = PhotonNetwork.GetRoomList();
		if (rooms != null && rooms.Length > 0)
		{
			foreach (RoomInfo roomInfo in rooms)
			{
				if (string.Equals(roomInfo.name, inName))
				{
					roomFound = roomInfo;
					break;
				}
			}
		}
		return roomFound;
	}

	/// <summary>
	/// Counts slots whose Photon ID entry exists and is not "-1".
	/// </summary>
	public static int PlayerCount()
	{
		int newCount = 0;
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
			{
				if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() != "-1")
				{
					newCount++;
				}
			}
		}
		return newCount;
	}

	/// <summary>
	/// Returns the index into otherPlayers of the first other player whose ID appears in no slot,
	/// or -1 when every other player holds a slot. The ID is compared as a string with the slot
	/// values.
	/// </summary>
	public static int FindNewPlayer()
	{
		int newPlayerIndex = -1;
		for (int j = 0; j < PhotonNetwork.otherPlayers.Length; j++)
		{
			newPlayerIndex = j;
			for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
			{
				if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
				{
					if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() == (PhotonNetwork.otherPlayers[j].ID).ToString())
					{
						newPlayerIndex = -1;
						break;
					}
				}
			}
			if (newPlayerIndex != -1)
			{
				break;
			}
		}
		return newPlayerIndex;
	}

	/// <summary>
	/// Lists slot indices whose entry is missing or "-1", in ascending order.
	/// </summary>
	public static int[] FindEmptyViewIDs()
	{
		var indexArray = new UnityScript.Lang.Array();
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			if (!(PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i)) || (PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() == "-1")
			{
				indexArray.Push(i);
			}
		}
		return indexArray.ToBuiltin(typeof(int)) as int[];
	}

	/// <summary>
	/// Returns the slot holding the local player's ID, or -1.
	/// </summary>
	public static int GetMyViewID()
	{
		int slot = -1;
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
			{
				if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() == (PhotonNetwork.player.ID).ToString())
				{
					slot = i;
					break;
				}
			}
		}
		return slot;
	}

	/// <summary>
	/// Returns the slot holding the given player's ID, or -1.
	/// </summary>
	public static int GetViewID(PhotonPlayer inPhotonPlayer)
	{
		int slot = -1;
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
			{
				if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() == (inPhotonPlayer.ID).ToString())
				{
					slot = i;
					break;
				}
			}
		}
		return slot;
	}

	/// <summary>
	/// Claims a free slot for the local player. When another player has joined but holds no slot
	/// yet, the lower player ID takes the first free slot and the higher takes the second, so both
	/// can claim at once without a clash.
	/// </summary>
	public static void Join()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: Join");
		}
		var RoomHT = new Hashtable();
		var ids = PhotonX.FindEmptyViewIDs();
		// Example: slot 0 holds "7" and slots 1–3 are free. Player 9 sees others [7, 10], finds 10
		// unclaimed, and since 9 < 10 it takes slot 1. Player 10 sees 9 as new and takes slot 2.
		if (PlayerCount() < PhotonNetwork.otherPlayers.Length)
		{
			int newPlayerIndex = PhotonX.FindNewPlayer();
			// When no unclaimed player is found, viewID keeps the value it already had.
			if (newPlayerIndex >= 0)
			{
				if (PhotonNetwork.player.ID < PhotonNetwork.otherPlayers[newPlayerIndex].ID)
				{
					if (ids.Length > 0)
					{
						PhotonX.viewID = ids[0];
					}
					else
					{
						PhotonX.viewID = -1;
					}
				}
				else
				{
					if (ids.Length > 1)
					{
						PhotonX.viewID = ids[1];
					}
					else
					{
						PhotonX.viewID = -1;
					}
				}
			}
		}
		else
		{
			if (ids.Length > 0)
			{
				PhotonX.viewID = ids[0];
			}
			else
			{
				PhotonX.viewID = -1;
			}
		}
		// Writes the player's IDs and name under the slot and raises RoomTotal by one, starting at
		// "1" when the key is missing.
		if (PhotonX.viewID >= 0)
		{
			RoomHT.Add(PhotonX.SteamID + PhotonX.viewID, SteamX.GetSteamIDString());
			RoomHT.Add(PhotonX.PhotonID + PhotonX.viewID, (PhotonNetwork.player.ID).ToString());
			RoomHT.Add(PhotonX.PhotonName + PhotonX.viewID, PhotonNetwork.playerName);

			PlayerDataX.TransferData(PhotonX.viewID, 0);
        	PlayerDataX.UpdateData(PhotonX.viewID, charIndex.Name, PhotonNetwork.playerName);

			if (!(PhotonNetwork.room.customProperties.ContainsKey(PhotonX.RoomTotal)))
			{
				RoomHT.Add(PhotonX.RoomTotal, "1");
			}
			else
			{
				RoomHT.Add(PhotonX.RoomTotal, (int.Parse(((PhotonNetwork.room.customProperties[PhotonX.RoomTotal])).ToString()) + 1).ToString());
			}
			PhotonNetwork.room.SetCustomProperties(RoomHT, null, true);
		}
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: Join viewID:" + PhotonX.viewID);
		}
	}

	/// <summary>
	/// Frees the local slot and recounts the other occupied slots into RoomTotal. It waits until
	/// the room properties show the slot freed, reverses Join's TransferData, clears viewID and
	/// passes the master role on before leaving the room.
	/// </summary>
	public static IEnumerator Leave()
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: Leave");
		}
		if (PhotonX.viewID >= 0 && PhotonNetwork.inRoom)
		{
			Hashtable RoomHT = new Hashtable();
			RoomHT.Add(PhotonX.PhotonID + PhotonX.viewID, "-1");
			RoomHT.Add(PhotonX.SteamID + PhotonX.viewID, "-1");
			int playerTotal = 0;
			for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
			{
				if (PhotonX.viewID != i)
				{
					if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
					{
						if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() != "-1")
						{
							playerTotal += 1;
						}
					}
				}
			}
			RoomHT.Add(PhotonX.RoomTotal, playerTotal.ToString());
			PhotonNetwork.room.SetCustomProperties(RoomHT, null, true);
			TalleyX.ResetPlayersTalley(PhotonX.viewID);
			// The loop exits once either key is missing or reads "-1".
			while (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + PhotonX.viewID) && (PhotonNetwork.room.customProperties[PhotonX.PhotonID + PhotonX.viewID]).ToString() != "-1" && PhotonNetwork.room.customProperties.ContainsKey(PhotonX.SteamID + PhotonX.viewID) && (PhotonNetwork.room.customProperties[PhotonX.SteamID + PhotonX.viewID]).ToString() != "-1")
			{
				yield return null;
			}
			PlayerDataX.TransferData(0, PhotonX.viewID);
			PhotonX.viewID = -1;
			PhotonX.ReassignMaster();
		}
		PhotonNetwork.LeaveRoom();
	}

	/// <summary>
	/// Frees the given slot and recomputes RoomTotal from the other occupied slots instead of
	/// decrementing it.
	/// </summary>
	public static void RemovePlayer(int inViewID)
	{
		if (PhotonX.isPhotonXDebugging)
		{
			Debug.Log("PhotonX: RemovePlayer " + inViewID);
		}
		Hashtable RoomHT = new Hashtable();
		RoomHT.Add(PhotonX.PhotonID + inViewID, "-1");
		RoomHT.Add(PhotonX.SteamID + inViewID, "-1");
		int playerTotal = 0;
		for (int i = 0; i < PhotonNetwork.room.maxPlayers; i++)
		{
			if (inViewID != i)
			{
				if (PhotonNetwork.room.customProperties.ContainsKey(PhotonX.PhotonID + i))
				{
					if ((PhotonNetwork.room.customProperties[PhotonX.PhotonID + i]).ToString() != "-1")
					{
						playerTotal += 1;
					}
				}
			}
		}
		RoomHT.Add(PhotonX.RoomTotal, playerTotal.ToString());
		PhotonNetwork.room.SetCustomProperties(RoomHT, null, true);
	}

	/// <summary>
	/// Passes the master role to the first non-null other player, but only when this client is
	/// master and more than one other player remains.
	/// </summary>
	public static void ReassignMaster()
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.otherPlayers.Length > 1)
			{
				for (int j = 0; j < PhotonNetwork.otherPlayers.Length; j++)
				{
					if (PhotonNetwork.otherPlayers[j] != null)
					{
						PhotonNetwork.SetMasterClient(PhotonNetwork.otherPlayers[j]);
						break;
					}
				}
			}
		}
	}
}
