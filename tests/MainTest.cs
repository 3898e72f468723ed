/*
 * Drives the main screen through booting, restarts and scene changes, with a Scenes builder
 * creating each level's objects as it loads. Tests cover the first-start tutorial, clearing a game
 * over, timed item and coin spawns and their restoration, visitors and a friend who pays coins, a
 * bandit and a raid that can end the game, member skills, the generator's free-place search,
 * experience by type and the clamp on skill charges. Time passes through frame steps and Seconds,
 * and results are read back from the Player record and singletons such as GameDataManagerN,
 * SaveDataN and TimeMan.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainTest : GameTest
{
	/// <summary>
	/// Its fields are assigned again each time a level is built, so after a restart or scene change
	/// they point at the newest objects.
	/// </summary>
	readonly Scenes s = new Scenes();

	/// <summary>A start after the first, with the tutorial's items taken.</summary>
	void SecondStart()
	{
		BootToMain(s.Build);
		// Unity destroys objects at the end of the frame, so one step lets the tutorial items go
		// before the restart; the next start then begins with an empty items parent.
		foreach (Transform t in s.items) Object.Destroy(t.gameObject);
		Engine.Step(1);
		Restart(s.Build);
	}

	/// <summary>
	/// The uid read from a visitor's saved JSON is also the key of its GUEST_TIMER in TimeMan.
	/// </summary>
	static string Uid(GueastController g) { return LitJson.JsonMapper.ToObject(g.GetDataObject())["uid"].ToString(); }

	GueastController Visitor(int place, string saved = null)
	{
		var data = s.generator.GetGeneraterData(Generator.GeneRateType.GUEAST_NORMAL);
		s.generator.Generate(data, place, data.basePrefab[0]);
		// The generated clone is found by its name, Gueast plus the place number, under the events
		// parent.
		var g = s.events.Find("Gueast" + place).GetComponent<GueastController>();
		// The saved JSON is applied before the first step, so the visitor starts from that state
		// rather than a new one.
		if (saved != null) g.SetDataObject(saved);
		Engine.Step(1);
		return g;
	}

	[Fact]
	public void FirstStartOpensHelpAndForcesTheTutorialItems()
	{
		BootToMain(s.Build);
		Assert.Empty(Engine.Errors);
		Assert.Contains("Help (additive)", Engine.LoadedLevels);
		// The tutorial items are all present right after boot, before any spawn timer could have
		// run.
		Assert.Equal(25, s.items.childCount);
		Assert.True(Singleton<SoundMan>.Instance.IsPlayingBGMName("BGM_MAIN"));
		Assert.Equal(new[] { false, false, false, false, false }, s.weapons.Select(w => w.activeSelf));
		Assert.Equal("1", s.header.LevelLabel.text);
	}

	[Fact]
	public void GameOverIsClearedAndTheFireRewardDropsItems()
	{
		SecondStart();
		Assert.Equal(0, s.items.childCount);
		// FIRE_EVENT and a game over are both recorded before GameMain reloads; the load clears
		// both and the fire reward leaves 20 items and 5 coins.
		Singleton<GameDataManagerN>.Instance.SetData<bool>(true, GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT);
		CommonN.SetGameOver(new GameOverData("SANZOKU", -1));
		Singleton<FadeMan>.Instance.LoadLevel("GameMain");
		Engine.Step(60);

		Assert.Equal(string.Empty, Singleton<GameDataManagerN>.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER).type);
		Assert.False(Singleton<GameDataManagerN>.Instance.GetData<bool>(GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT));
		Assert.Equal((20, 5), (s.items.childCount, s.coins.childCount));
	}

	[Fact]
	public void ItemsAppearOnTheirTimerAreRestoredAndATapGivesTheirGain()
	{
		SecondStart();
		Seconds(10);
		int count = s.items.childCount;
		// The count after ten seconds depends on the spawn timer, so only a range is checked, with
		// the player's dust as the upper bound.
		Assert.InRange(count, 1, Player().dust);
		var places = Singleton<SaveDataN>.Instance.LoadPosition(SaveDataN.DATA_TAG.GENERATER_POS, "ITEM_NORMAL");
		// The number in an item's name is its 1-based index into the saved places, and each item
		// must sit within 8 units of its place.
		foreach (Transform t in s.items)
			Assert.True(Vector3.Distance(t.localPosition, places[CommonN.GetIntFromString(t.name) - 1]) < 8f);
		var names = s.items.Cast<Transform>().Select(t => t.name).ToList();

		Restart(s.Build);
		// Every item name from before the restart must be present again after it, so items come
		// back from the save rather than vanishing.
		Assert.Subset(s.items.Cast<Transform>().Select(t => t.name).ToHashSet(), names.ToHashSet());

		var item = s.items.GetChild(0).GetComponent<Item>();
		int coin = Player().coin;
		// The tap disables the item's button at once and fills a gain label in the effect pool;
		// the gains themselves land a second later.
		item.GetComponentInChildren<UIButton>().OnClick();
		Assert.False(item.GetComponentInChildren<UIButton>().isEnabled);
		Assert.Contains(GameObject.Find("ItemEffects").GetComponentsInChildren<UILabel>(), l => l.text != string.Empty);
		Seconds(1);
		Assert.Equal(coin + item.itemParam.skill_add, Player().coin);
		// The item's exp equals what remains plus 10 for each level above 1, so any level-ups it
		// caused spent 10 each.
		Assert.Equal(item.itemParam.exp, Player().exp + (Player().lv - 1) * 10);
		// Unity's overloaded == reports a destroyed component as null, which shows the item was
		// removed after the tap.
		Assert.True(item == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ItemsAndCoinsStayInPlaceAcrossTheShop()
	{
		SecondStart();
		Seconds(40);
		// Builds one string of every item and coin name with its local position, so before and
		// after can be compared in a single assert.
		System.Func<string> places = () => string.Join(";", new[] { s.items, s.coins }.SelectMany(p => p.Cast<Transform>()).Select(t => t.name + t.localPosition));
		string before = places();
		Assert.True(s.items.childCount > 1 && s.coins.childCount > 0);

		// The shop level only needs its root object for this round trip.
		s.more["ShopItem"] = () => new GameObject("ShopItem_UI_Root");
		// Seen 1 leaves the main screen, whose root is gone; seen 0 builds it again.
		Singleton<SeenSelectSysN>.Instance.SelectSeen(1);
		Engine.Step(60);
		Assert.Null(GameObject.Find("GameMainUIRoot"));
		Singleton<SeenSelectSysN>.Instance.SelectSeen(0);
		Engine.Step(60);
		// Equal strings mean the same items and coins came back at the same positions instead of
		// being spawned anew.
		Assert.Equal(before, places());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VisitorsKeepTheirOwnTimersAndAFriendPaysCoins()
	{
		BootToMain(s.Build);
		var a = Visitor(1);
		var b = Visitor(2);
		var timers = Singleton<TimeMan>.Instance;
		// Two new visitors get distinct uids, and finishing one stops only its own timer while the
		// other keeps running.
		Assert.NotEqual(Uid(a), Uid(b));
		string uidA = Uid(a), uidB = Uid(b);
		a.CallFinish();
		Assert.False(timers.IsKeyActive(TimeMan.TIMER_KEY.GUEST_TIMER, uidA));
		Assert.True(timers.IsKeyActive(TimeMan.TIMER_KEY.GUEST_TIMER, uidB));

		// A visitor restored with the uid that the next new one would take, and a new one after it.
		string next = "" + (int.Parse(uidB) + 1);
		var restored = Visitor(3, "{\"uid\":" + next + ",\"friend_id\":2,\"step\":0,\"tap\":0,\"type\":1}");
		var fresh = Visitor(4);
		// The new visitor does not reuse the restored uid, and both visitors' timers are running.
		Assert.NotEqual(Uid(restored), Uid(fresh));
		Assert.True(timers.IsKeyActive(TimeMan.TIMER_KEY.GUEST_TIMER, next));
		Assert.True(timers.IsKeyActive(TimeMan.TIMER_KEY.GUEST_TIMER, Uid(fresh)));

		// The restored type-2 visitor's tap opens a popup whose title and text are checked, and
		// the 17 coins are added only after its second button is pressed.
		var friend = Visitor(5, "{\"uid\":90,\"friend_id\":2,\"step\":0,\"tap\":0,\"type\":2}");
		int coin = Player().coin;
		friend.GetComponentInChildren<UIButton>().OnClick();
		Engine.Step(2);
		Assert.Equal("関羽の来訪", s.popupTitle.text);
		Assert.Contains("(17コイン獲得)", s.popupText.text);
		s.popupButtons[1].OnClick();
		Assert.Equal(coin + 17, Player().coin);
	}

	[Fact]
	public void BanditThatGetsAwayEndsTheGame()
	{
		BootToMain(s.Build);
		// Level 2 makes the game over visible as a drop back to level 1.
		Player().lv = 2;
		Visitor(1, "{\"uid\":91,\"friend_id\":30,\"step\":0,\"tap\":20,\"type\":4}");
		// The stay lasts up to 119 s, then the last walk and the two exit walks take up to about 15 s.
		Seconds(150);

		Assert.Contains("GameOver (additive)", Engine.LoadedLevels);
		Assert.Equal(1, Player().lv);
		// The game over also removes every visitor from the events parent.
		Assert.Empty(s.events.Cast<Transform>());
	}

	[Fact]
	public void RaidBeatenGivesItemsAndRaidOutlastedEndsTheGame()
	{
		SecondStart();
		// enemyFlg is static and outlives a single test, so it is reset before the raid starts.
		EnemyController.enemyFlg = 0;
		var raid = s.generator.GetGeneraterData(Generator.GeneRateType.EVENT);
		// The EVENT entry has autoMode off, so the raid appears only through ForcedGenerate, here
		// at place 1.
		s.generator.ForcedGenerate(raid, 1);
		Seconds(6);
		Assert.Equal("敵襲", s.popupTitle.text);
		var raiders = s.events.GetComponentsInChildren<GueastController>();
		Assert.NotEmpty(raiders);
		// Ten rounds of taps on each raider still alive; destroyed raiders compare equal to null
		// and are skipped, and the hit effects are finished by hand so the next tap can land.
		for (int i = 0; i < 10; i++)
		{
			foreach (var r in raiders.Where(r => r != null)) r.GetComponentInChildren<UIButton>().OnClick();
			// The hit effect's clip ends with its animation event.
			foreach (var e in GameObject.Find("GueastEffects").GetComponentsInChildren<EffectController>()) e.FinishAnimation();
			Engine.Step(1);
		}
		Engine.Step(2);
		Assert.Equal("撃退成功", s.popupTitle.text);
		// Beating the raid drops three items more than the player's dust count and clears
		// enemyFlg.
		Assert.Equal(Player().dust + 3, s.items.childCount);
		Assert.Equal(0, EnemyController.enemyFlg);

		// A second raid left alone for 62 seconds ends the game with type TEKISYU and resets the
		// level from 2 to 1.
		Player().lv = 2;
		s.generator.ForcedGenerate(raid, 1);
		Seconds(62);
		Assert.Contains("GameOver (additive)", Engine.LoadedLevels);
		Assert.Equal("TEKISYU", Singleton<GameDataManagerN>.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER).type);
		Assert.Equal(1, Player().lv);
	}

	[Fact]
	public void ActiveMemberPaysItsSkillAndAnEmptySlotOpensThePick()
	{
		BootToMain(s.Build);
		// Member slot 0 holds companion 1 at friend level 10, and reloading GameMain applies the
		// member and map level.
		Player().member[0] = 1;
		// At level 10 all three of its skills run on their own timers.
		Player().friend[0] = 10;
		Player().MapLevel = 4;
		Singleton<FadeMan>.Instance.LoadLevel("GameMain");
		Engine.Step(40);
		Assert.True(Singleton<TimeMan>.Instance.IsKeyActive(TimeMan.TIMER_KEY.MEMBER_TIMER, "1_2"));
		// After 91 seconds a skill is ready, and tapping the member pays 22 coins one second
		// later.
		Seconds(91);
		int coin = Player().coin;
		s.member[0].GetComponent<UIButton>().OnClick();
		Seconds(1);
		Assert.Equal(coin + 22, Player().coin);

		// Slot 1 has no member, so its tap opens the companion pick with set number 1 recorded.
		s.member[1].GetComponent<UIButton>().OnClick();
		Engine.Step(60);
		Assert.Contains("FriendListSet (additive)", Engine.LoadedLevels);
		Assert.Equal(1, Singleton<GameDataManagerN>.Instance.GetData<FriendListDiarog.FriendListData>(GameDataManagerN.GAME_DATA_TAG.FRIENDDATA).SetNo);
	}

	[Fact]
	public void GeneratorPicksOnlyFreePlacesUnderItsCap()
	{
		BootToMain(s.Build);
		var parent = new GameObject("P").transform;
		// Three places and items named by 1-based place number.
		var places = new Vector3[3];
		Scenes.Child(parent.gameObject, "Item1");
		Scenes.Child(parent.gameObject, "Item3");
		// With Item1 and Item3 present under a cap of 5, the search returns 2, the number of the
		// missing Item2; with a cap of 2 the two items already fill it, so it returns -1.
		Assert.Equal(2, s.generator.SerchItemSpace(5, parent, places));
		Assert.Equal(-1, s.generator.SerchItemSpace(2, parent, places));
		Scenes.Child(parent.gameObject, "Item2");
		Assert.Equal(-1, s.generator.SerchItemSpace(5, parent, places));

		// More children than places, as restored items can be, finds no place (and does not loop).
		Scenes.Child(parent.gameObject, "Item4");
		// The search runs on a task with a two-second wait, so a search that never ends fails the
		// test instead of hanging it.
		var search = System.Threading.Tasks.Task.Run(() => s.generator.SerchItemSpace(5, parent, places));
		Assert.True(search.Wait(2000));
		Assert.Equal(-1, search.Result);
	}

	[Fact]
	public void ExperienceGoesToTheParameterOfItsType()
	{
		BootToMain();
		var p = Player();
		// The first argument of each call picks which parameter the amount goes to, and the tuple
		// shows where the sums land.
		p.UpEXP(1, 5); p.UpEXP(2, 5); p.UpEXP(3, 7); p.UpEXP(4, 1); p.UpEXP(6, 100); p.UpEXP(8, 2);
		Assert.Equal((1010, 8.0, 2.0), (p.coin, p.exp, p.pp));
	}

	[Fact]
	public void MemberSkillCountIsClampedToTheMemberTime()
	{
		BootToMain(s.Build);
		var skill = new CharacterMaster.CharacterSkillData(1, 11, 60);
		// The skill (1, 11, 60) grants as many charges as asked up to 3: 2 gives 2, 5 is cut to 3.
		Assert.Equal(2, s.member[0].GetSkillEffectClamp(skill, 2));
		Assert.Equal(3, s.member[0].GetSkillEffectClamp(skill, 5));
		// A skill with no time has no timer and no charges.
		Assert.Equal(0, s.member[0].GetSkillEffectClamp(new CharacterMaster.CharacterSkillData(8, 6, 0), 3));
	}
}
