// Stand-in for Steamworks.NET (the Steam client API), holding only what the game's SteamX calls: a running client
// with one local user (name from the setting STEAM_PERSONA_NAME, else "Player", and one blank avatar image), friends
// only where a test adds them (SteamFriends.AddFriend), stats and one leaderboard per name kept in memory for the run.
// Call results and callbacks are delivered on the next SteamAPI.RunCallbacks, as the client does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() { return m_SteamID.ToString(); }
	}
	public struct SteamAPICall_t { public ulong m_SteamAPICall; }
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }
	public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nScore; }
	public struct UserStatsReceived_t { public EResult m_eResult; }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public int m_nGlobalRankNew; }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }

	public enum EResult { k_EResultOK = 1 }
	public enum EFriendFlags { k_EFriendFlagImmediate = 4 }
	public enum EPersonaState { k_EPersonaStateOffline = 0, k_EPersonaStateOnline = 1 }
	public enum ELobbyType { k_ELobbyTypeFriendsOnly = 1 }
	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending = 2 }
	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0 }

	public static class SteamAPI
	{
		static Action pending;
		static ulong lastCall;
		static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		/// <summary>
		/// Always true here; the real Init returns false when it cannot reach a running Steam
		/// client.
		/// </summary>
		public static bool Init() { return true; }
		public static void RunCallbacks() { Action run = pending; pending = null; if (run != null) run(); }
		internal static void Later(Action a) { pending += a; }
		internal static SteamAPICall_t Complete(object result) { results[++lastCall] = result; return new SteamAPICall_t { m_SteamAPICall = lastCall }; }
		internal static object Take(SteamAPICall_t call) { object r; results.Remove(call.m_SteamAPICall, out r); return r; }
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static DispatchDelegate handlers;
		public static Callback<T> Create(DispatchDelegate func) { handlers += func; return new Callback<T>(); }
		internal static void Post(T param) { SteamAPI.Later(() => { if (handlers != null) handlers(param); }); }
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;
		ulong call;
		public static CallResult<T> Create(APIDispatchDelegate func) { return new CallResult<T> { func = func }; }
		// A newer Set replaces the call waited for, as in Steamworks.NET.
		public void Set(SteamAPICall_t hAPICall)
		{
			call = hAPICall.m_SteamAPICall;
			// bIOFailure is always false here, whereas the real library passes true when the call
			// fails.
			SteamAPI.Later(() => { object r = SteamAPI.Take(hAPICall); if (call == hAPICall.m_SteamAPICall && r != null) func((T)r, false); });
		}
	}

	public static class SteamUser
	{
		/// <summary>
		/// A fixed ID on every run, where the real call returns the signed-in user's own ID.
		/// </summary>
		public static CSteamID GetSteamID() { return new CSteamID(76561197960265729UL); }
	}

	public static class SteamFriends
	{
		static readonly List<(ulong id, string name, bool online)> friends = new List<(ulong, string, bool)>();
		/// <summary>Test hook: adds a friend of the local user.</summary>
		public static void AddFriend(ulong id, string name, bool online) { friends.Add((id, name, online)); }
		// For the Photon stand-in's FindFriends: a friend of this name is signed in.
		internal static bool IsOnline(string name) { return friends.Any(f => f.name == name && f.online); }
		public static string GetPersonaName() { return Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME") ?? "Player"; }
		/// <summary>
		/// The flags are ignored and every added friend is counted; the real call counts only
		/// friends that match the flags.
		/// </summary>
		public static int GetFriendCount(EFriendFlags iFriendFlags) { return friends.Count; }
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return new CSteamID(friends[iFriend].id); }
		public static string GetFriendPersonaName(CSteamID id)
		{
			if (id.m_SteamID == SteamUser.GetSteamID().m_SteamID) return GetPersonaName();
			return friends.FirstOrDefault(f => f.id == id.m_SteamID).name ?? "";
		}
		public static EPersonaState GetFriendPersonaState(CSteamID id)
		{
			return friends.Any(f => f.id == id.m_SteamID && f.online) ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
		}
		// Image handle 1 is the one blank avatar; 0 means no avatar, as for users this client knows nothing of.
		public static int GetLargeFriendAvatar(CSteamID id)
		{
			return id.m_SteamID == SteamUser.GetSteamID().m_SteamID || friends.Any(f => f.id == id.m_SteamID) ? 1 : 0;
		}
	}

	public static class SteamMatchmaking
	{
		static ulong lobbies;
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			return SteamAPI.Complete(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = 109775240917000000UL + ++lobbies });
		}
		/// <summary>
		/// Sends nothing and only reports true for a non-zero lobby ID; the real call sends the
		/// invite to that user.
		/// </summary>
		public static bool InviteUserToLobby(CSteamID steamIDLobby, CSteamID steamIDInvitee) { return steamIDLobby.m_SteamID != 0; }
	}

	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly List<string> boardNames = new List<string>();
		static readonly List<Dictionary<ulong, int>> boards = new List<Dictionary<ulong, int>>();
		static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

		public static bool RequestCurrentStats() { Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK }); return true; }
		public static bool GetStat(string pchName, out int pData) { stats.TryGetValue(pchName, out pData); return true; }
		public static bool SetStat(string pchName, int nData) { stats[pchName] = nData; return true; }
		public static bool StoreStats() { return true; }
		public static bool ResetAllStats(bool bAchievementsToo) { stats.Clear(); return true; }
		/// <summary>
		/// Does nothing here; the real client shows the user a progress notification.
		/// </summary>
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) { return true; }

		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			if (!boardNames.Contains(pchLeaderboardName)) { boardNames.Add(pchLeaderboardName); boards.Add(new Dictionary<ulong, int>()); }
			var board = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)boardNames.IndexOf(pchLeaderboardName) + 1 };
			return SteamAPI.Complete(new LeaderboardFindResult_t { m_hSteamLeaderboard = board, m_bLeaderboardFound = 1 });
		}
		static LeaderboardEntry_t[] Sorted(SteamLeaderboard_t board)
		{
			return boards[(int)board.m_SteamLeaderboard - 1].OrderByDescending(e => e.Value)
				.Select(e => new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.Key), m_nScore = e.Value }).ToArray();
		}
		// Keeps the user's best score; the reply carries the user's rank from 1.
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			ulong user = SteamUser.GetSteamID().m_SteamID;
			Dictionary<ulong, int> board = boards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
			int old;
			if (!board.TryGetValue(user, out old) || nScore > old) board[user] = nScore;
			int rank = Array.FindIndex(Sorted(hSteamLeaderboard), e => e.m_steamIDUser.m_SteamID == user) + 1;
			return SteamAPI.Complete(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_nGlobalRankNew = rank });
		}
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			LeaderboardEntry_t[] entries = Sorted(hSteamLeaderboard).Skip(nRangeStart - 1).Take(nRangeEnd - nRangeStart + 1).ToArray();
			downloads.Add(entries);
			var handle = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count };
			return SteamAPI.Complete(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = handle, m_cEntryCount = entries.Length });
		}
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = downloads[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1][index];
			return true;
		}
	}
}
