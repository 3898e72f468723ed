/*
 * Exercises the world map, the battle result, the companion pick and the troop popup by
 * registering a builder for each of these dialogs in the Scenes extras before any level loads.
 * Each builder stores the components it makes in this class's fields, so tests can press buttons
 * and read labels once the dialog opens. Tests open the map by seen number, read digit counters
 * through Shown, and follow the flow from map to companion list to troop count to battle start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTest : GameTest
{
	readonly Scenes s = new Scenes();
	/// <summary>
	/// Assigned by the builders when their level loads, so each stays null until that dialog has
	/// opened.
	/// </summary>
	WorldMapDialog map;
	GameObject points;
	BattleResult result;
	GameObject grid;
	UILabel useMilitary;
	PopUpSetMil setMil;
	UIButton startBattle;

	/// <summary>
	/// Each sprite is named by its digit, which lets Shown spell a number from sprite names.
	/// </summary>
	static readonly Sprite[] digitArt = Enumerable.Range(0, 10).Select(i => new Sprite { name = "" + i }).ToArray();

	/// <summary>A digit counter as the scene holds it, with its five places.</summary>
	static DigitsAction Digits(GameObject parent, string name)
	{
		var go = Child(parent, name);
		var d = go.AddComponent<DigitsAction>();
		// Five slots with slot 0 as the ones place, as DigitsAction fills them.
		Set(d, "ui2dSprites", Enumerable.Range(0, 5).Select(i => Child(go, "d" + i).AddComponent<UI2DSprite>()).ToArray());
		Set(d, "digitSprites", digitArt);
		return d;
	}

	static string Shown(DigitsAction d)
	{
		// Joins the enabled slots from the highest place down; with slots showing 0, 0, 1 and the
		// two upper slots disabled, the result is "100".
		return string.Concat(d.GetComponentsInChildren<UI2DSprite>().Where(x => x.enabled).Reverse().Select(x => x.sprite2D.name));
	}

	public MapTest()
	{
		// Builders are registered in the constructor so every test's boot finds them; each runs
		// when its level loads, after any built-in case in Build.
		s.more["WorldMapDialog"] = () =>
		{
			var go = new GameObject("WorldMapDialog_UI_Root");
			map = go.AddComponent<WorldMapDialog>();
			map.scrollView = Child(go, "Scroll View").AddComponent<UIScrollView>();
			// Templates sit under an inactive shelf, and the components added here come along on
			// every clone the dialog makes.
			map.stageMap = Scenes.Prefab("map");
			map.stageMap.AddComponent<UI2DSprite>();
			map.stageMap.AddComponent<AnimationComponentN>();
			map.stagePoint = Scenes.Prefab("point");
			map.stagePoint.AddComponent<UIButton>();
			map.stagePoint.AddComponent<BoxCollider>();
			map.stagePoint.AddComponent<AnimationComponentN>();
			map.stageMapParent = Child(go, "Maps").transform;
			points = Child(go, "Points");
			map.stagePointParent = points.transform;
			map.startButton = Button(go, "StartButton", map, "OnStartButton");
			map.digitsAction = Digits(go, "Remaining");
			map.ClearSprite = Child(go, "Clear").AddComponent<UI2DSprite>();
			map.TitleNameSprite = Child(go, "Title").AddComponent<UI2DSprite>();
			var icons = Child(go, "EnemyIcons");
			// Six enemy icons, each with an element icon and a combo parent holding eight children
			// named 1 to 8.
			for (int i = 1; i <= 6; i++)
			{
				var icon = Child(icons, "EnemyIcon" + i);
				icon.AddComponent<UI2DSprite>();
				Child(icon, "ElementIcon").AddComponent<UI2DSprite>();
				var combo = Child(icon, "BomboParent");
				for (int c = 1; c <= 8; c++) Child(combo, "" + c);
			}
			map.EnemyIconParent = icons.transform;
			map.buttons = new[] { Button(go, "LeftButton", map, "OnLeftButton"), Button(go, "RightButton", map, "OnRightButton") };
		};
		s.more["BattleResult"] = () =>
		{
			// BattleResult sits on the panel under the root, with one linear curve and two panels
			// of result widgets.
			var panel = Child(new GameObject("BattleResult_UI_Root"), "BattleResult_Panel");
			result = panel.AddComponent<BattleResult>();
			result.curves = new[] { AnimationCurve.Linear(0, 0, 1, 1) };
			var p1 = Child(panel, "Panel1");
			result.panel1 = new BattleResult.Panel1Data
			{
				parentObject = p1, okBtn = Button(p1, "OK", result, "OnButtonOK").gameObject, playerDamage = Digits(p1, "Player"), enemyDamage = Digits(p1, "Enemy"),
				playerDamageGauge = Scenes.Sprite(p1, "Gauge"), damagePoint = Child(p1, "Point").transform, coinLabel = Child(p1, "Coin").AddComponent<UILabel>(),
				milLabel = Child(p1, "Mil").AddComponent<UILabel>(), playerWin = Child(p1, "PlayerWin").AddComponent<UI2DSprite>(), enemyWin = Child(p1, "EnemyWin").AddComponent<UI2DSprite>(),
			};
			var p2 = Child(panel, "Panel2");
			result.panel2 = new BattleResult.Panel2Data
			{
				parentObject = p2, okBtn = Button(p2, "OK", result, "OnButtonOK").gameObject, iconSprite = Child(p2, "Icon").AddComponent<UI2DSprite>(),
				mainLabel = Child(p2, "Main").AddComponent<UILabel>(), haveLabel = Child(p2, "Have").AddComponent<UILabel>(), coinLabel = Child(p2, "Coin").AddComponent<UILabel>(),
				milLabel = Child(p2, "Mil").AddComponent<UILabel>(), getCharaParent = Child(p2, "GetChara"),
			};
		};
		// The large popup is built by the ordinary PopUP case, so s.popup, its labels and buttons
		// point at it.
		s.more["PopUPLarge"] = () => s.Build("PopUP");
		s.more["BattleFriendList"] = () =>
		{
			var go = new GameObject("BattleFriendList_UI_Root");
			grid = Child(go, "Grid");
			var row = Scenes.FriendRow(grid);
			// Battle rows add a BattleButton and two extra limit sprites that start hidden.
			Child(row, "BattleButton").AddComponent<UIButton>();
			Child(row, "Limit02Sprite").SetActive(false);
			Child(row, "Limit03Sprite").SetActive(false);
			var list = go.AddComponent<BattleFriendList>();
			list.I_PrefButton = row;
			list.I_GridObj = grid;
			list.I_Grid = grid.AddComponent<UIGrid>();
			list.I_HaveMilitary = Child(go, "Have").AddComponent<UILabel>();
			// Kept so the test can read the troops-used label after the troop popup closes.
			useMilitary = list.I_UseMilitary = Child(go, "Use").AddComponent<UILabel>();
			list.scroll_view = go.AddComponent<UIScrollView>();
			startBattle = Button(go, "StartButton", list, "OnButtonStart");
		};
		s.more["PopUpSetMil"] = () =>
		{
			var root = new GameObject("PopUpSetMil_UI_Root");
			var panel = Child(root, "PopUpSetMil_Panel");
			// The troop popup is also a PopUP, so its OK button and labels come from PopUPOn.
			s.PopUPOn(panel);
			setMil = panel.AddComponent<PopUpSetMil>();
			setMil.useMilLabel = Digits(panel, "Use");
			setMil.maxMilLabel = Digits(panel, "Max");
			// Pressing plus or minus starts a change that repeats while held, and the click on
			// release ends it, so the number of frames held sets the step.
			foreach (var n in new[] { "PopUP_MilPlus", "PopUP_MilMainasu" })
			{
				var t = Child(panel, n).AddComponent<UIEventTrigger>();
				t.onPress.Add(new EventDelegate(setMil, "OnHoverOver"));
				t.onClick.Add(new EventDelegate(setMil, "OnHoverOut"));
			}
			Button(panel, "MaxButton", setMil, "OnButtonMax");
		};
	}

	void OpenMap()
	{
		// Seen 7 opens the world map; 60 frames let the scene change finish.
		Singleton<SeenSelectSysN>.Instance.SelectSeen(7);
		Engine.Step(60);
	}

	[Fact]
	public void FreshMapOffersTheFirstWorldAndStartsItsPreparation()
	{
		BootToMain(s.Build);
		OpenMap();
		// A fresh save places 31 stage points, lets only point 1 take taps and turns both page
		// buttons off.
		Assert.Equal(31, points.transform.childCount);
		Assert.Equal(new[] { true, false }, new[] { "1", "2" }.Select(n => points.transform.Find(n).GetComponent<BoxCollider>().enabled));
		Assert.False(map.buttons[0].isEnabled || map.buttons[1].isEnabled);
		Assert.Equal("100", Shown(map.digitsAction));
		// Stage 1 is saved as the selected stage on a fresh save.
		Assert.Equal(1, Singleton<SaveDataN>.Instance.LoadDataInt(WorldMapDialog.WORLD_SELECT_STAGE));

		// Start loads the companion list with world 1 written into the battle data.
		map.startButton.OnClick();
		Engine.Step(60);
		Assert.Contains("BattleFriendList (additive)", Engine.LoadedLevels);
		Assert.Equal(1, Battle().world_data.id);
	}

	[Fact]
	public void PagesRunFromTheFirstToOnePastTheLastCleared()
	{
		BootToMain(s.Build);
		// Worlds 0 and 1 marked cleared raise the remaining counter to 300.
		Player().world[0] = Player().world[1] = 1;
		OpenMap();
		Assert.Equal("300", Shown(map.digitsAction));
		// One press right reaches the last page and three presses left reach the first; each end
		// turns its own button off, and the first page shows the clear mark.
		map.buttons[1].OnClick();
		Engine.Step(1);
		Assert.False(map.buttons[1].isEnabled);
		map.buttons[0].OnClick();
		map.buttons[0].OnClick();
		map.buttons[0].OnClick();
		Engine.Step(1);
		Assert.False(map.buttons[0].isEnabled);
		Assert.True(map.ClearSprite.enabled);
		// Point 2 can be picked once world 1 is cleared, and it becomes the saved stage.
		points.transform.Find("2").GetComponent<UIButton>().OnClick();
		Assert.Equal(2, Singleton<SaveDataN>.Instance.LoadDataInt(WorldMapDialog.WORLD_SELECT_STAGE));
	}

	[Fact]
	public void WonBattleShowsItsRewardAndAFifthWorldAsksForAReview()
	{
		BootToMain(s.Build);
		var p = Player();
		p.world[4] = 1;
		p.friendInvate[4] = 2;
		// A cleared world-5 battle with next_area set is waiting in the battle data, so opening
		// the map shows the result first.
		Singleton<GameDataManagerN>.Instance.SetData(new BattleData { world_data = World(5), set_flg = true, clear_flg = (int)BattleMain.STATE.CLEAR, get_coin = 500, get_mil = 50, next_area = true },
			GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		OpenMap();
		// haveLabel shows the invite count rising by one from friendInvate[4] = 2, next to the 500
		// coins won.
		Assert.Equal(("2 ⇒ 3", "500"), (result.panel2.haveLabel.text, result.panel2.coinLabel.text));
		Assert.True(result.panel2.parentObject.activeSelf);
		// After 2.1 seconds the result closes, a popup follows, an achievement progress report is
		// recorded and the win count rises to 1.
		Seconds(2.1f);
		Assert.Null(GameObject.Find("BattleResult_UI_Root"));
		Assert.Equal("制圧特典", s.popupTitle.text);
		Assert.Contains("コイン出現数が1増加しました。", s.popupText.text);
		Assert.Contains("progress jp.co.garlebex015_a30 100", Social.Reports);
		Assert.Equal(1, Player().winCount);

		// Closing that popup brings a second one, whose first button opens a store page.
		s.popupButtons[1].OnClick();
		Engine.Step(2);
		Assert.Equal("お知らせ", s.popupTitle.text);
		s.popupButtons[0].OnClick();
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", Engine.OpenedUrls.Last());
	}

	[Fact]
	public void OtherWorldsEndTheResultWithTheInterstitial()
	{
		BootToMain(s.Build);
		// With world[0] already 2, clearing world 1 shows a plain popup, and closing it shows the
		// interstitial ad by its id.
		Player().world[0] = 2;
		Singleton<GameDataManagerN>.Instance.SetData(new BattleData { world_data = World(1), set_flg = true, clear_flg = (int)BattleMain.STATE.CLEAR },
			GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		OpenMap();
		Seconds(2.1f);
		Assert.Equal("・拠点1を制圧しました。", s.popupText.text);
		s.popupButtons[1].OnClick();
		Assert.Contains(AdImobileInterstitial.IMOBILE_INTERSTITIAL_SID, IMobileSdkAdsUnityPlugin.Shown);
	}

	[Fact]
	public void CompanionsAreChosenWithTheirTroopsAndTheBattleStarts()
	{
		BootToMain(s.Build);
		// Level 3 with 250 troops; the list shows companions 3 and 1 in that order, with rows
		// named by companion id.
		Player().lv = 3;
		Player().Mil = 250;
		Singleton<GameDataManagerN>.Instance.SetData(new BattleData { world_data = World(1) }, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(11);
		Engine.Step(60);
		Assert.Equal(new[] { "3", "1" }, grid.GetComponentsInChildren<UIButton>().Where(b => char.IsDigit(b.name[0])).Select(b => b.name));

		// Starting before any companion is picked shows a popup message instead of loading the
		// battle.
		startBattle.OnClick();
		Engine.Step(2);
		Assert.Equal("武将が一人も選択されていません。", s.popupText.text);
		s.popupButtons[1].OnClick();

		// Picking companion 3 opens the troop popup at 10 used of 130 possible.
		grid.GetComponentsInChildren<UIButton>().First(b => b.name == "3").OnClick();
		Engine.Step(2);
		Assert.Equal(("10", "130"), (Shown(setMil.useMilLabel), Shown(setMil.maxMilLabel)));
		var plus = GameObject.Find("PopUP_MilPlus").GetComponent<UIEventTrigger>();
		// Holding plus for 48 frames raises the count by 30, from 10 to 40; holding minus for 100
		// frames brings it back down to 10.
		plus.Fire(plus.onPress);
		Engine.Step(48);
		plus.Fire(plus.onClick);
		Assert.Equal("40", Shown(setMil.useMilLabel));
		var minus = GameObject.Find("PopUP_MilMainasu").GetComponent<UIEventTrigger>();
		minus.Fire(minus.onPress);
		Engine.Step(100);
		minus.Fire(minus.onClick);
		Assert.Equal("10", Shown(setMil.useMilLabel));
		// Max jumps straight to the 130 ceiling, and OK writes it to the list's troops-used label.
		GameObject.Find("MaxButton").GetComponent<UIButton>().OnClick();
		Assert.Equal("130", Shown(setMil.useMilLabel));
		GameObject.Find("PopUP_OkButton").GetComponent<UIButton>().OnClick();
		Engine.Step(2);
		Assert.Equal("使用兵力数:130", useMilitary.text);

		startBattle.OnClick();
		Engine.Step(60);
		var battle = Battle();
		// The battle gets companion 3 with 130 troops and an attack raised by a tenth with integer
		// division (25 becomes 27), the world's first enemy is the first foe, and the saved troops
		// drop from 250 to 120.
		Assert.Equal((3, 130), (battle.players[0].id, battle.players[0].mil));
		int attack = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER).GetBattleAttack(3, 1);
		Assert.Equal(attack + attack / 10, battle.players[0].attack);
		Assert.Equal(World(1).enemy1_id, battle.enemys[0].id);
		Assert.Equal(120, Saved().Mil);
		Assert.Contains("BattleTest (additive)", Engine.LoadedLevels);
	}
}
