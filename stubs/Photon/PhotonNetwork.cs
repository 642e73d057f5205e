// Stand-in for PUN classic's PhotonNetwork, with an in-process server for this client and the other players that
// PhotonServer brings: connect, lobby, rooms (create, join, join-or-create, join random, leave), friends, instantiate
// and level loading. As in PUN the answers come later: they are queued and a hidden PhotonHandler object delivers
// them in its Update, sending each callback to every GameObject that has a MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Not PUN: the in-process server's settings, for the host and the tests.
public static class PhotonServer
{
	// When false, connecting fails with OnFailedToConnectToPhoton.
	public static bool Available = true;
	// The names FindFriends finds online, each with the name of the room it is in ("" for none).
	public static readonly Dictionary<string, string> OnlineFriends = new Dictionary<string, string>();

	// Other players: one who opens a room of their own (its master), one who comes into a room (in this client's room
	// the scene gets OnPhotonPlayerConnected) and one who goes (OnPhotonPlayerDisconnected). What their own game
	// writes into the room's properties is the caller's to write.
	public static Room Open(string roomName, RoomOptions options) { return PhotonNetwork.Open(new Room(roomName, options, null)); }
	public static PhotonPlayer Arrive(Room room, string playerName) { return PhotonNetwork.Arrive(room, playerName); }
	public static void Depart(string playerName) { PhotonNetwork.Depart(playerName); }
}

public static class PhotonNetwork
{
	static readonly List<Room> rooms = new List<Room>();
	static readonly List<GameObject> instantiated = new List<GameObject>();
	static readonly Queue<Action> answers = new Queue<Action>();
	static PhotonHandler handler;
	static ClientState state = ClientState.PeerCreated;

