using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine and its own PlayerPrefs file.
public abstract class EngineTest
{
	protected EngineTest()
	{
		EngineLoop.Reset();
		EngineLoop.sceneSetups.Clear();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid().ToString("N") + ".txt");
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.Frame();
	}
}
