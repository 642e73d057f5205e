using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The game's web backend: the competition week timer, past winners, the invite inbox and the
/// analytics upload. The base address is the setting GAME_BACKEND_URL, by default this machine.
/// </summary>
[Serializable]
public class DatabaseX : MonoBehaviour
{
	[NonSerialized]
	public static string urlBase = Environment.GetEnvironmentVariable("GAME_BACKEND_URL") ?? "http://127.0.0.1:47800/";
	[NonSerialized]
	public static string urlAnalytics = urlBase + "analytics";
	[NonSerialized]
	public static string urlComp = urlBase + "comp";
	[NonSerialized]
	public static string urlInbox = urlBase + "inbox";
	[NonSerialized]
	public static string urlInvite = urlBase + "invite";
	[NonSerialized]
	public static string urlTimer = urlBase + "timer";

	private static HttpClient client = new HttpClient();

	/// <summary>
	/// Posts postData to url and stores the reply, or the error text, under resultKey, then sets
	/// resultKey+"_Done". Callers reuse the same key and wait for "_Done", so it is deleted before
	/// the first yield and set also when the request fails.
	/// </summary>
	public static IEnumerator SyncData (string resultKey, string postData, string url)
	{
		PlayerPrefs.DeleteKey(resultKey + "_Done");
		Task<string> request = Post(postData, url);
		while (!request.IsCompleted)
			yield return null;
		PlayerPrefs.SetString(resultKey, request.IsCompletedSuccessfully ? request.Result : request.Exception.GetBaseException().Message);
		PlayerPrefs.SetInt(resultKey + "_Done", 1);
	}

	private static async Task<string> Post (string postData, string url)
	{
		HttpResponseMessage reply = await client.PostAsync(url, new StringContent(postData));
		return await reply.Content.ReadAsStringAsync();
	}
}
