/*
 * Opens the shop screens on fake scenes and buys through their popups, checking the saved coins,
 * capacity, items and troops. The constructor registers one builder per scene name in Scenes.more,
 * and s.Build runs them as scenes load. List builds each list screen and reassigns the grid field,
 * so Row and Tap search the list built most recently. Open boots, selects a seen number and steps
 * long enough for the fade and load to finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTest : GameTest
{
	readonly Scenes s = new Scenes();
	GameObject grid, message;

	/// <summary>A shop list screen: its script, the grid and the row it clones.</summary>
	T List<T>(string root, string rowName = "ShopItemList_Button") where T : MonoBehaviour
	{
		// Gives the script a vertical UIGrid with 120-unit cells, one template row to clone and a
		// back button, so rows are expected at y 0, -120 and so on.
		var go = new GameObject(root);
		grid = Child(go, "Grid");
		var layout = grid.AddComponent<UIGrid>();
		layout.arrangement = UIGrid.Arrangement.Vertical;
		layout.cellHeight = 120;
		var row = Scenes.ShopRow(grid, rowName);
		var list = go.AddComponent<T>();
		Set(list, "I_PrefButton", row);
		Set(list, "I_GridObj", grid);
		Set(list, "I_Grid", grid.GetComponent<UIGrid>());
		Button(go, "BackButton", list, "OnButton_Back");
		return list;
	}

	public ShopTest()
	{
		s.more["ShopItem"] = () =>
		{
			var go = new GameObject("ShopItem_UI_Root");
			var shop = go.AddComponent<ShopItem>();
			// All five menu buttons share one OnButton handler.
			foreach (var n in new[] { "ItemSuuButton", "ItemTypeButton", "CoinButton", "MilitaryforcesButton", "BackButton" }) Button(go, n, shop, "OnButton");
		};
		s.more["ShopItemListDiarog"] = () => List<ShopItemList>("ShopItemList_UI_Root");
		s.more["ShopTypeList"] = () => List<ShopTypeList>("ShopTypeList_UI_Root", "ShopTypeList__Button");
		s.more["ShopMilitaryforces"] = () =>
		{
			var shop = List<ShopMilitaryforces>("ShopMilitaryforces_Root");
			message = Child(shop.gameObject, "Message");
			Child(message, "name_Label").AddComponent<UILabel>().text = "兵力を増やせません";
			// The message starts hidden; the troop test expects it shown, with new text, once the
			// cap is reached.
			message.SetActive(false);
			shop.I_MassegeButton = message;
		};
		s.more["ShopBuyCoinList"] = () =>
		{
			var shop = List<ShopBuyCoinList>("ShopBuyCoinList_UI_Root");
			// The handler is added to the template row's buy button before any row is cloned.
			shop.I_PrefButton.transform.Find("BayButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(shop, "OnButton"));
			Button(shop.gameObject, "TokushoButton", shop, "OnClickTokusyo");
		};
		// A bare loading panel; the coin test expects its root to be gone once the shop has
		// loaded.
		s.more["PopUpLorde"] = () => Child(new GameObject("Lorde_UI_Root"), "Lorde_Panel");
		s.more["PopUPTokusho"] = () =>
		{
			var panel = Child(new GameObject("PopUPTokusho_UI_Root"), "PopUPTokusho_Panel");
			Button(panel, "CloseButton", panel.AddComponent<PopUpTokushoMain>(), "OnClickClose");
		};
	}

	void Open(int seen)
	{
		BootToMain(s.Build);
		Singleton<SeenSelectSysN>.Instance.SelectSeen(seen);
		Engine.Step(60);
	}

	UIButton Row(string name) { return grid.GetComponentsInChildren<UIButton>().First(b => b.name == name); }

	UIButton Tap(string name)
	{
		var b = Row(name);
		b.OnClick();
		Engine.Step(2);
		return b;
	}

	[Fact]
	public void MenuLeadsToTheCapacityShopWhereTheNextStepIsBought()
	{
		Open(1);
		GameObject.Find("ItemSuuButton").GetComponent<UIButton>().OnClick();
		Engine.Step(60);
		Assert.NotNull(GameObject.Find("ShopItemList_UI_Root"));
		Assert.Null(GameObject.Find("ShopItem_UI_Root"));
		// At first only the next capacity step is listed.
		Assert.Equal(new[] { "0" }, grid.GetComponentsInChildren<UIButton>().Select(b => b.name));

		Tap("0");
		Assert.Equal("500コインで「書類の数8個」を\n購入しますか？", s.popupText.text);
		s.popupButtons[0].OnClick();
		Engine.Step(1);
		// The step cost 500 coins, leaving 500, and set capacity to 8.
		Assert.Equal((500, 8), (Saved().coin, Saved().dust));
		var rows = grid.GetComponentsInChildren<UIButton>();
		// The new step is listed enabled at the top, at y 0, and the bought one drops to y -120,
		// disabled.
		Assert.Equal(new[] { ("1", true, 0f), ("0", false, -120f) }, rows.Select(b => (b.name, b.isEnabled, b.transform.parent.localPosition.y)));

		Tap("1");
		// The next step costs 500 more than the player holds, so the warning popup appears; its
		// second button closes it and nothing is saved.
		Assert.Equal(("コイン不足", "500枚コイン不足しています。"), (s.popupTitle.text, s.popupText.text));
		s.popupButtons[1].OnClick();
		Assert.Equal((500, 8), (Saved().coin, Saved().dust));
	}

	[Fact]
	public void CapacityListEndsWithItsLastStep()
	{
		BootToMain(s.Build);
		Player().dust = 19;
		Singleton<SeenSelectSysN>.Instance.SelectSeen(2);
		Engine.Step(60);
		var rows = grid.GetComponentsInChildren<UIButton>();
		// With capacity 19, thirteen rows are listed and only the last one, named 12, can be
		// bought.
		Assert.Equal(13, rows.Length);
		Assert.Equal(new[] { "12" }, rows.Where(b => b.isEnabled).Select(b => b.name));
	}

	[Fact]
	public void ItemIsBoughtOnceAndItsRowDisabled()
	{
		Open(5);
		// The names are sorted so the test does not rely on the grid's child order.
		Assert.Equal(new[] { "2", "3", "4", "5", "6", "7", "8", "9" }, grid.GetComponentsInChildren<UIButton>().Select(b => b.name).OrderBy(n => n));
		// An item with several icons shows one of them.
		Assert.Matches("^icon_item_03_0[1-5]$", Row("2").transform.parent.Find("Image2_2DSprite").GetComponent<UI2DSprite>().sprite2D.name);
		Tap("2");
		s.popupButtons[0].OnClick();
		Engine.Step(1);
		// Item 2 cost 300 of the 1000 coins, and its row is now disabled with the limit sprite
		// shown.
		Assert.Equal((700, 1), (Saved().coin, Saved().item[2]));
		Assert.False(Row("2").isEnabled);
		Assert.True(Row("2").transform.parent.Find("Limit01Sprite").gameObject.activeSelf);
		Assert.True(Row("3").isEnabled);

		Tap("3");
		s.popupButtons[0].OnClick();
		Engine.Step(1);
		Assert.Equal((300, 1), (Saved().coin, Saved().item[3]));
		Assert.Equal(new[] { "4", "5", "6", "7", "8", "9" }, grid.GetComponentsInChildren<UIButton>().Where(b => b.isEnabled).Select(b => b.name).OrderBy(n => n));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TroopsAreBoughtUpToTheCap()
	{
		BootToMain(s.Build);
		Player().lv = 3;
		Player().Mil = 100;
		Singleton<SeenSelectSysN>.Instance.SelectSeen(14);
		Engine.Step(60);
		Assert.Equal(new[] { "0", "1" }, grid.GetComponentsInChildren<UIButton>().Select(b => b.name).OrderBy(n => n));
		Tap("1");
		s.popupButtons[0].OnClick();
		Engine.Step(1);
		// At level 3 with 100 troops, row 1 cost 400 coins and raised troops to 300; the grid then
		// empties and the message reports the maximum.
		Assert.Equal((600, 300), (Saved().coin, Saved().Mil));
		Assert.Empty(grid.GetComponentsInChildren<UIButton>());
		Assert.True(message.activeSelf);
		Assert.Equal("兵力が最大です", message.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void CoinShopListsTheStoreAndPaysOnlyWhenTheStorePays()
	{
		Open(4);
		Assert.Contains("PopUpLorde (additive)", Engine.LoadedLevels);
		Assert.Null(GameObject.Find("Lorde_UI_Root"));
		var labels = grid.GetComponentsInChildren<UILabel>().Where(l => l.name == "name_Label").Select(l => l.text);
		Assert.Equal(new[] { "1000コイン購入", "5000コイン購入", "12000コイン購入" }, labels);

		Tap("0");
		// The store has not paid yet, so a processing popup shows; after 15 steps it closes with
		// coins still at 1000.
		Assert.Equal("処理中・・・・", s.popupText.text);
		Engine.Step(15);
		Assert.Null(GameObject.Find("PopUP_UI_Root"));
		Assert.Equal(1000, Player().coin);

		// From here the test store reports payment, so row 1 adds 5000 coins.
		Unibiller.PayForTests = true;
		Tap("1");
		Engine.Step(15);
		Assert.Equal(6000, Saved().coin);
		Assert.Equal("コインの購入が完了しました。", s.popupText.text);

		s.popupButtons[1].OnClick();
		GameObject.Find("TokushoButton").GetComponent<UIButton>().OnClick();
		Engine.Step(2);
		GameObject.Find("CloseButton").GetComponent<UIButton>().OnClick();
		Engine.Step(1);
		Assert.Contains("PopUPTokusho (additive)", Engine.LoadedLevels);
		Assert.Null(GameObject.Find("PopUPTokusho_UI_Root"));
	}
}
