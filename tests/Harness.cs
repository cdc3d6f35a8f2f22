using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh (the stand-in engine is one static world) with its own save
/// folder, and can boot the game the way the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "jump-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
		UnityEngine.Random.InitState(1);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}

	/// <summary>Creates the boot object and runs until the title is shown.</summary>
	protected void Boot()
	{
		new GameObject("ApplicationSetup").AddComponent<ApplicationSetup>();
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && UI_Manager.Instance.GetState() == UI_State.Play
			&& GameDynamics.Instance.IsGameDynamicsValuesReady, 5f), "the title did not open");
	}

	/// <summary>Restarts the player on the same save folder, as a new launch.</summary>
	protected void Relaunch()
	{
		Engine.Reset();
		Boot();
	}

	/// <summary>Writes a save past the first-run tutorial in endless mode, changed as given, for the next boot.</summary>
	protected static void SavePlayed(Action<PlayerData> change = null)
	{
		PlayerData d = Util.Load_PlayerData();
		d._high_score = 1;
		d._b_stage_mode = false;
		if (change != null)
		{
			change(d);
		}
		Util.Save_PlayerData(d);
	}

	protected static bool Shown(string button)
	{
		foreach (UnityEngine.UI.Button b in Engine.Buttons())
		{
			if (b.name == button) return true;
		}
		return false;
	}

	protected static void NoErrors()
	{
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
