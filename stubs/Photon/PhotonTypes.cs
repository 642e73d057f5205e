// Stand-in for PUN classic (Photon Unity Networking): its enums, the PunRPC attribute and the player, message,
// stream, room, lobby and friend types the game calls. Rooms live on the in-process server in PhotonNetwork.cs.
using System;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PhotonTargets { All = 0, Others = 1, MasterClient = 2, AllBuffered = 3, OthersBuffered = 4 }
public enum ClientState { PeerCreated = 1, JoinedLobby = 4, Joining = 8, Joined = 9, Leaving = 10, ConnectingToMasterserver = 12, ConnectedToMaster = 16 }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7 }
public enum LobbyType { Default = 0 }
public enum MatchmakingMode { FillRoom = 0 }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
	public PhotonPlayer(int id) { ID = id; }
	// The actor number in the room; -1 outside a room.
	public int ID { get; internal set; }
	public string name { get; internal set; }
}

public struct PhotonMessageInfo
{
	public PhotonMessageInfo(double time) { timestamp = time; }
	public double timestamp { get; private set; }
}

// With one client nothing is sent to others, so PUN never serializes a view here; the stream only holds values.
public class PhotonStream
{
	readonly Queue<object> data = new Queue<object>();
	public PhotonStream(bool write) { isWriting = write; }
	public bool isWriting { get; private set; }
	public void Serialize(ref bool value) { if (isWriting) data.Enqueue(value); else value = (bool)data.Dequeue(); }
	public void Serialize(ref short value) { if (isWriting) data.Enqueue(value); else value = (short)data.Dequeue(); }
}

public class RoomOptions
{
	public byte MaxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
	internal readonly string name;
	public TypedLobby(string name, LobbyType type) { this.name = name ?? ""; }
}

public class FriendInfo
{
	public string Name { get; internal set; }
	public bool IsOnline { get; internal set; }
	public string Room { get; internal set; }
	public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal string lobby;
	internal int masterId, lastId;

	public string name { get; protected set; }
	public bool open { get; protected set; }
	public byte maxPlayers { get; protected set; }
	public int playerCount { get { return players.Count; } }
	public Hashtable customProperties { get; protected set; }
}

public class Room : RoomInfo
{
	internal Room(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		name = roomName;
		open = true;
		options = options ?? new RoomOptions();
		maxPlayers = options.MaxPlayers;
		customProperties = new Hashtable();
		if (options.CustomRoomProperties != null) SetCustomProperties(options.CustomRoomProperties);
		lobby = typedLobby == null ? "" : typedLobby.name;
	}

	public new bool open { get { return base.open; } set { base.open = value; } }

	// As PUN classic without expected values: merged into the local copy at once, a null value removes the key.
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		foreach (KeyValuePair<object, object> e in propertiesToSet)
			if (e.Value == null) customProperties.Remove(e.Key);
			else customProperties[e.Key] = e.Value;
	}
}
