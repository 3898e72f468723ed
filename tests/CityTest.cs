/*
 * Runs the city's fire event and the history list through their scene builders. The CityMain
 * builder makes an inactive FireEvent holding a FireController, and a separate SpecialEffect
 * object; the History builder makes a grid with one inactive template row. BurningCity boots,
 * removes the tutorial items, opens the city, turns the fire on and closes its notice, so each
 * fire test starts the controller from the same state. Tests then drive the fire through drag
 * input, elapsed frames or direct UpdateFireEffect calls.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CityTest : GameTest
{
	readonly Scenes s = new Scenes();
	/// <summary>
	/// Captured by the builders because these objects start inactive, and GameObject.Find does not
	/// return inactive objects.
	/// </summary>
	GameObject fire, flames, specialEffect, history;

	public CityTest()
	{
		s.more["CityMain"] = () =>
		{
			var root = new GameObject("CityMainUIRoot");
			// A separate root whose FireEffect child starts off; the drag test expects it on while
			// the fire burns and off after.
			specialEffect = Child(new GameObject("SpecialEffect"), "FireEffect");
			specialEffect.SetActive(false);
			fire = Child(root, "FireEvent");
			fire.SetActive(false);
			var controller = fire.AddComponent<FireController>();
			controller.center = Child(fire, "Center").transform;
			controller.playerGauge = Scenes.Sprite(fire, "Gauge");
			flames = Child(fire, "Flames");
			controller.effectParent = flames.transform;
			controller.fireData.fireEffectObject = new[] { Scenes.Prefab("Flame") };
			controller.fireData.fireEffectRange = Child(fire, "Range").AddComponent<UI2DSprite>();
			var city = root.AddComponent<CityMain>();
			city.fireEventObject = fire;
			city.eventObjectParent = root.transform;
			Button(root, "BackButton", city, "OnButtonCityBack");
		};
		s.more["History"] = () =>
		{
			var root = new GameObject("History_UI_Root");
			var grid = Child(root, "Grid");
			var row = Child(grid, "Row");
			foreach (var n in new[] { "name_Label", "text_Label", "gameclearCount_Label" }) Child(row, n).AddComponent<UILabel>();
			Child(row, "Image2_2DSprite").AddComponent<UI2DSprite>();
			row.SetActive(false);
			var dialog = root.AddComponent<HistoryDialog>();
			dialog.I_PrefButton = row;
			dialog.I_GridObj = grid;
			dialog.I_Grid = grid.AddComponent<UIGrid>();
			// Thirty-five sprites, icon0 to icon34; the newest row is expected to show icon1.
			dialog.I_Sdata = Enumerable.Range(0, 35).Select(i => new Sprite { name = "icon" + i }).ToArray();
			Button(root, "BackButton", dialog, "OnButton_Back");
			history = grid;
		};
	}

	/// <summary>The city with its fire burning, the start notice closed.</summary>
	FireController BurningCity()
	{
		BootToMain(s.Build);
		// The tutorial's help closed and its items taken.
		Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG = false;
		foreach (Transform t in s.items) UnityEngine.Object.Destroy(t.gameObject);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(13);
		Engine.Step(60);
		// Turning the fire on by hand starts it without waiting for its timer; two frames let the
		// notice open.
		fire.SetActive(true);
		Engine.Step(2);
		Assert.Equal("火災発生", s.popupTitle.text);
		s.popupButtons[1].OnClick();
		Engine.Step(1);
		return fire.GetComponent<FireController>();
	}

	[Fact]
	public void FirePutOutByDraggingPaysOnTheNextMainStart()
	{
		var controller = BurningCity();
		Assert.Equal(60, controller.fireData.firePower);
		Assert.True(specialEffect.activeSelf);
		controller.OnDragOver();
		// Alternates the pointer between x = 100 and x = 500 for up to 59 frames. It stops once
		// controller == null, which Unity's equality makes true for a destroyed object.
		for (int i = 1; i < 60 && controller != null; i++)
		{
			Input.mousePosition = new Vector3(100 + (i % 2) * 400, 300, 0);
			Engine.Step(1);
		}
		Engine.Step(2);
		Assert.True(controller == null);
		Assert.Equal("鎮火成功", s.popupTitle.text);
		Assert.False(specialEffect.activeSelf);
		Assert.True(Singleton<GameDataManagerN>.Instance.GetData<bool>(GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT));

		// Closing the notice and leaving the city; the reward appears on the next main screen
		// start as 20 items and 5 coins.
		s.popupButtons[1].OnClick();
		GameObject.Find("BackButton").GetComponent<UIButton>().OnClick();
		Engine.Step(80);
		Assert.Equal((20, 5), (s.items.childCount, s.coins.childCount));
	}

	[Fact]
	public void FireLeftBurningDestroysTheTown()
	{
		var controller = BurningCity();
		// Raised to 2 so that the game over's drop to level 1 shows.
		Player().lv = 2;
		// Saved and restored as a generator does; the flames still come from the scene's prefabs.
		IGenerateObject saved = controller;
		saved.SetDataObject(saved.GetDataObject());
		// 1501 frames. Power then lies between 100 and 106 and flames exist; 55 s more ends the
		// fire as a KAZI game over.
		Seconds(50);
		Assert.InRange(controller.fireData.firePower, 100, 106);
		Assert.NotEmpty(flames.transform.Cast<Transform>());
		Seconds(55);
		Assert.True(controller == null);
		Assert.Equal("KAZI", Singleton<GameDataManagerN>.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER).type);
		Assert.Contains("GameOver (additive)", Engine.LoadedLevels);
		Assert.Equal(1, Player().lv);
		Assert.Equal("KAZI", Player().playerHistoryData.Last().deathState);
	}

	[Fact]
	public void FirePowerGrowsWithTimeAndFallsWithTheDrag()
	{
		var controller = BurningCity();
		// point starts at 0 so the direct calls can be traced: from power 60, (1, 0) keeps 60, (2,
		// 0) gives 62, and (0, 3000) sets point to -2100 and power to 53.
		controller.fireData.point = 0;
		controller.UpdateFireEffect(1, 0);
		Assert.Equal(60, controller.fireData.firePower);
		controller.UpdateFireEffect(2, 0);
		Assert.Equal(62, controller.fireData.firePower);
		controller.UpdateFireEffect(0, 3000);
		Assert.Equal((-2100.0, 53), (controller.fireData.point, controller.fireData.firePower));

		// A new drag elsewhere does not count the jump from where the last one ended.
		controller.OnDragOver();
		Input.mousePosition = new Vector3(100, 300, 0);
		Engine.Step(2);
		controller.OnDragOut();
		// The pointer jumps 800 units between two drags; the check only requires that point does
		// not fall from that jump.
		Input.mousePosition = new Vector3(900, 300, 0);
		double point = controller.fireData.point;
		controller.OnDragOver();
		Engine.Step(1);
		Assert.True(controller.fireData.point >= point);
	}

	[Fact]
	public void CityStartsTheFireOnceItsTimerHasRun()
	{
		BootToMain(s.Build);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(13);
		Engine.Step(60);
		Assert.False(fire.activeSelf);
		// A DATE_TIME 31 minutes old makes the reboot see that time as passed, so the second city
		// visit finds the fire on.
		Restart(s.Build, TimeSpan.FromMinutes(31));
		Singleton<SeenSelectSysN>.Instance.SelectSeen(13);
		Engine.Step(60);

		Assert.True(fire.activeSelf);
		// The first footer button stays disabled while the fire burns.
		Assert.False(s.footer[0].isEnabled);
		Assert.True(Singleton<TimeMan>.Instance.IsKeyActive(TimeMan.TIMER_KEY.FIREEVENT_TIMER));
		Assert.Equal(0, Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.FIREEVENT_TIMER, "0", false));
	}

	[Fact]
	public void HistoryListsTheLast21LivesNewestFirst()
	{
		BootToMain(s.Build);
		string[] causes = { "SANZOKU", "TEKISYU", "KAZI", "HAIBOKU", "TOITSU", "?" };
		// Twenty-three lives whose causes cycle through six strings; only the 23rd has clear count
		// 2 and level 24. With 21 rows shown newest first, rows 0 to 20 hold lives 23 down to 3.
		for (int i = 1; i <= 23; i++)
			Player().playerHistoryData.Add(new PlayerData.PlayerHistoryData(causes[i % causes.Length], i, 1, i + 1, "拠点" + i, i == 23 ? 2 : 1));
		Singleton<SeenSelectSysN>.Instance.SelectSeen(10);
		Engine.Step(60);

		var rows = history.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
		Assert.Equal(21, rows.Count);
		string Text(int row, string label) { return rows[row].Find(label).GetComponent<UILabel>().text; }
		Assert.Equal(("23代目 劉備タイプ   LV.24", "最終到達都市:拠点23\n", "2周目"), (Text(0, "name_Label"), Text(0, "text_Label"), Text(0, "gameclearCount_Label")));
		// Rows 1 to 5 are lives 22 to 18, whose causes are 22 % 6 = 4 TOITSU, then HAIBOKU, KAZI,
		// TEKISYU and SANZOKU; the second text line gives each cause's message.
		Assert.Equal(new[] { "中国統一", "戦闘で敗北し、滅亡", "火災を鎮火できず、滅亡", "敵襲に対応出来ず、滅亡", "山賊に侵入され、滅亡" },
			Enumerable.Range(1, 5).Select(r => Text(r, "text_Label").Split('\n')[1]));
		Assert.StartsWith("最終到達都市:拠点3\n", Text(20, "text_Label"));
		Assert.Equal("icon1", rows[0].Find("Image2_2DSprite").GetComponent<UI2DSprite>().sprite2D.name);
	}
}
