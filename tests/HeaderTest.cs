/*
 * Tests the header and footer: level-ups and the fifth-level character change, footer navigation
 * and share links, the reset after every world is cleared, the paid search with its timer, and the
 * scrolling ticker. Most tests boot with s.Build so the header, footer and popup objects exist,
 * then drive them with OnClick and frame steps; the last test uses only the master data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HeaderTest : GameTest
{
	readonly Scenes s = new Scenes();

	/// <summary>
	/// All returns true when the camera holds no buttons.
	/// </summary>
	bool ButtonsOn() { return s.header.transform.Find("Header_Footre_Camera").GetComponentsInChildren<UIButton>().All(b => b.isEnabled); }

	[Fact]
	public void FifthLevelChangesTheCharacterWithItsEffect()
	{
		BootToMain(s.Build);
		// From level 4 with 45 exp, one frame reaches level 5 with 5 left, so level 4 costs 40.
		Player().lv = 4;
		Player().exp = 45;
		Engine.Step(1);

		Assert.Equal((5, 5.0), (Player().lv, Player().exp));
		Assert.NotEqual(PlayerData.NOMIN_ID, Player().id);
		var chara = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER).GetByID(Player().id);
		Assert.Equal((1, 1), (chara.type, chara.rarity));
		Assert.False(Player().startChara);
		Assert.True(s.header.playerControler.gameObject.activeSelf);
		Assert.Equal("5", s.header.LevelLabel.text);
		Assert.Equal("文官タイプ", s.header.NameLabel.text);
		Assert.Equal(20, s.header.param[3].transform.Find("Gauge").GetComponent<UI2DSprite>().width);

		// 64 frames bring the buttons back; 91 more hide the level-up effect.
		Seconds(2.1f);
		Assert.True(ButtonsOn());
		Seconds(3);
		Assert.False(s.header.playerControler.gameObject.activeSelf);
		Assert.True(Singleton<SoundMan>.Instance.IsPlayingBGMName("BGM_MAIN"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FooterAndShareButtonsReachTheirScreensAndLinks()
	{
		BootToMain(s.Build);
		s.footer[3].OnClick();
		Engine.Step(60);
		Assert.Contains("FriendListDiarog (additive)", Engine.LoadedLevels);

		s.header.ActionTwitter();
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", Engine.OpenedUrls.Last());
		Assert.Contains(WWW.EscapeURL("タイプに成長した！\n"), Engine.OpenedUrls.Last());
		s.header.OnAchieveButton();
		Assert.Contains("achievements UI", Social.Reports);
	}

	[Fact]
	public void ResetAfterTheLastWorldStartsANewGame()
	{
		BootToMain(s.Build);
		var p = Player();
		// Every world cleared, with coin and member[0] set to values the reset should keep or
		// replace.
		for (int i = 0; i < p.world.Length; i++) p.world[i] = 1;
		p.coin = 777;
		p.member[0] = 5;
		Singleton<FadeMan>.Instance.LoadLevel("GameMain");
		Engine.Step(40);
		Assert.True(s.resetObject.activeSelf);

		s.resetObject.GetComponent<UIButton>().OnClick();
		Engine.Step(2);
		s.popupButtons[0].OnClick();
		Engine.Step(2);
		Assert.Equal("データリセット", s.popupTitle.text);
		s.popupButtons[1].OnClick();
		Engine.Step(60);

		// GameMain loads at boot, after LoadLevel, and once more after the reset.
		Assert.Equal(3, Engine.LoadedLevels.Count(l => l == "GameMain"));
		Assert.Equal((2, 0, 777, 2), (Player().gameClearCount, Player().world.Sum(), Player().coin, Player().member[0]));
		Assert.False(s.resetObject.activeSelf);
	}

	[Fact]
	public void SearchIsPaidWaitedOutAndItsFindKept()
	{
		BootToMain(s.Build);
		s.footer[4].OnClick();
		Engine.Step(2);
		// Costs are 100 and 250 at the start; button 1 pays 250, leaving 750.
		Assert.Equal(new[] { "100", "250" }, s.searchStart.i_label.Skip(2).Select(l => l.text));
		s.searchButtons[1].OnClick();
		Assert.Equal(750, Player().coin);
		Seconds(11);
		Assert.True(s.footer[4].transform.Find("SearchEndFlag").gameObject.activeSelf);

		int friends = Player().friendInvate.Sum() + Player().friend.Count(f => f > 0);
		s.footer[4].OnClick();
		Seconds(2.2f);
		Engine.ApplicationPause(true);
		var saved = Saved();
		// The find is random, so each outcome gets its own check; a coin find adds between 250 and
		// 525 here.
		if (s.found != null)
			Assert.Equal(friends + 1, saved.friendInvate.Sum() + saved.friend.Count(f => f > 0));
		else if (s.popupText.text.StartsWith("コイン"))
			Assert.InRange(saved.coin, 750 + 250, 750 + 250 + 275);
		else if (s.popupText.text.StartsWith("兵"))
			Assert.True(saved.mil > 0);
		else
			Assert.StartsWith("何も見つかりませんでした", s.popupText.text);
		Assert.False(s.search.LayoutParent.gameObject.activeSelf);
		Assert.False(Singleton<TimeMan>.Instance.IsKeyActive(TimeMan.TIMER_KEY.SEARCH_TIMER));
	}

	[Fact]
	public void SearchResumedAfterARestartGivesItsOwnKind()
	{
		BootToMain(s.Build);
		s.footer[4].OnClick();
		Engine.Step(2);
		// A seed whose first draw picks a coin search.
		Random.InitState(15);
		s.searchButtons[0].OnClick();
		// Button 0 costs 100.
		Assert.Equal(900, Player().coin);

		// Four minutes away through DATE_TIME, so the resumed search is finished by the time the
		// footer is tapped.
		Restart(s.Build, System.TimeSpan.FromMinutes(4));
		s.footer[4].OnClick();
		Seconds(2.2f);
		Assert.StartsWith("コインを発見してきました。", s.popupText.text);
		// The coin find adds between 100 and 209.
		Assert.InRange(Saved().coin, 900 + 100, 900 + 209);
	}

	[Fact]
	public void SearchWithoutTheCoinsIsRefusedAndItsCostGrows()
	{
		BootToMain(s.Build);
		Player().coin = 50;
		Player().searchCount = 3;
		s.footer[4].OnClick();
		Engine.Step(2);
		// With searchCount 3 the costs are 130 and 325, 1.3 times 100 and 250; 50 coins are 80
		// short of 130.
		Assert.Equal(new[] { "130", "325" }, s.searchStart.i_label.Skip(2).Select(l => l.text));
		s.searchButtons[0].OnClick();
		Engine.Step(2);
		Assert.Equal("コインが80枚足りません。", s.popupText.text);
		Assert.Equal(50, Player().coin);
		Assert.False(Singleton<TimeMan>.Instance.IsKeyActive(TimeMan.TIMER_KEY.SEARCH_TIMER));
	}

	[Fact]
	public void TickerScrollsTheHeadersReportAndHidesWithout()
	{
		BootToMain(s.Build);
		var belt = Child(s.header.gameObject, "Ticker");
		belt.SetActive(false);
		var beltSprite = Child(belt, "Belt").AddComponent<UI2DSprite>();
		var view = Child(belt, "Scroll View");
		view.AddComponent<UIPanel>();
		var label = Child(view, "Info").AddComponent<UILabel>();
		var scroll = Child(belt, "Scroll").AddComponent<LabelScrollView>();
		scroll.fot = s.header;
		scroll.scrollView = view;
		scroll.infoLabel = label.gameObject;
		scroll.labelLoopPos = Child(view, "Start").transform;
		scroll.speed = 60;
		belt.SetActive(true);
		Engine.Step(2);
		Assert.False(label.enabled);

		// A one-second fire timer; 32 frames let it finish and the ticker pick up the fire report.
		Singleton<TimeMan>.Instance.CreateTimer(TimeMan.TIMER_KEY.FIREEVENT_TIMER, 1, 1, "0", false);
		Engine.Step(32);
		Assert.Equal("街で火災が発生しました。", label.text);
		Assert.True(label.enabled && beltSprite.enabled);
		float x = label.transform.localPosition.x;
		Engine.Step(3);
		// Speed 60 moves the label 2 units a frame at 30 frames a second, so 6 units over three
		// frames.
		Assert.Equal(x - 6, label.transform.localPosition.x, 3);
	}

	[Fact]
	public void LevelsRiseOnePerFrameAndStopAt99()
	{
		BootToMain(s.Build);
		Player().lv = 3;
		// 75 exp at level 3: level 3 costs 30, leaving 45, then level 4 costs 40, leaving 5, one
		// level per frame.
		Player().exp = 35 + 40;
		Player().pp_lv = 99;
		Player().pp = 5000;
		Engine.Step(1);
		Assert.Equal((4, 45.0), (Player().lv, Player().exp));
		Engine.Step(1);
		Assert.Equal((5, 5.0), (Player().lv, Player().exp));
		// At 99 the EXP is kept and no level-up plays.
		Assert.Equal((99, 5000.0), (Player().pp_lv, Player().pp));
	}

	[Fact]
	public void CharacterChangesOnlyEveryFifthLevelByTheStrongerParameter()
	{
		BootToMain();
		var master = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		var p = Player();
		p.lv = 9;
		// Level 9 is not a fifth level, so no change is found and the result is -1.
		Assert.Equal(-1, master.SarchCharacterChange(p));
		p.lv = 45;
		p.ls_lv = 3;
		// At level 45 with ls_lv 3 the change picks a type 2, rarity 2 character.
		var chara = master.GetByID(master.SarchCharacterChange(p));
		Assert.Equal((2, 2), (chara.type, chara.rarity));
	}
}
