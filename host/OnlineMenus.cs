using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The online menus: character select with the Steam user, the Photon lobby, the room's stage menu, the weekly
// competition.
public static partial class Scenes
{
	static GameObject BuildOnlineCharacterMenu() { return OnlineCharacter("OnlineCharacter", menuIndex.Online, "Btn Next", "Btn Back"); }

	// No script of its own: the online character menu whose select goes on to CompPlay (its Next button would open
	// Online, so it has none).
	static GameObject BuildCompCharacterMenu() { return OnlineCharacter("CompCharacter", menuIndex.CompPlay, "Btn Back"); }

	static GameObject OnlineCharacter(string name, menuIndex next, params string[] buttons)
	{
		OnlineCharacterMenu menu = Menu<OnlineCharacterMenu>("Menu " + name, canvas);
		foreach (string button in buttons) Btn(button, menu.gameObject, menu.OnClick);
		menu.playerAvatar = OnlineAvatar("Avatar", menu.gameObject);
		menu.characterSelect = CharacterSelect(name + " Select", 1, next);
		return menu.gameObject;
	}

	static GUIAvatar OnlineAvatar(string name, GameObject parent)
	{
		GUIAvatar avatar = Add<GUIAvatar>(name, parent);
		avatar.profileImage = Art<Image>("Img Avatar", avatar.gameObject);
		avatar.nameLabel = Label("Text Username", avatar.gameObject);
		return avatar;
	}

	// Panels per onlineMenuIndex; the region list stays beside them so a region can be picked at any time.
	static GameObject BuildOnlineMenu()
	{
		OnlineMenu menu = Menu<OnlineMenu>("Menu Online", canvas);
		GameObject go = menu.gameObject;
		menu.onlineMenus = Enum.GetNames(typeof(onlineMenuIndex)).Select(n => UI("Panel " + n, go)).ToArray();
		menu.retryButton = Btn("Btn Retry Connection", menu.onlineMenus[(int)onlineMenuIndex.Retry], menu.OnClick);
		GameObject connected = menu.onlineMenus[(int)onlineMenuIndex.Connected];
		menu.createButton = Btn("Btn Create Game", connected, menu.OnClick);
		Btn("Btn Find Game", connected, menu.OnClick);
		Btn("Btn Create Lobby", connected, menu.OnClick);
		menu.playerNameLabel = Label("Text Player Name", connected);
		menu.noGamesLabel = Label("Text No Games", connected);
		menu.gamesList = RowList("List Games", connected, "Btn Join Game", menu.OnClick);
		menu.rematchList = RowList("List Rematch", connected, "Btn Join Rematch", menu.OnClick);
		menu.friendsList = RowList("List Friends", connected, "Btn Invite Friend", menu.OnClick);
		menu.regionList = RowList("List Regions", go, "Btn Connect", menu.OnClick);
		menu.regionList.maxRows = 7;
		menu.keyboard = OnScreenKeyboard(canvas);
		Btn("Btn Back", go, menu.OnClick);
		return go;
	}

	// The stage map of the Stages menu on the same object (OnlineStageMenu drives its StagesMenu), the RPC view and a
	// name and avatar per room slot.
	static GameObject BuildOnlineStageMenu()
	{
		OnlineStageMenu menu = Menu<OnlineStageMenu>("Menu OnlineStage", canvas);
		GameObject go = menu.gameObject;
		go.AddComponent<PhotonView>();
		StagesMenu stages = go.AddComponent<StagesMenu>();
		menu.startButton = stages.nextButton = Btn("Btn Game", go, menu.OnClick);
		menu.randomButton = Btn("Btn Random", go, menu.OnClick);
		Btn("Btn Back", go, menu.OnClick);
		StageMap(stages);
		menu.playerAvatars = Enumerable.Range(0, PhotonX.maxPlayers).Select(i => OnlineAvatar("Avatar " + i, go)).ToArray();
		return go;
	}

	static GameObject BuildCompMenu()
	{
		CompMenu menu = Menu<CompMenu>("Menu Comp", canvas);
		GameObject go = menu.gameObject;
		menu.compMenus = Enum.GetNames(typeof(compMenuIndex)).Select(n => UI("Panel " + n, go)).ToArray();
		menu.retryButton = Btn("Btn Retry Connection", menu.compMenus[(int)compMenuIndex.Retry], menu.OnClick);
		menu.rankedMatchButton = Btn("Btn Ranked Match", menu.compMenus[(int)compMenuIndex.Connected], menu.OnClick);
		Btn("Btn Back", go, menu.OnClick);
		menu.leaderboardList = RowList("List Leaderboard", go, null, null);
		menu.winnersList = RowList("List Winners", go, null, null);
		menu.weeklyTimerLabel = Label("Text Week Time", go);
		menu.weekNumberLabel = Label("Text Week Number", go);
		menu.rankLabel = Label("Text Rank Value", go);
		menu.winsLabel = Label("Text Wins Value", go);
		menu.lossesLabel = Label("Text Losses Value", go);
		menu.playerCountLabel = Label("Text Player Count", go);
		return go;
	}

	static GameObject BuildCompPlayMenu() { return Menu<CompPlayMenu>("Menu CompPlay", canvas).gameObject; }

	// A List (its rows an empty array until Awake makes them, as Unity serializes it) and its row template (an inactive
	// row: labels, image and, where the handler reads one, a button whose copies hand the handler their own row).
	static List RowList(string name, GameObject parent, string button, Action<Button> onClick)
	{
		List list = UI(name, parent).AddComponent<List>();
		list.listRect = (RectTransform)list.transform;
		list.listRow = new ListRow[0];
		list.emptyLabel = Label("Text Empty", list.gameObject);
		list.scrollBarCtrl = UI("Scrollbar", list.gameObject).AddComponent<Scrollbar>();
		ListRow row = UI(name + " Row", null).AddComponent<ListRow>();
		row.gameObject.SetActive(false);
		row.rectTrans = (RectTransform)row.transform;
		row.nameLabel = Label("Text Row Name", row.gameObject);
		row.descLabel = Label("Text Row Desc", row.gameObject);
		row.countLabel = Label("Text Row Count", row.gameObject);
		row.image = Art<Image>("Img Row", row.gameObject);
		list.rowPrefab = row;
		if (button != null) row.button = Btn(button, row.gameObject, onClick);
		return list;
	}
}
