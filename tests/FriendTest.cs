/*
 * Covers the companion list screens and the character and skill master formulas. Both list scenes
 * come from List<T>, which sets the scripts' I_PrefButton, I_GridObj and I_Grid fields by
 * reflection, so one builder serves both types; grid holds the last list built. A row is found
 * through the button named by its character id, whose parent is the row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTest : GameTest
{
	readonly Scenes s = new Scenes();
	GameObject grid;
	PopUpLevelUp levelUp;

	public FriendTest()
	{
		s.more["FriendListDiarog"] = () => List<FriendListDiarog>("FriendList_UI_Root");
		s.more["FriendListSet"] = () => List<FriendListSet>("SetFriendList_UI_Root");
		s.more["PopUPLevelUp"] = () =>
		{
			var panel = Child(new GameObject("PopUP_UI_Root"), "PopUP_Panel");
			levelUp = panel.AddComponent<PopUpLevelUp>();
			// Eight labels; the level-up test reads the first six as old and new mil, attack and
			// speed.
			levelUp.labels = Enumerable.Range(0, 8).Select(i => Child(panel, "Label" + i).AddComponent<UILabel>()).ToArray();
			Button(panel, "CloseButton", levelUp, "OnButton");
		};
	}

	void List<T>(string root) where T : MonoBehaviour
	{
		var go = new GameObject(root);
		grid = Child(go, "Grid");
		grid.AddComponent<UIGrid>();
		var list = go.AddComponent<T>();
		// Set goes through reflection, so the fields may be private.
		Set(list, "I_PrefButton", Scenes.FriendRow(grid));
		Set(list, "I_GridObj", grid);
		Set(list, "I_Grid", grid.GetComponent<UIGrid>());
		Button(go, "BackButton", list, "OnButton_Back");
	}

	/// <summary>
	/// First throws if no button in the grid has that name.
	/// </summary>
	Transform Row(string id) { return grid.GetComponentsInChildren<UIButton>().First(b => b.name == id).transform.parent; }

	static string Label(Transform row, string path) { return row.Find(path).GetComponent<UILabel>().text; }

	static CharacterMaster Characters() { return Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER); }

	[Fact]
	public void CompanionIsLevelledUpWithASpareCopyAndShowsItsNewStats()
	{
		BootToMain(s.Build);
		// The spare copy of character 1 is what allows its level-up; afterwards friend[0] is 2 and
		// the spare is used up.
		Player().friendInvate[0] = 1;
		Singleton<SeenSelectSysN>.Instance.SelectSeen(3);
		Engine.Step(60);
		// Rows come in the order 3, 2, 1, with the SetButton left out.
		Assert.Equal(new[] { "3", "2", "1" }, grid.GetComponentsInChildren<UIButton>().Where(b => b.name != "SetButton").Select(b => b.name));
		var row = Row("1");
		Assert.Equal(("劉備 Lv.1", "92", "2", "★☆☆"), (Label(row, "name_Label"), Label(row, "1/LevelLabel"), Label(row, "have_Label"), Label(row, "level_label")));
		Assert.Equal("" + Characters().GetBattleMilitary(1, 1), Label(row, "mil_Label"));

		Row("1").Find("1").GetComponent<UIButton>().OnClick();
		Engine.Step(2);
		Assert.Equal("92コインでレベルを上げますか？", s.popupText.text);
		s.popupButtons[0].OnClick();
		// levelUp stays null until the PopUPLevelUp level loads, so this waits up to 90 frames for
		// it.
		for (int i = 0; i < 90 && levelUp == null; i++) Engine.Step(1);
		Engine.Step(1);
		// Read from the save, so the stored data is checked as well: 1000 - 92 = 908.
		Assert.Equal((908, 2, 0), (Saved().coin, Saved().friend[0], Saved().friendInvate[0]));
		Assert.Equal("劉備 Lv.2", Label(Row("1"), "name_Label"));
		var c = Characters();
		Assert.Equal(new[] { "" + c.GetBattleMilitary(1, 1), "" + c.GetBattleMilitary(1, 2), "" + c.GetBattleAttack(1, 1), "" + c.GetBattleAttack(1, 2),
			"" + c.GetBattleSpeed(1, 1), "" + c.GetBattleSpeed(1, 2) }, levelUp.labels.Take(6).Select(l => l.text));
		GameObject.Find("CloseButton").GetComponent<UIButton>().OnClick();
		Seconds(2);
		Assert.Null(GameObject.Find("PopUP_UI_Root"));

		// Character 2 has no spare, so the request is refused with a notice and no coin is taken.
		Row("2").Find("2").GetComponent<UIButton>().OnClick();
		Engine.Step(2);
		Assert.Equal("所持数が2以上の時にレベルを上げることが出来ます", s.popupText.text);
		Assert.Equal(908, Player().coin);
	}

	[Fact]
	public void CompanionIsPutInTheChosenSlotAndTakenOut()
	{
		BootToMain(s.Build);
		// MEMBER with SetNo 1 puts the picked companion in slot 1.
		Singleton<GameDataManagerN>.Instance.SetData(new FriendListDiarog.FriendListData { TypeFlg = FriendListDiarog.FRIEND_TYPE_FLG.MEMBER, SetNo = 1 },
			GameDataManagerN.GAME_DATA_TAG.FRIENDDATA);
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)CHANGE_SEEN_ID.SEEN_FRIEND);
		Engine.Step(60);
		UIButton Set(string id) { return Row(id).Find(id).GetComponent<UIButton>(); }
		// Character 2 already fills slot 0, so its button is disabled; tapping 3 fills slot 1 and
		// marks it new, and a second tap empties slot 1.
		Assert.False(Set("2").isEnabled);
		Assert.True(Set("3").isEnabled);

		Set("3").OnClick();
		Assert.Equal((3, true), (Saved().member[1], Saved().newMember[1]));
		Assert.True(Row("3").Find("Limit01Sprite").gameObject.activeSelf);
		Set("3").OnClick();
		Assert.Equal((2, 0), (Saved().member[0], Saved().member[1]));
	}

	[Fact]
	public void BattleStatsGrowByLevelWithTheirCaps()
	{
		BootToMain();
		var c = Characters();
		var data = c.GetByID(1);
		// Level 2 gives military * 1.6 cut to an int; at level 1000, mil caps at 9900 and speed at
		// 29.
		Assert.Equal((data.military, (int)(data.military * 1.6f)), (c.GetBattleMilitary(1, 1), c.GetBattleMilitary(1, 2)));
		Assert.Equal(9900, c.GetBattleMilitary(1, 1000));
		Assert.Equal((int)(data.attack * 2.5f), c.GetBattleAttack(1, 4));
		Assert.Equal(29, c.GetBattleSpeed(1, 1000));
	}

	[Fact]
	public void SkillEffectGrowsByLevelAndItsTextFollowsTheSkill()
	{
		BootToMain();
		var skills = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		// Level index 0 gives 11 and level index 2 gives 13 for a base of 11.
		Assert.Equal((11, 13), (skills.GetSkillEfffect(1, 0, 11), skills.GetSkillEfffect(1, 2, 11)));
		Assert.Equal("効果12上昇", skills.GetSkillText2(1, 12));
		Assert.Equal("戦闘力1.5倍", skills.GetSkillText2(6, 150));
		var world = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
		Assert.Equal(world.GetAreaName(1) + "の戦闘力0.5%上昇", skills.GetSkillText2(7, 50, -5));
		Assert.Equal(string.Empty, skills.GetSkillText2(99, 1));
	}
}
