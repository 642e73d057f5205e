using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

/// <summary>
/// The game's Steam wrapper: sign-in, friends and avatars, lobby invites, stats and the weekly
/// competition leaderboard. Everything is static; a SteamX component in the first scene signs in
/// on Awake. Steam answers requests later, on SteamAPI.RunCallbacks, which the methods the menus
/// poll run first, so no call here waits.
/// </summary>
[Serializable]
public class SteamX : MonoBehaviour
{
	[NonSerialized]
	public static bool isConnected;
	[NonSerialized]
	public static bool isStatsReceived;
	// The player's rank after an upload; 0 until Steam answers.
	[NonSerialized]
	public static int rank;
	// Null until GetDownloadedLeaderboardEntry has read the downloaded entries.
	[NonSerialized]
	public static string[] weeklyLeaderboardNames;
	[NonSerialized]
	public static int[] weeklyLeaderboardScores;
	[NonSerialized]
	public static string[] weeklyLeaderboardAvatars;
	// Parallel to the names GetFriendsOnline returns.
	[NonSerialized]
	public static Sprite[] friendsAvatars;
	[NonSerialized]
	public static ulong[] friendsIDs;

	private static ulong inviteSenderID;
	private static ulong lobbyID;
	private static SteamLeaderboard_t leaderboard;
	private static bool isLeaderboardFound;
	private static SteamLeaderboardEntries_t leaderboardEntries;
	private static int leaderboardEntryCount = -1;
	private static Callback<UserStatsReceived_t> statsReceived;
	private static CallResult<LeaderboardFindResult_t> leaderboardFound;
	private static CallResult<LeaderboardScoreUploaded_t> scoreUploaded;
	private static CallResult<LeaderboardScoresDownloaded_t> scoresDownloaded;
	private static CallResult<LobbyCreated_t> lobbyCreated;

	/// <summary>
	/// Signs in once per run. The persona name is written to "Username" on every Awake, so it is
	/// back after a settings reset (DeleteAll, then the Start scene); PhotonX uses it as the
	/// player's online name and the character menus show it beside the Steam avatar.
	/// </summary>
	public void Awake ()
	{
		if (!isConnected && SteamAPI.Init())
		{
			isConnected = true;
			statsReceived = Callback<UserStatsReceived_t>.Create(p => isStatsReceived = p.m_eResult == EResult.k_EResultOK);
			leaderboardFound = CallResult<LeaderboardFindResult_t>.Create((p, failed) => { leaderboard = p.m_hSteamLeaderboard; isLeaderboardFound = !failed && p.m_bLeaderboardFound != 0; });
			scoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create((p, failed) => { if (!failed && p.m_bSuccess != 0) rank = p.m_nGlobalRankNew; });
			scoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create((p, failed) => { if (!failed) { leaderboardEntries = p.m_hSteamLeaderboardEntries; leaderboardEntryCount = p.m_cEntryCount; } });
			lobbyCreated = CallResult<LobbyCreated_t>.Create((p, failed) => { if (!failed && p.m_eResult == EResult.k_EResultOK) lobbyID = p.m_ulSteamIDLobby; });
		}
		if (isConnected) PlayerPrefs.SetString("Username", SteamFriends.GetPersonaName());
	}

	public static string GetSteamIDString ()
	{
		return SteamUser.GetSteamID().ToString();
	}

	/// <summary>
	/// Null when Steam has no avatar for that ID (yet); callers then keep their sprite.
	/// </summary>
	public static Sprite GetAvatar (string steamId)
	{
		ulong id;
		if (!ulong.TryParse(steamId, out id) || SteamFriends.GetLargeFriendAvatar(new CSteamID(id)) <= 0) return null;
		Sprite avatar = new Sprite();
		avatar.name = "Avatar " + steamId;
		return avatar;
	}

	/// <summary>
	/// Fills friendsIDs and friendsAvatars for the friends now online, in the order of the names
	/// returned; the friends list passes the row index back to GetFriendsName and InviteFriend.
	/// </summary>
	public static string[] GetFriendsOnline ()
	{
		List<ulong> ids = new List<ulong>();
		int count = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
		for (int i = 0; i < count; i++)
		{
			CSteamID friend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
			if (SteamFriends.GetFriendPersonaState(friend) != EPersonaState.k_EPersonaStateOffline) ids.Add(friend.m_SteamID);
		}
		friendsIDs = ids.ToArray();
		friendsAvatars = new Sprite[friendsIDs.Length];
		string[] names = new string[friendsIDs.Length];
		for (int i = 0; i < friendsIDs.Length; i++)
		{
			names[i] = GetFriendsName(i);
			friendsAvatars[i] = GetAvatar(friendsIDs[i].ToString());
		}
		return names;
	}

