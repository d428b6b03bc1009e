using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: objects, statics of the stand-in and a temporary persistent-data folder.</summary>
public static class Frames
{
	/// <summary>Forgets every object and points the persistent-data folder and the home folder (where the desktop player saves) at new temporary ones.</summary>
	public static void fresh()
	{
		string root = Path.Combine(Path.GetTempPath(), "wbtest-" + Guid.NewGuid().ToString("N"));
		// The desktop player saves beside the Documents folder, which .NET finds only where it exists.
		Directory.CreateDirectory(Path.Combine(root, "home", "Documents"));
		Environment.SetEnvironmentVariable("HOME", Path.Combine(root, "home"));
		StandIn.persistentDataPath = Path.Combine(root, "persistent");
		restart();
	}

	/// <summary>A new start of the player on the same machine: the game's static lists start empty as in a new process.</summary>
	public static void restart()
	{
		StandIn.reset();
		WbConstructionSite.clearData();
		WbEventManager.clearData();
	}

	/// <summary>Steps n frames of dt seconds.</summary>
	public static void run(int n = 1, float dt = 0.02f)
	{
		for (int i = 0; i < n; i++) StandIn.step(dt);
	}
}
