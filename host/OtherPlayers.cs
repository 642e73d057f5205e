using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The other players of the online jobs, on the Photon, Steam and backend stand-ins: their rooms, written into the
// room's properties as their own game's PhotonX writes them, their coming and going, Steam friends and their invites.
public static class OtherPlayers
{
	static readonly List<string> known = new List<string>();

	// Each name its own Steam ID, the same for the friend and the player in a room.
	static string SteamId(string name)
	{
		if (!known.Contains(name)) known.Add(name);
		return (76561197960266000UL + (ulong)known.IndexOf(name)).ToString();
	}

	// As the player's Create Game: a room named after them, every slot empty (OnCreatedRoom), then theirs.
	public static void OpenRoom(string name)
	{
		Room room = PhotonServer.Open(name, new RoomOptions { MaxPlayers = (byte)PhotonX.maxPlayers, CustomRoomPropertiesForLobby = PhotonX.customProperties });
		var slots = new Hashtable();
		for (int i = 0; i < room.maxPlayers; i++) slots.Add(PhotonX.PhotonID + i, "-1");
		room.SetCustomProperties(slots);
		Join(room, name);
	}

	// As PhotonX.Join on the player's side: the first free slot takes their IDs and name, and the total rises by one.
	public static void Join(Room room, string name)
	{
		PhotonPlayer player = room == null ? null : PhotonServer.Arrive(room, name);
		if (player == null) { Debug.Log("No room for " + name + " to join."); return; }
		int slot = Enumerable.Range(0, room.maxPlayers).FirstOrDefault(i => !room.customProperties.ContainsKey(PhotonX.PhotonID + i) || room.customProperties[PhotonX.PhotonID + i].ToString() == "-1");
		object total = room.customProperties[PhotonX.RoomTotal];
		room.SetCustomProperties(new Hashtable
		{
			{ PhotonX.SteamID + slot, SteamId(name) }, { PhotonX.PhotonID + slot, player.ID.ToString() }, { PhotonX.PhotonName + slot, name },
			{ PhotonX.RoomTotal, total == null ? "1" : (int.Parse(total.ToString()) + 1).ToString() }
		});
	}

	public static void Friend(string name, bool online) { SteamFriends.AddFriend(ulong.Parse(SteamId(name)), name, online); }

	// The friend's invite waits in this user's web inbox, as their InviteFriend posts it.
	public static void Invite(string name) { GameBackend.Backend.invites[SteamX.GetSteamIDString()] = SteamId(name); }
}