	public static string GetFriendsName (int index)
	{
		return SteamFriends.GetFriendPersonaName(new CSteamID(friendsIDs[index]));
	}

	public static void InviteFriend (int index)
	{
		SteamMatchmaking.InviteUserToLobby(new CSteamID(lobbyID), new CSteamID(friendsIDs[index]));
	}

	public static bool InLobby ()
	{
		SteamAPI.RunCallbacks();
		return lobbyID != 0;
	}

	public static void CreateLobby ()
	{
		lobbyCreated.Set(SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, 4));
	}

	// The pending invite's sender; PhotonX sets it from the web inbox and joins the room named after it.
	public static bool IsInviteValid ()
	{
		return inviteSenderID != 0;
	}

	public static string GetInviteSenderName ()
	{
		return SteamFriends.GetFriendPersonaName(new CSteamID(inviteSenderID));
	}

	public static string GetInviteSenderStringID ()
	{
		return inviteSenderID.ToString();
	}

	public static void SetInviteSenderID (string inID)
	{
		ulong.TryParse(inID, out inviteSenderID);
	}

	public static void ClearInvite ()
	{
		inviteSenderID = 0;
	}

	/// <summary>
	/// Polled by CompMenu until isStatsReceived: the first call asks Steam, a later one receives.
	/// </summary>
	public static void UpdateStats ()
	{
		SteamAPI.RunCallbacks();
		if (!isStatsReceived) SteamUserStats.RequestCurrentStats();
	}

	public static void ResetStats ()
	{
		SteamUserStats.ResetAllStats(true);
	}

	public static float RecieveStats (string name)
	{
		int value;
		SteamUserStats.GetStat(name, out value);
		return value;
	}

	public static void SendStats (string name, float value)
	{
		SteamUserStats.SetStat(name, (int)value);
		SteamUserStats.StoreStats();
	}

	/// <summary>
	/// Returns the new value, or -1 when Steam refuses the stat.
	/// </summary>
	public static int AddStats (string name, int value)
	{
		int current;
		if (!SteamUserStats.GetStat(name, out current) || !SteamUserStats.SetStat(name, current + value)) return -1;
		SteamUserStats.StoreStats();
		return current + value;
	}

	public static void ShowProgress (string name, float current, float max)
	{
		SteamUserStats.IndicateAchievementProgress(name, (uint)current, (uint)max);
	}

	/// <summary>
	/// Forgets the last week's board, rank and entries; answers still pending are taken first so
	/// they cannot land afterwards.
	/// </summary>
	public static void ResetLeaderboard ()
	{
		SteamAPI.RunCallbacks();
		isLeaderboardFound = false;
		rank = 0;
		leaderboardEntryCount = -1;
		weeklyLeaderboardNames = null;
	}

	public static bool CheckLeaderboard ()
	{
		SteamAPI.RunCallbacks();
		return isLeaderboardFound;
	}

	// One leaderboard per competition week.
	public static void ShowLeaderboard (int week)
	{
		leaderboardFound.Set(SteamUserStats.FindOrCreateLeaderboard("CompWeek" + week, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
	}

	/// <summary>
	/// Keeps the best score on the week's board; rank is set when Steam answers.
	/// </summary>
	public static void UploadLeaderBoardScore (int score)
	{
		SteamAPI.RunCallbacks();
		if (isLeaderboardFound) scoreUploaded.Set(SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
	}

	public static bool CheckLeaderboardEntry ()
	{
		SteamAPI.RunCallbacks();
		return leaderboardEntryCount >= 0;
	}

	// The top ten of the week.
	public static void DownloadLeaderboard ()
	{
		scoresDownloaded.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10));
	}

	/// <summary>
	/// Reads the downloaded entries into the weekly arrays; the names are set last, since
	/// CompMenu waits for them. Nothing is read while no download has answered (a Retry's
	/// UpdateStats may have reset the board under a running one).
	/// </summary>
	public static void GetDownloadedLeaderboardEntry ()
	{
		if (!CheckLeaderboardEntry()) return;
		string[] names = new string[leaderboardEntryCount];
		weeklyLeaderboardScores = new int[leaderboardEntryCount];
		weeklyLeaderboardAvatars = new string[leaderboardEntryCount];
		for (int i = 0; i < leaderboardEntryCount; i++)
		{
			LeaderboardEntry_t entry;
			SteamUserStats.GetDownloadedLeaderboardEntry(leaderboardEntries, i, out entry, null, 0);
			names[i] = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
			weeklyLeaderboardScores[i] = entry.m_nScore;
			weeklyLeaderboardAvatars[i] = entry.m_steamIDUser.ToString();
		}
		weeklyLeaderboardNames = names;
	}
}
