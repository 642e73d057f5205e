using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: registers the scene set-ups, loads Start and runs frames. Each typed line is the player's input:
//   <button name>[#n]     clicks that button (the n-th of a list's rows) or flips that toggle in the open menu
//   key <name>            a key or named input button for one frame ("key escape", "key KB0_Attack")
//   hold <name>           the same, held down across the following lines until "release <name>"
//   axis <name> <value>   moves an input axis ("axis Joy0_Axis1 1": pad 1's stick right) until set back to 0
//   pad <n> <button>      button <button> of joystick <n> for one frame (plug pads in with "pads <name>,...")
//   type <text>           typed characters
//   room <name>           another player opens a room of their own, named after them
//   joins <name>          another player joins this client's room; "leaves <name>": they leave their room
//   friend <name> [off]   a Steam friend, online unless "off"; "invite <name>": the friend's invite in the inbox
//   server on|off         the Photon server up or down
//   wait [seconds]        lets time run (1 s after every other line)
//   quit
public static class Program
{
	static string shown = "";
	static string music = "";

	public static void Main(string[] args)
	{
		try { GameBackend.Backend.Start(DatabaseX.urlBase); }
		catch (Exception e) { Console.WriteLine("Backend stand-in not started: " + e.Message); }
		Scenes.Register();
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("== scene " + scene.name + (Scenes.IsBuilt(scene.name) ? "" : ": " + Scenes.HandedOver()));
		EngineLoop.LoadSceneNow("Start");
		Run(1f);
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Run(Command(line));
		}
		GameBackend.Backend.Stop();
	}

	// Carries out one typed line and answers how many seconds to run after it.
	static float Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "quit": Application.Quit(); return 0;
			case "wait": return rest == "" ? 1f : float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
			case "key": Input.Press(rest); return 1f;
			case "hold": Input.Hold(rest); return 1f;
			case "release": Input.Release(rest); return 1f;
			case "axis":
				string[] a = rest.Split(' ');
				Input.SetAxis(a[0], float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
				return 1f;
			case "type": Input.Type(rest); return 1f;
			case "pads": Input.joystickNames = rest.Split(','); return 1f;
			case "room": OtherPlayers.OpenRoom(rest); return 1f;
			case "joins": OtherPlayers.Join(PhotonNetwork.room, rest); return 1f;
			case "leaves": PhotonServer.Depart(rest); return 1f;
			case "friend": OtherPlayers.Friend(rest.Replace(" off", ""), !rest.EndsWith(" off")); return 1f;
			case "invite": OtherPlayers.Invite(rest); return 1f;
			case "server": PhotonServer.Available = rest == "on"; return 1f;
			case "pad":
				string[] p = rest.Split(' ');
				Input.Press("joystick " + p[0] + " button " + p[1]);
				return 1f;
		}
		// "Name#n" picks the n-th of several buttons that share a name (the rows of a list).
		int hash = line.LastIndexOf('#'), nth;
		if (hash < 0 || !int.TryParse(line.Substring(hash + 1), out nth)) nth = 1;
		else line = line.Substring(0, hash);
		Selectable target = Visible().Where(s => s.name == line).Skip(nth - 1).FirstOrDefault();
		if (target == null) Console.WriteLine("No button or key '" + line + "' here.");
		else if (target is Button) ((Button)target).onClick.Invoke();
		else ((Toggle)target).isOn = !((Toggle)target).isOn;
		return 1f;
	}

	static IEnumerable<Selectable> Visible()
	{
		return ((Selectable[])UnityEngine.Object.FindObjectsOfType(typeof(Selectable))).Where(s => s.interactable && (s is Button || s is Toggle));
	}

	// A toggle shows its state; a button that shares its name with others (a list's rows) shows its number and row.
	static string Describe(Selectable s)
	{
		if (s is Toggle) return s.name + (((Toggle)s).isOn ? " (on)" : " (off)");
		var same = Visible().Where(o => o.name == s.name).ToList();
		ListRow row = s.transform.parent ? s.transform.parent.GetComponent<ListRow>() : null;
		return (same.Count < 2 ? s.name : s.name + "#" + (same.IndexOf(s) + 1)) + (row && row.nameLabel ? " (" + row.nameLabel.text + ")" : "");
	}

	// Runs frames for the given game time, one frame every step of real time, and prints what opened.
	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds && !Application.isQuitting; t += EngineLoop.frameStep)
		{
			EngineLoop.Frame();
			Thread.Sleep((int)(EngineLoop.frameStep * 1000));
		}
		string now = string.Join("\n", Visible().GroupBy(s => s.transform.parent ? s.transform.parent.name : "")
			.Select(g => "[" + g.Key + "] " + string.Join(" | ", g.Select(Describe))));
		if (now != shown) Console.WriteLine(now == "" ? "(nothing to click)" : now);
		shown = now;
		AudioSource channel = AudioPlayer.audioComponents != null && AudioPlayer.audioComponents.Length > 0 ? AudioPlayer.audioComponents[0] : null;
		string playing = channel && channel.isPlaying ? channel.clip.name : "none";
		if (playing != music) Console.WriteLine("music: " + playing);
		music = playing;
		if (channel && channel.oneShots.Count > 0) Console.WriteLine("sound: " + string.Join(", ", channel.oneShots.Select(c => c.name)));
		if (channel) channel.oneShots.Clear();
	}
}
