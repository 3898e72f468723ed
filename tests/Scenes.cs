/*
 * Creates, for each level name, the GameObjects, components and button wiring that the game's
 * scripts look up, and keeps references to them in public fields for tests to press and read.
 * Build runs a built-in builder for the names it knows, then any extra builder a test registered
 * in more under the same name. Static helpers make children, buttons, sprites, templates kept
 * under an inactive shelf, character bodies and list rows, and the scene builders compose them.
 * Each build overwrites the fields, so after a level reloads they refer to the newest objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects that each level's scene holds and that the scripts look up, built when the level
/// loads, as the scenes would hold them. A test hands <see cref="Build"/> to the boot.
/// </summary>
public class Scenes
{
	/// <summary>
	/// Assigned by the scene builders; each stays null until its level has been built and is
	/// replaced on every rebuild.
	/// </summary>
	public Header_Footre header;
	public SearchMain search;
	public UIButton[] footer;
	public GameObject helpPop, cityButton, resetObject;
	public Generator generator;
	public GameMain main;
	public Transform items, coins, guests, events;
	public GameObject[] weapons;
	public MemberController[] member;
	public PopUP popup;
	public UIButton[] popupButtons;
	public UILabel popupTitle, popupText;
	public UIButton flashOk;
	public LWFAnimation flash;
	public PopUPSearchStart searchStart;
	public UIButton[] searchButtons;
	public PopUPSearch found;
	/// <summary>Extra scene builders of a test, by level name.</summary>
	public readonly Dictionary<string, System.Action> more = new Dictionary<string, System.Action>();

	public void Build(string level)
	{
		// Unknown level names build nothing here, so any other level a test needs must have an
		// entry in more.
		switch (level)
		{
			case "Header_Footer": HeaderFooter(); break;
			case "GameMain": GameMainScene(); break;
			case "DialogBackgroundN": new GameObject("DialogBackgroundN_UI Root"); break;
			case "PopUP": PopUPOn(Child(new GameObject("PopUP_UI_Root"), "PopUP_Panel")); break;
			case "FlashPopUp": FlashPopUpScene(); break;
			case "PopUPSearchStart": SearchStartScene(); break;
			case "PopUPSearch": SearchScene(); break;
		}
		// Extra builders run after the built-in case, so a test may add its own objects to a known
		// level or build one the switch does not know.
		if (more.TryGetValue(level, out var build)) build();
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		// A null parent leaves the new object at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		// The click delegate names the method by string, so target may be null and be set later,
		// as the item template does.
		var button = Child(parent, name).AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>
	/// The default rect of 200 by 20 gives code that reads sprite sizes a nonzero answer.
	/// </summary>
	public static Sprite Art(int w = 200, int h = 20) { return new Sprite { name = "art", rect = new Rect(0, 0, w, h) }; }

	public static UI2DSprite Sprite(GameObject parent, string name)
	{
		var s = Child(parent, name).AddComponent<UI2DSprite>();
		s.sprite2D = Art();
		return s;
	}

	/// <summary>An object kept out of the scene, as a prefab asset is: its clones come alive.</summary>
	public static GameObject Prefab(string name)
	{
		// The template goes under an inactive shelf so it stays out of the running scene, while
		// its own activeSelf stays true, so clones placed elsewhere are active.
		var shelf = GameObject.Find("Prefabs") ?? new GameObject("Prefabs");
		var go = Child(shelf, name);
		shelf.SetActive(false);
		return go;
	}

	/// <summary>A character body with the parts that CharacterContoller dresses.</summary>
	public static GameObject Body(GameObject go)
	{
		Child(go, "Size").AddComponent<UI2DSprite>();
		// Each path is walked one name at a time, reusing parts already made, so shared prefixes
		// such as Body/BodyRoot/Body are built once; in the loop only the last part of each path
		// gets a sprite.
		foreach (var path in new[] { "Body/BodyRoot/Body/Weapon", "Body/BodyRoot/Body/Weapon2", "Body/Food/LeftRoot/Left", "Body/Food/RightRoot/Right", "Body/Special" })
		{
			var at = go;
			foreach (var part in path.Split('/'))
				at = at.transform.Find(part)?.gameObject ?? Child(at, part);
			at.AddComponent<UI2DSprite>();
		}
		// The inner Body node is a prefix of two paths and not the end of any, so it gets its
		// sprite here.
		go.transform.Find("Body/BodyRoot/Body").gameObject.AddComponent<UI2DSprite>();
		return go;
	}

	void HeaderFooter()
	{
		var root = new GameObject("Header_Footre_UIRoot");
		var panel = Child(Child(root, "Header_Footre_Camera"), "Header_Footre_Panel");
		var foot = Child(panel, "Header_Footre_F");
		var layout = Child(root, "SearchTime");
		Child(layout, "TimeMin").AddComponent<DigitsAction>();
		Child(layout, "TimeSec").AddComponent<DigitsAction>();
		// Header_Footre and SearchMain both sit on the root, and the header is linked to the
		// search so it can reach its layout.
		header = root.AddComponent<Header_Footre>();
		search = root.AddComponent<SearchMain>();
		search.LayoutParent = layout.transform;
		header.searchMain = search;
		footer = new UIButton[5];
		// All five footer buttons share one handler.
		for (int i = 0; i < 5; i++) footer[i] = Button(foot, "Footre_Button" + (i + 1), header, "OnButton_Footre");
		// The fifth footer button carries a search-end flag that starts hidden.
		Child(footer[4].gameObject, "SearchEndFlag").SetActive(false);
		Button(panel, "HelpButton", header, "OnHelpButton");
		Button(panel, "HistoryButton", header, "OnHistoryButton");
		cityButton = Button(panel, "CityButton", header, "OnCityButton").gameObject;
		Button(panel, "AchieveButton", header, "OnAchieveButton");
		resetObject = Button(panel, "ResetButton", header, "OnButtonReset").gameObject;
		header.NameLabel = Child(panel, "NameLabel").AddComponent<UILabel>();
		header.LevelLabel = Child(panel, "LevelLabel").AddComponent<UILabel>();
		header.CoinLabel = Child(panel, "CoinLabel").AddComponent<UILabel>();
		header.DeathCountLabel = Child(panel, "DeathLabel").AddComponent<UILabel>();
		// Four parameter rows, each with a gauge sprite made before its HeaderParam is added.
		header.param = new HeaderParam[4];
		for (int i = 0; i < header.param.Length; i++)
		{
			var p = Child(panel, "Param" + i);
			Sprite(p, "Gauge");
			header.param[i] = p.AddComponent<HeaderParam>();
		}
		header.MilDigits = Child(panel, "Mil").AddComponent<DigitsAction>();
		header.MilMaxDigits = Child(panel, "MilMax").AddComponent<DigitsAction>();
		header.HeaderBackGroundSprites = new[] { Art(640, 200), Art(640, 120) };
		header.HeaderBackGround = Sprite(panel, "HeaderBackGround");
		header.HeaderBackGroundObject = Child(panel, "HeaderBackGroundObject");
		header.FooterBackGroundObject = Child(panel, "FooterBackGroundObject");
		header.endSettingMark = Child(panel, "EndSettingMark");
		header.levelBeltScroll = Child(root, "LevelBelt");
		header.destroyHistory = Child(root, "DestroyHistory");
		header.cityMain = Child(root, "CityMain");
		header.helpPop = helpPop = Child(root, "HelpPop");
		header.resetObject = resetObject;
		// The reset button starts hidden, and the header character below starts inactive.
		resetObject.SetActive(false);
		var player = Body(Child(root, "Player"));
		player.SetActive(false);
		header.playerControler = player.AddComponent<PlayerController>();
		// The header's character is moved by PlayAnim alone, not by its own walks.
		header.playerControler.autoControll = false;
		// The flash animation gets a root of its own outside the header.
		flash = Child(new GameObject("FlashAnimationRoot"), "LWF").AddComponent<LWFAnimation>();
	}

	void GameMainScene()
	{
		// Items, coins, guests and events share one parent under the scroll view; the generator's
		// entries and GameMain's parents point at these transforms.
		var root = new GameObject("GameMainUIRoot");
		var parent = Child(Child(root, "Scroll View"), "Parent");
		items = Child(parent, "Items").transform;
		coins = Child(parent, "Coins").transform;
		guests = Child(parent, "Guests").transform;
		events = Child(parent, "Events").transform;
		var activity = Child(parent, "ActivityRect").AddComponent<UI2DSprite>();
		activity.SetDimensions(600, 800);
		Pool(root, "ItemEffects");

		var item = Prefab("Item");
		item.AddComponent<UI2DSprite>().sprite2D = Art(100, 100);
		item.AddComponent<Animator>();
		Sprite(item, "Shadow");
		// The button is made with no target because the Item component does not exist yet; its
		// first delegate is pointed at the script once it is added.
		var button = Button(item, "Button", null, "ClickButton");
		var itemScript = item.AddComponent<Item>();
		button.onClick[0].target = itemScript;

		var guest = Prefab("Gueast");
		Body(guest);
		Child(guest, "Text").AddComponent<UILabel>();
		var guestScript = guest.AddComponent<GueastController>();
		Button(guest, "Button", guestScript, "OnGueastButtonClick");
		// The raid template takes the guest template as its enemysObject and carries the
		// TekisyuTag tag.
		var raid = Prefab("Enemy");
		raid.tag = "TekisyuTag";
		raid.AddComponent<EnemyController>().enemysObject = guest;
		Pool(root, "GueastEffects");

		var members = Child(Child(root, "Members"), "Frame");
		member = new MemberController[3];
		// Three member slots, each with its own effect template and a click wired to its
		// MemberController.ClickButton.
		for (int i = 0; i < member.Length; i++)
		{
			var m = Child(members, "Member" + (i + 1));
			m.AddComponent<UI2DSprite>();
			Child(m, "Frame").AddComponent<UI2DSprite>();
			Child(m, "Icon").AddComponent<UI2DSprite>();
			m.AddComponent<UIButton>();
			member[i] = m.AddComponent<MemberController>();
			member[i].effectPrefab = Prefab("MemberUpEffect");
			m.GetComponent<UIButton>().onClick.Add(new EventDelegate(member[i], "ClickButton"));
		}
		Child(root, "MemberUpEffects");

		generator = root.AddComponent<Generator>();
		// ITEM_NORMAL and ITEM_COIN share the item template under different parents; visitors and
		// raids both go under events, and the raid entry has autoMode off so it appears only when
		// forced.
		generator.datas = new[]
		{
			new Generator.GeneratorData { type = Generator.GeneRateType.ITEM_NORMAL, basePrefab = new[] { item }, parent = items, range = 10, value = 3 },
			new Generator.GeneratorData { type = Generator.GeneRateType.ITEM_COIN, basePrefab = new[] { item }, parent = coins, range = 30, value = 1 },
			new Generator.GeneratorData { type = Generator.GeneRateType.GUEAST_NORMAL, basePrefab = new[] { guest }, parent = events, range = 20, value = 1 },
			new Generator.GeneratorData { type = Generator.GeneRateType.EVENT, basePrefab = new[] { raid }, parent = events, autoMode = false },
		};
		main = root.AddComponent<GameMain>();
		main.parents = new[] { items, coins, guests };
		weapons = new GameObject[5];
		// Five weapon objects, handed to GameMain to show or hide.
		for (int i = 0; i < weapons.Length; i++) weapons[i] = Child(root, "Weapon" + i);
		main.weaponObjects = weapons;
	}

	/// <summary>A shop screen's list: the grid and the row that it clones.</summary>
	public static GameObject ShopRow(GameObject grid, string name)
	{
		// Two labels, a limit object, an image and a buy button with its label make up one row.
		var row = Child(grid, name);
		foreach (var label in new[] { "name_Label", "text_Label" }) Child(row, label).AddComponent<UILabel>();
		Child(row, "Limit01Sprite");
		Child(row, "Image2_2DSprite").AddComponent<UI2DSprite>();
		var buy = Child(row, "BayButton");
		buy.AddComponent<UIButton>();
		Child(buy, "BuyLabel").AddComponent<UILabel>();
		// Built inactive so only the clones the list makes are shown.
		row.SetActive(false);
		return row;
	}

	/// <summary>A companion row as the companion lists clone it.</summary>
	public static GameObject FriendRow(GameObject grid)
	{
		var row = Child(grid, "ShopItemList_Button");
		foreach (var label in new[] { "name_Label", "skill_Label", "have_Label", "mil_Label", "attack_Label", "speed_Label", "level_label" })
			Child(row, label).AddComponent<UILabel>();
		Child(row, "Element").AddComponent<UI2DSprite>();
		Child(row, "Image2_2DSprite").AddComponent<UI2DSprite>();
		Child(row, "Limit01Sprite");
		// A combo parent with a center sprite and eight children named 1 to 8.
		var combo = Child(row, "BomboParent");
		Child(combo, "Center").AddComponent<UI2DSprite>();
		for (int i = 1; i <= 8; i++) Child(combo, "" + i);
		var level = Child(row, "LevelButton");
		level.AddComponent<UIButton>();
		Child(level, "LevelLabel").AddComponent<UILabel>();
		Child(row, "SetButton").AddComponent<UIButton>();
		row.SetActive(false);
		return row;
	}

	/// <summary>An effect pool: inactive children, each holding an effect.</summary>
	static void Pool(GameObject root, string name)
	{
		var effects = Child(root, name);
		// Ten slots; the slot object is deactivated rather than the effect under it, so activating
		// a slot shows its effect.
		for (int i = 0; i < 10; i++)
		{
			var e = Child(Child(effects, "Effect" + i), "Effect");
			e.AddComponent<EffectController>();
			e.AddComponent<UILabel>();
			e.AddComponent<Animator>();
			e.transform.parent.gameObject.SetActive(false);
		}
	}

	void FlashPopUpScene()
	{
		var panel = Child(new GameObject("FlashPopUp_UI_Root"), "FlashPopUp_Panel");
		var flash = panel.AddComponent<FlashPopUp>();
		flash.i_label = new[] { Child(panel, "Title").AddComponent<UILabel>() };
		flashOk = Button(panel, "PopUP_OkButton", flash, "OnButton");
	}

	void SearchStartScene()
	{
		var panel = Child(new GameObject("PopUPSearchStart_UI_Root"), "PopUPSearchStart_Panel");
		searchStart = panel.AddComponent<PopUPSearchStart>();
		// Four labels and a grid, and three buttons that all call the same OnButton.
		searchStart.i_label = new UILabel[4];
		for (int i = 0; i < 4; i++) searchStart.i_label[i] = Child(panel, "Label" + i).AddComponent<UILabel>();
		searchStart.IGrid = Child(panel, "Grid").AddComponent<UIGrid>();
		// Kept in the order search, speed search, close, so tests index them that way.
		searchButtons = new[] { Button(panel, "PopUP_SearchButton", searchStart, "OnButton"),
			Button(panel, "PopUP_SpeedSearchButton", searchStart, "OnButton"), Button(panel, "PopUP_CloseButton", searchStart, "OnButton") };
	}

	void SearchScene()
	{
		var panel = Child(new GameObject("PopUPSearch_UI_Root"), "PopUPSearch_Panel");
		found = panel.AddComponent<PopUPSearch>();
		found.i_label = new[] { Child(panel, "Title").AddComponent<UILabel>(), Child(panel, "Text").AddComponent<UILabel>() };
		found.sprite = Child(panel, "Icon").AddComponent<UI2DSprite>();
		found.i_ButtonObj = new[] { Button(panel, "PopUP_OkButton", found, "OnButton").gameObject,
			Button(panel, "PopUP_OkButton2", found, "OnButton").gameObject, Button(panel, "PopUP_BackButton", found, "OnButton").gameObject };
	}

	/// <summary>A PopUP on a dialog's panel, with NGUI's button names.</summary>
	public void PopUPOn(GameObject panel)
	{
		popup = panel.AddComponent<PopUP>();
		popupTitle = Child(panel, "Title").AddComponent<UILabel>();
		popupText = Child(panel, "Text").AddComponent<UILabel>();
		popup.i_label = new[] { popupTitle, popupText };
		// popupButtons and i_ButtonObj list the same buttons in the same order, so index 0 is the
		// first OK, 1 the second OK and 2 the back button in both.
		popupButtons = new[] { Button(panel, "PopUP_OkButton", popup, "OnButton"), Button(panel, "PopUP_OkButton2", popup, "OnButton"),
			Button(panel, "PopUP_BackButton", popup, "OnButton") };
		popup.i_ButtonObj = System.Array.ConvertAll(popupButtons, b => b.gameObject);
	}
}
