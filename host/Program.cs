using UnityEngine;

/// <summary>The start: boots the first scene and runs frames until the main screen is loaded.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Boot.Start();
		var manager = Singleton<GameDataManagerN>.Instance;
		var player = manager.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		Debug.Log((manager.TUTORIAL_FLG ? "New player saved" : "Saved player loaded") + ": lv " + player.lv + ", coin " + player.coin
			+ ", prefs in " + PlayerPrefs.Folder);
		Engine.Step(60);
		Debug.Log("Loaded levels: " + string.Join(", ", Engine.LoadedLevels));
		return Engine.Errors.Count == 0 ? 0 : 1;
	}
}
