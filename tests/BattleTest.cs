/*
 * Drives the battle, skip-battle and game-over scenes end to end on the simulated engine, and
 * checks the damage and reward formulas. The constructor registers builders in Scenes.more keyed
 * by level name, so each level load creates the hierarchy the scripts look up and captures the
 * BattleMaintest in battle and the EffentSP object in lasers. Fight boots to the main screen,
 * stores a BattleData, selects a scene and steps 60 frames. Tests then feed input through Flick
 * and contacts through Touch, and read results back from the player and battle data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTest : GameTest
{
	/// <summary>
	/// The constructor adds this test's levels to the shared builders, and s.Build is passed to
	/// BootToMain so they run on each level load.
	/// </summary>
	readonly Scenes s = new Scenes();
	/// <summary>
	/// Set only when the BattleTest level is built, so tests that call DamageCount or tap
	/// BoostButton must call Fight first.
	/// </summary>
	BattleMaintest battle;
	/// <summary>
	/// Parent under which combo lasers appear; the losing test polls its child count to know that a
	/// laser has been fired.
	/// </summary>
	GameObject lasers;

	/// <summary>
	/// Art(3) gives three sprites named art0, art1 and art2, filling the scene's image arrays.
	/// </summary>
	static Sprite[] Art(int n) { return Enumerable.Range(0, n).Select(i => new Sprite { name = "art" + i }).ToArray(); }

	/// <summary>A battle unit as the scene's prefab holds it.</summary>
	static GameObject Unit(string name)
	{
		var unit = Scenes.Prefab(name);
		unit.AddComponent<SpriteRenderer>();
		unit.AddComponent<Rigidbody2D>().drag = 3;
		unit.AddComponent<CircleCollider2D>();
		Child(unit, "Icon Sprite").AddComponent<SpriteRenderer>();
		Child(unit, "Bar");
		Child(unit, "Suu").AddComponent<DigitsAction>();
		var laser = Child(unit, "laserbase");
		Child(laser, "Siz").AddComponent<SpriteRenderer>();
		Child(laser, "Type").AddComponent<SpriteRenderer>();
		for (int i = 0; i < 8; i++) Child(laser, "icon" + i);
		laser.SetActive(false);
		// Added last so that any lookup it makes when added finds every child already in place.
		unit.AddComponent<BattleCharMain>();
		return unit;
	}

	/// <summary>A combo laser: its line reports hits to the laser.</summary>
	static GameObject Laser()
	{
		var laser = Scenes.Prefab("Laser");
		Child(laser, "Circle Sprite 01").AddComponent<SpriteRenderer>();
		var line = Child(laser, "Line Sprite 01");
		line.AddComponent<SpriteRenderer>();
		// A trigger collider, so the line reports overlaps through OnTriggerEnter2D; the losing
		// test sends that message by hand.
		line.AddComponent<BoxCollider2D>().isTrigger = true;
		line.AddComponent<BattleLine>();
		Child(Child(laser, "Particle Parent 01"), "Particle").AddComponent<SpriteRenderer>();
		// As with the unit, the script goes on after its children exist.
		laser.AddComponent<BattleLineMain>();
		return laser;
	}

	public BattleTest()
	{
		// Runs each time the BattleTest level loads and rebuilds the whole hierarchy with fresh
		// objects.
		s.more["BattleTest"] = () =>
		{
			var root = new GameObject("BattleMain");
			var ui = Child(root, "Battle_UI_Root");
			lasers = Child(root, "EffentSP");
			foreach (var n in new[] { "GAMESTART", "NEXTTURN", "ENEMYTURN" }) Child(ui, n);
			battle = ui.AddComponent<BattleMaintest>();
			battle.mMainCharObject = Unit("PlayerUnit");
			battle.mEnemyCharObject = Unit("EnemyUnit");
			battle.mSetCharFolder = Child(root, "Characters");
			battle.mArrowObject = Child(root, "Arrow");
			battle.mArrowObject.AddComponent<SpriteRenderer>();
			// Effects in the order Marker, Death, Hit, Boost; only Marker is placed under the
			// root.
			battle.mEffectObject = new[] { Child(root, "Marker"), Scenes.Prefab("Death"), Scenes.Prefab("Hit"), Scenes.Prefab("Boost") };
			var laser = Laser();
			// All eight combo entries are the same laser, so every combo index spawns the same
			// hierarchy.
			battle.mComboObject = Enumerable.Repeat(laser, 8).ToArray();
			battle.playerUIObject = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = battle.playerUIObject[i] = Child(ui, "characterbase");
				Child(slot, "hp").AddComponent<UILabel>();
				var image = Child(slot, "characterImage");
				image.AddComponent<UI2DSprite>();
				Child(image, "hp");
				Child(image, "type").AddComponent<UI2DSprite>();
				var chara = Child(image, "character");
				Child(chara, "siz").AddComponent<UI2DSprite>();
				var back = Child(chara, "back");
				for (int c = 0; c < 8; c++) Child(back, "icon" + c);
				Child(slot, "base1").AddComponent<UI2DSprite>();
				Child(slot, "base2").AddComponent<UI2DSprite>();
			}
			battle.playerType = Art(3);
			battle.playerlasersize = Art(4);
			battle.TypeImage = Art(6);
			battle.TurnSuuImage = Art(6);
			battle.TurnSuu = Child(ui, "Turn");
			battle.TurnSuu.AddComponent<UI2DSprite>();
			// A tap runs OnBoostButton on battle; the boost test calls OnClick directly.
			battle.BoostButton = Button(ui, "BoostButton", battle, "OnBoostButton");
			battle.BoostImage = Child(ui, "BoostImage");
			battle.BoostImage.AddComponent<UI2DSprite>();
			battle.Boostsp = Art(4);
			battle.Boostgauge = Child(ui, "BoostGauge").AddComponent<UI2DSprite>();
			battle.ArrowImage = Art(3);
			battle.laserImage = Art(9);
		};
		// The Battle level needs only a skip button wired to OnButtonSkip on a BattleMain at its
		// root.
		s.more["Battle"] = () =>
		{
			var root = new GameObject("Battle_UI_Root");
			Button(root, "SkipButton", root.AddComponent<BattleMain>(), "OnButtonSkip");
		};
		s.more["GameOver"] = () => new GameObject("GameOver_UI_Root").AddComponent<GameOverMain>();
	}

	/// <summary>
	/// combo, lazer and element are all 1, so the tests differ only in mil, attack and speed.
	/// </summary>
	static BattleData.BattlePlayerData Unit(int id, int mil, int attack, int speed = 20)
	{
		return new BattleData.BattlePlayerData { id = id, name = "u" + id, mil = mil, attack = attack, speed = speed, combo = 1, lazer = 1, element = 1 };
	}

	/// <summary>
	/// Boot comes first so the data manager and player exist; the battle data with player_rem 100
	/// is stored before the scene is selected, and 60 frames let the load finish.
	/// </summary>
	void Fight(BattleData.BattlePlayerData[] players, BattleData.BattlePlayerData[] enemies, int world = 1)
	{
		BootToMain(s.Build);
		Singleton<GameDataManagerN>.Instance.SetData(new BattleData { world_data = World(world), players = players, enemys = enemies, player_rem = 100 },
			GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(12);
		Engine.Step(60);
	}

	static GameObject Find(string name) { return GameObject.Find(name); }

	/// <summary>The player drags from the unit and lets go, as a finger does.</summary>
	static void Flick(Vector2 from, Vector2 to)
	{
		// Three frames: press at from, move while held to to, then release. Dragging from y 300 to
		// y 100 is expected to give an upward velocity, so the launch runs opposite the drag.
		Input.mousePosition = from;
		Input.mouseDown = Input.mouseHeld = true;
		Engine.Step(1);
		// mouseDown is true for the press frame only, and mouseUp for the release frame only.
		Input.mouseDown = false;
		Input.mousePosition = to;
		Engine.Step(1);
		Input.mouseUp = true;
		Engine.Step(1);
		Input.mouseUp = Input.mouseHeld = false;
	}

	/// <summary>Two bodies touching, raised on both as the physics engine does.</summary>
	static void Touch(GameObject a, GameObject b)
	{
		// Each body gets the other as its collision, so scripts on either side react as they do to
		// a real contact.
		a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b, rigidbody = b.GetComponent<Rigidbody2D>(), collider = b.GetComponent<Collider2D>() });
		b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a, rigidbody = a.GetComponent<Rigidbody2D>(), collider = a.GetComponent<Collider2D>() });
	}

	[Fact]
	public void FlickedUnitBeatsTheEnemyAndTheWinIsKept()
	{
		Fight(new[] { Unit(3, 130, 200) }, new[] { Unit(3, 100, 11) });
		var player = Find("Player0");
		var enemy = Find("Enemy0");
		Assert.NotNull(player);
		Assert.True(enemy.GetComponent<Rigidbody2D>().isKinematic);

		Flick(new Vector2(300, 300), new Vector2(300, 100));
		Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 5);
		Touch(player, enemy);
		Engine.Step(1);
		// One frame after the hit the enemy's mdamageHp is already 0, but world[0] still reads 0:
		// the win is recorded only as the end sequence runs.
		Assert.Equal(0, enemy.GetComponent<BattleCharMain>().mdamageHp);
		Assert.True(Player().world[0] == 0);
		// 6 s is 181 frames at 30 per second.
		Seconds(6);

		Assert.Null(Find("Enemy0"));
		var data = Battle();
		Assert.Equal(((int)BattleMain.STATE.CLEAR, true), (data.clear_flg, data.set_flg));
		// The 110 coin gain matches UpBattleCoin(2, 100) in RewardsFollowTheResult.
		Assert.Equal((1, 1, 1000 + 110), (Player().world[0], Player().friend[0], Player().coin));
		// 100 * 75 / 100 + 3 = 78, the value UpBattleMil(2, 100) returns below; 100 is the
		// player_rem stored by Fight.
		Assert.Equal(100 * 75 / 100 + 3, Player().mil);
		Assert.Contains("WorldMapDialog (additive)", Engine.LoadedLevels);
	}

	[Fact]
	public void FallenPartyLosesTheBattleAndEndsTheGame()
	{
		// Weak player (20 mil, 10 attack) against an enemy with 500 mil and 400 attack; lv is
		// raised to 2 so that the drop to 1 shows.
		Fight(new[] { Unit(3, 20, 10) }, new[] { Unit(3, 500, 400) });
		Player().lv = 2;
		var player = Find("Player0");
		Flick(new Vector2(300, 300), new Vector2(300, 150));
		// Waits up to 300 frames, stopping as soon as the enemy's laser appears under EffentSP.
		for (int i = 0; i < 300 && lasers.transform.childCount == 0; i++) Engine.Step(1);
		Assert.Equal(1, lasers.transform.childCount);
		var line = lasers.transform.GetChild(0).Find("Line Sprite 01");
		// The hit is sent both ways: the line gets the player's collider and the player gets the
		// line's.
		line.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
		player.SendMessage("OnTriggerEnter2D", line.GetComponent<Collider2D>());
		Engine.Step(1);
		Assert.Equal(0, player.GetComponent<BattleCharMain>().mdamageHp);
		Seconds(4);

		Assert.Equal("HAIBOKU", Singleton<GameDataManagerN>.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER).type);
		Assert.Equal(1, Player().lv);
		Assert.Equal(-1, Player().worldRemMilitary[0]);
		Assert.Contains("GameOver (additive)", Engine.LoadedLevels);
	}

	[Fact]
	public void SkipBattleEndsWithItsFixedResult()
	{
		// The battle data holds only the world. Skipping yields 22 coin and 22 mil whatever the
		// units, so the player goes from 1000 to 1022 coin and from 0 to 22 mil.
		BootToMain(s.Build);
		Singleton<GameDataManagerN>.Instance.SetData(new BattleData { world_data = World(1) }, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(8);
		Engine.Step(60);
		GameObject.Find("SkipButton").GetComponent<UIButton>().OnClick();
		Engine.Step(60);
		Assert.Equal(((int)BattleMain.STATE.WIN, true, 22, 22), (Battle().clear_flg, Battle().set_flg, Battle().get_coin, Battle().get_mil));
		Assert.Equal((1022, 22), (Player().coin, Player().mil));
		Assert.Contains("WorldMapDialog (additive)", Engine.LoadedLevels);
	}

	[Fact]
	public void GameOverShowsTheLevelDropAndReturnsWithDroppedItems()
	{
		BootToMain(s.Build);
		Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG = false;
		// The tutorial is closed and its items are removed first, so the item count checked at the
		// end comes only from this game over.
		foreach (Transform t in s.items) Object.Destroy(t.gameObject);
		CommonN.StartGameOver("SANZOKU");
		// Waits up to 200 frames for the flash popup, then one more frame for its label to be
		// filled.
		for (int i = 0; i < 200 && GameObject.Find("FlashPopUp_UI_Root") == null; i++) Engine.Step(1);
		Engine.Step(1);
		Assert.StartsWith("・キャラクターのレベルが1に下がりました。", GameObject.Find("FlashPopUp_UI_Root").GetComponentInChildren<UILabel>().text);
		// 46 frames plus 40 for the game over to close and return.
		Seconds(1.5f);
		Engine.Step(40);
		Assert.Null(GameObject.Find("GameOver_UI_Root"));
		Assert.Equal(Player().dust, s.items.childCount);
		Assert.False(Singleton<GameDataManagerN>.Instance.GetData<GameOverMain.OverBackData>(GameDataManagerN.GAME_DATA_TAG.OVER_BACK).game_over);
	}

	[Fact]
	public void DamageFollowsAttackHpAndElement()
	{
		Fight(new[] { Unit(3, 100, 50) }, new[] { Unit(3, 100, 1) });
		// Expected values are compared to three decimals; the second case is 2 * 90 + 90 = 270.
		Assert.Equal(202.5f, battle.DamageCount(50, 200, 100, 1, 3), 3);
		Assert.Equal(2.0f * 90 + 90, battle.DamageCount(50, 200, 10, 1, 1), 3);
		// Scales 100 to 115 for the argument pair (2, 1) and to 90 for (1, 2), and leaves it at
		// 100 for (3, 3).
		Assert.Equal((115f, 90f, 100f), (battle.LDamageCount(100, 2, 1), battle.LDamageCount(100, 1, 2), battle.LDamageCount(100, 3, 3)));
	}

	[Fact]
	public void BoostMultipliesTheAttackByTheGaugeFilled()
	{
		Fight(new[] { Unit(3, 100, 190) }, new[] { Unit(3, 1000, 1) });
		float plain = battle.DamageCount(190, 100, 1000, 1, 1);
		Flick(new Vector2(300, 300), new Vector2(300, 100));
		Touch(Find("Player0"), Find("Enemy0"));
		// 241 frames for the round to end, after which the boost button is enabled.
		Seconds(8);
		Assert.True(battle.BoostButton.isEnabled);
		battle.BoostButton.OnClick();
		// Boosting scales the plain damage by (20 + 304) / (20 + 190) = 324 / 210, about 1.543;
		// 190 is the attack passed in.
		Assert.Equal(plain * (20 + 304) / (20 + 190), battle.DamageCount(190, 100, 1000, 1, 1), 2);
		Assert.NotNull(Find("BoostEffectType"));
	}

	[Fact]
	public void TurnsRunOutAndHalfTheDamageMakesItAWin()
	{
		Fight(new[] { Unit(3, 100, 100) }, new[] { Unit(3, 1000, 1) }, 2);
		for (int round = 0; round < 5; round++)
		{
			Flick(new Vector2(300, 300), new Vector2(300, 100));
			// Only the first round lands a hit, so the turns run out with the enemy still
			// standing.
			if (round == 0) Touch(Find("Player0"), Find("Enemy0"));
			Seconds(8);
		}
		Engine.Step(60);
		var data = Battle();
		Assert.Equal(((int)BattleMain.STATE.WIN, 100), (data.clear_flg, data.player_rate));
		// Integer sums: 1000 + 210 / 5 = 1042 coin and 105 * 20 / 100 = 21 mil.
		Assert.Equal((1000 + (200 + 10) / 5, (100 + 5) * 20 / 100), (Player().coin, Player().mil));
		Assert.Equal(0, Player().world[1]);
		// The world stays uncleared, but its remaining mil ends below the world's starting mil.
		Assert.True(Player().worldRemMilitary[1] < World(2).mil);
	}

	[Fact]
	public void RewardsFollowTheResult()
	{
		BootToMain();
		var p = Player();
		// Indexed by result 0 to 4. At 100 only the first three pay, and the next assert shows
		// that coin is capped at 9999.
		Assert.Equal(new[] { 11, 22, 110, 0, 0 }, Enumerable.Range(0, 5).Select(r => p.UpBattleCoin(r, 100)));
		Assert.Equal(new[] { 52, 21, 78, 0, 0 }, Enumerable.Range(0, 5).Select(r => p.UpBattleMil(r, 100)));
		Assert.Equal(9999, p.UpBattleCoin(2, 100000));
	}
}