	public static bool automaticallySyncScene { get; set; }
	public static string playerName { get; set; } = "";
	public static List<FriendInfo> Friends { get; set; }
	public static PhotonPlayer player { get; } = new PhotonPlayer(-1);
	public static Room room { get; private set; }
	public static ClientState connectionStateDetailed { get { return state; } }
	public static bool connecting { get { return state == ClientState.ConnectingToMasterserver; } }
	public static bool connected { get { return state != ClientState.PeerCreated && !connecting; } }
	public static bool insideLobby { get { return state == ClientState.JoinedLobby; } }
	public static bool inRoom { get { return state == ClientState.Joined; } }
	public static bool isMasterClient { get { return inRoom && room.masterId == player.ID; } }
	public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); } }
	public static int countOfPlayersInRooms { get { return rooms.Sum(r => r.playerCount); } }
	public static double time { get { return Time.time; } }
	public static string ServerAddress { get { return "localhost"; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != ClientState.PeerCreated) { Debug.LogWarning("Connect failed: can only connect while disconnected. State: " + state); return false; }
		state = ClientState.ConnectingToMasterserver;
		Later(() =>
		{
			if (!PhotonServer.Available) { state = ClientState.PeerCreated; Broadcast("OnFailedToConnectToPhoton"); return; }
			state = ClientState.ConnectedToMaster;
			Broadcast("OnConnectedToPhoton");
			Later(JoinLobby);
		});
		return true;
	}

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return ConnectUsingSettings(gameVersion); }

	// The in-process peer has nothing to wait for: the client is back in PeerCreated at once.
	public static void Disconnect()
	{
		answers.Clear();
		LeaveServerRoom();
		state = ClientState.PeerCreated;
		Later(() => Broadcast("OnDisconnectedFromPhoton"));
	}

	public static RoomInfo[] GetRoomList() { return insideLobby ? rooms.Where(r => r.lobby == "").ToArray() : new RoomInfo[0]; }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Request(() =>
		{
			if (roomName != null && Find(roomName) != null) Fail("OnPhotonCreateRoomFailed");
			else Enter(new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions, typedLobby), true);
		});
	}

	public static bool JoinRoom(string roomName) { return Request(() => Join(Find(roomName))); }

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinOrCreateRoom failed. A roomname is required."); return false; }
		return Request(() =>
		{
			Room r = Find(roomName);
			if (r == null) Enter(new Room(roomName, roomOptions, typedLobby), true); else Join(r);
		});
	}

	// FillRoom: the oldest open room of that lobby with a free place and the expected properties.
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
	{
		string lobby = typedLobby == null ? "" : typedLobby.name;
		return Request(() =>
		{
			Room r = rooms.FirstOrDefault(x => x.lobby == lobby && x.open && !Full(x) && (expectedMaxPlayers == 0 || x.maxPlayers == expectedMaxPlayers)
				&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(e => Equals(x.customProperties[e.Key], e.Value))));
			if (r == null) Fail("OnPhotonRandomJoinFailed"); else Enter(r, false);
		});
	}

	public static bool LeaveRoom()
	{
		if (!inRoom) { Debug.LogWarning("LeaveRoom failed: not in a room."); return false; }
		state = ClientState.Leaving;
		Later(() =>
		{
			LeaveServerRoom();
			state = ClientState.ConnectedToMaster;
			Broadcast("OnLeftRoom");
			Later(JoinLobby);
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!inRoom) return false;
		room.masterId = masterClientPlayer.ID;
		return true;
	}

	// Answered from the Steam stand-in's friends and PhotonServer.OnlineFriends (with their rooms); Friends is filled
	// when the answer arrives.
	public static bool FindFriends(string[] friendsToFind)
	{
		if (state != ClientState.JoinedLobby && state != ClientState.ConnectedToMaster) return false;
		Later(() => Friends = friendsToFind.Select(n =>
		{
			string r;
			Room where = Where(n);
			bool online = PhotonServer.OnlineFriends.TryGetValue(n, out r) | Steamworks.SteamFriends.IsOnline(n) | where != null;
			return new FriendInfo { Name = n, IsOnline = online, Room = r ?? (where != null ? where.name : "") };
		}).ToList());
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName, typeof(GameObject)), position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true)) view.mine = true;
		instantiated.Add(go);
		return go;
	}

	public static void DestroyAll()
	{
		foreach (GameObject go in instantiated) if (go) UnityEngine.Object.Destroy(go);
		instantiated.Clear();
	}

	// Buffered RPCs would only reach clients joining later, and there are none.
	public static void RemoveRPCs(PhotonView targetPhotonView) { }

	public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

	static Room Find(string roomName) { return rooms.FirstOrDefault(r => r.name == roomName); }
	static Room Where(string playerName) { return rooms.FirstOrDefault(r => r.players.Any(p => p != player && p.name == playerName)); }

	internal static Room Open(Room r) { rooms.Add(r); return r; }

	internal static PhotonPlayer Arrive(Room r, string playerName)
	{
		if (Full(r)) { Debug.LogWarning("Game full"); return null; }
		var p = new PhotonPlayer(++r.lastId) { name = playerName };
		r.players.Add(p);
		if (r.playerCount == 1) r.masterId = p.ID;
		if (r == room) Later(() => Broadcast("OnPhotonPlayerConnected", p));
		return p;
	}

	internal static void Depart(string playerName)
	{
		Room r = Where(playerName);
		if (r == null) return;
		PhotonPlayer p = r.players.First(x => x != player && x.name == playerName);
		r.players.Remove(p);
		if (r.playerCount == 0) rooms.Remove(r);
		else if (r.masterId == p.ID) r.masterId = r.players.Min(x => x.ID);
		if (r == room) Later(() => Broadcast("OnPhotonPlayerDisconnected", p));
	}
	static bool Full(Room r) { return r.maxPlayers > 0 && r.playerCount >= r.maxPlayers; }

	static bool Request(Action answer)
	{
		if (!insideLobby) { Debug.LogError("Operation failed: the client is not in the lobby. State: " + state); return false; }
		state = ClientState.Joining;
		Later(answer);
		return true;
	}

	static void Join(Room r)
	{
		if (r == null) Fail("OnPhotonJoinRoomFailed", new[] { "32758", "Game does not exist" });
		else if (!r.open) Fail("OnPhotonJoinRoomFailed", new[] { "32764", "Game closed" });
		else if (Full(r)) Fail("OnPhotonJoinRoomFailed", new[] { "32765", "Game full" });
		else Enter(r, false);
	}

	static void Fail(string callback, object arg = null)
	{
		state = ClientState.JoinedLobby;
		Broadcast(callback, arg);
	}

	static void Enter(Room r, bool created)
	{
		if (created) rooms.Add(r);
		player.ID = ++r.lastId;
		r.players.Add(player);
		if (created) r.masterId = player.ID;
		room = r;
		state = ClientState.Joined;
		if (created) Broadcast("OnCreatedRoom");
		Broadcast("OnJoinedRoom");
	}

	// PUN destroys the objects this client instantiated when it leaves; an empty room is gone.
	static void LeaveServerRoom()
	{
		if (room == null) return;
		DestroyAll();
		room.players.Remove(player);
		if (room.playerCount == 0) rooms.Remove(room);
		else if (room.masterId == player.ID) room.masterId = room.players.Min(p => p.ID);
		room = null;
		player.ID = -1;
	}

	static void JoinLobby()
	{
		state = ClientState.JoinedLobby;
		Broadcast("OnJoinedLobby");
	}

	static void Later(Action answer)
	{
		if (!handler)
		{
			GameObject go = new GameObject("PhotonMono");
			handler = (PhotonHandler)go.AddComponent(typeof(PhotonHandler));
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		answers.Enqueue(answer);
	}

	// Runs the answers queued before this frame; those they queue wait for the next.
	internal static void Deliver()
	{
		for (int n = answers.Count; n > 0 && answers.Count > 0; n--) answers.Dequeue()();
	}

	static void Broadcast(string callback, object arg = null)
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Select(mb => ((MonoBehaviour)mb).gameObject).Distinct().ToList())
			if (!go) continue;
			else if (arg == null) go.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(callback, arg, SendMessageOptions.DontRequireReceiver);
	}
}

internal class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Deliver(); }
}
