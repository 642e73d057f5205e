// Stand-in for the game's web backend behind DatabaseX: an HTTP server on loopback (base address given to Start)
// answering the timer, comp, inbox, invite and analytics posts from what was posted to it, kept in memory for the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameBackend
{
	public static class Backend
	{
		static HttpListener listener;
		static readonly object gate = new object();
		static readonly DateTime firstWeek = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc); // a Monday: week 0
		/// <summary>Each week's leader as posted by the comp request: week -> (name, avatar Steam ID, score).</summary>
		public static readonly Dictionary<int, (string name, string avatar, int score)> leaders = new Dictionary<int, (string, string, int)>();
		/// <summary>Pending invites: receiver Steam ID -> sender Steam ID.</summary>
		public static readonly Dictionary<string, string> invites = new Dictionary<string, string>();
		/// <summary>Analytics sessions, the 13 posted fields each; a session's id is its place from 1.</summary>
		public static readonly List<string[]> analytics = new List<string[]>();

		public static void Start(string url)
		{
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			HttpListener l = listener;
			Task.Run(async () =>
			{
				while (true)
				{
					HttpListenerContext c;
					try { c = await l.GetContextAsync(); } catch (Exception) { return; } // stopped
					try
					{
						string body = new StreamReader(c.Request.InputStream).ReadToEnd().Replace("\r", "");
						string reply;
						lock (gate) reply = Answer(c.Request.Url.AbsolutePath.Trim('/').Split('/').Last(), body);
						c.Response.StatusCode = reply == null ? 404 : 200;
						byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "Not found");
						c.Response.OutputStream.Write(bytes, 0, bytes.Length);
						c.Response.Close();
					}
					catch (Exception e) { Console.Error.WriteLine("Backend: " + e.Message); }
				}
			});
		}

		public static void Stop()
		{
			if (listener != null) listener.Close();
			listener = null;
		}

		static string Answer(string request, string body)
		{
			DateTime now = DateTime.UtcNow;
			int week = (int)((now - firstWeek).TotalDays / 7);
			string[] lines = body.Split('\n');
			int n;
			switch (request)
			{
				case "timer": // "<week>,<seconds to the week's end>"
					return week + "," + (int)(firstWeek.AddDays(7 * (week + 1)) - now).TotalSeconds;
				case "comp": // keeps the posted "week\nname\navatar\nscore"; answers the past weeks' winners, best score first
					int postedWeek, score;
					(string name, string avatar, int score) old;
					if (lines.Length == 4 && int.TryParse(lines[0], out postedWeek) && int.TryParse(lines[3], out score)
						&& (!leaders.TryGetValue(postedWeek, out old) || score >= old.score))
						leaders[postedWeek] = (lines[1], lines[2], score);
					var past = leaders.Where(e => e.Key < week).OrderByDescending(e => e.Value.score).ThenByDescending(e => e.Key).ToList();
					return string.Concat(past.Select((e, i) => (i + 1) + ":" + e.Value.name + ":" + e.Value.avatar + ":" + e.Value.score + "|"));
				case "inbox": // the receiver's ID; the invite is handed out once
					string sender;
					return invites.Remove(body.Trim(), out sender) ? "Success\t" + sender : "Empty";
				case "invite": // "receiverID\nsenderID"
					if (lines.Length != 2) return "Error";
					invites[lines[0].Trim()] = lines[1].Trim();
					return "Sent";
				case "analytics": // 13 fields, the last the id from an earlier reply or -1
					if (int.TryParse(lines[lines.Length - 1], out n) && n >= 1 && n <= analytics.Count) analytics[n - 1] = lines;
					else { analytics.Add(lines); n = analytics.Count; }
					return n.ToString();
			}
			return null;
		}
	}
}
