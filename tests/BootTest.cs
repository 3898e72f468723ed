/*
 * Boots twice on one PlayerPrefs folder. The first boot finds no save, creates the starting
 * player, sets the tutorial flag and loads GameMain. After Engine.Reset points PlayerPrefs back at
 * the folder, the second boot loads the saved coin.
 */
using UnityEngine;
using Xunit;

public class BootTest : GameTest
{
	[Fact]
	public void FirstBootSavesANewPlayerAndALaterBootLoadsIt()
	{
		Boot.Start();
		Engine.Step(30);

		Assert.True(Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG);
		var player = Player();
		Assert.Equal(PlayerData.NOMIN_ID, player.id);
		Assert.Equal(new[] { 1, 1, 1, 0 }, player.friend[0..4]);
		Assert.Equal(2, player.member[0]);
		Assert.Equal(31, Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER).world_data.Count);
		Assert.Contains("GameMain", Engine.LoadedLevels);
		player.coin = 4321;
		player.Save();

		Engine.Reset();
		PlayerPrefs.Folder = prefsFolder;
		Boot.Start();

		Assert.False(Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG);
		Assert.Equal(4321, Player().coin);
		Assert.Empty(Engine.Errors);
	}
}
