using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a reset engine with its own PlayerPrefs folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		Unibiller.Reset();
		IMobileSdkAdsUnityPlugin.Reset();
		PlayerPrefs.Folder = prefsFolder;
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(prefsFolder)) Directory.Delete(prefsFolder, true);
	}

	/// <summary>The start as the host runs it, up to the main screen; the test builds the
	/// scene objects that the levels hold through <paramref name="scene"/>.</summary>
	protected static void BootToMain(System.Action<string> scene = null)
	{
		if (scene != null) Engine.LevelLoaded += (name, additive) => scene(name);
		Boot.Start();
		Engine.Step(40);
	}

	/// <summary>The app goes to the background, stays closed for <paramref name="away"/> when given,
	/// and starts again on the same save.</summary>
	protected void Restart(System.Action<string> scene = null, TimeSpan? away = null)
	{
		Engine.ApplicationPause(true);
		if (away.HasValue)
		{
			PlayerPrefs.SetString("DATE_TIME", "{\"old_date\":\"" + (DateTime.Now - away.Value).ToString() + "\"}");
			PlayerPrefs.Save();
		}
		Engine.Reset();
		PlayerPrefs.Folder = prefsFolder;
		BootToMain(scene);
	}

	/// <summary>Frames for t seconds of play.</summary>
	protected static void Seconds(float t) { Engine.Step((int)(t * 30) + 1); }

	protected static GameObject Child(GameObject parent, string name) { return Scenes.Child(parent, name); }

	/// <summary>A button wired as the scene wires it: a tap runs target.method.</summary>
	protected static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		return Scenes.Button(parent, name, target, method);
	}

	/// <summary>A field that the scene sets in the inspector.</summary>
	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
			.SetValue(target, value);
	}

	protected static PlayerData Player()
	{
		return Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
	}

	/// <summary>The player as it is saved.</summary>
	protected static PlayerData Saved() { return Singleton<SaveDataN>.Instance.LoadData<PlayerData>(SaveDataN.DATA_TAG.PLAYER_DATA); }

	protected static BattleData Battle() { return Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA); }

	protected static WorldMaster.WorldData World(int id)
	{
		return Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER).world_data[id - 1];
	}
}
