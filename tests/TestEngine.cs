using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine and its own PlayerPrefs file; scenes are built by the host's own set-ups.
public abstract class EngineTest
{
	protected EngineTest()
	{
		EngineLoop.Reset();
		EngineLoop.sceneSetups.Clear();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.Frame();
	}

	protected static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / EngineLoop.frameStep)); }

	// Runs frames until the condition holds (waiting a little real time for the backend's replies).
	protected static void Until(Func<bool> condition, float seconds = 30f)
	{
		for (float t = 0; t < seconds && !condition(); t += EngineLoop.frameStep)
		{
			EngineLoop.Frame();
			Thread.Sleep(1);
		}
		Assert.True(condition(), "condition not reached in " + seconds + " s of game time");
	}

	protected static void Load(string scene)
	{
		Scenes.Register();
		EngineLoop.LoadSceneNow(scene);
	}

	protected static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	// Clicks a button (or flips a toggle) that the open menu shows, as the host does for a typed name.
	protected static void Click(string name)
	{
		var target = ((Selectable[])UnityEngine.Object.FindObjectsOfType(typeof(Selectable))).FirstOrDefault(s => s.name == name && s.interactable);
		Assert.True(target != null, "no '" + name + "' to click");
		if (target is Button) ((Button)target).onClick.Invoke();
		else ((Toggle)target).isOn = !((Toggle)target).isOn;
		Seconds(1f);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
}
