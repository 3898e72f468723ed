/*
 * Drives screen changes through SeenSelectSysN and FadeMan on the stepped engine, then checks
 * which scene roots exist. BootToMain's callback receives each loaded scene name and builds that
 * scene's root object, so GameObject.Find shows which screen is up. The first test makes a second
 * request during a fade, and then a load whose scene builds no root. The second test reloads the
 * main scene and replays a fade over it.
 */
using UnityEngine;
using Xunit;

public class ScreenTest : GameTest
{
	[Fact]
	public void SelectSeenFadesLoadsTheScreenAndDropsTheOldRoot()
	{
		BootToMain(name =>
		{
			// Only GameMain and History get roots; ShopItem loads with none, and the forced switch
			// further down relies on that.
			if (name == "GameMain") new GameObject("GameMainUIRoot");
			if (name == "History") new GameObject("History_UI_Root");
		});
		Assert.NotNull(GameObject.Find("GameMainUIRoot"));

		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.HISTORY);
		// This request is sent while the History fade is already running, and the asserts after 40
		// steps show it is dropped, not queued.
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
		Engine.Step(5);
		Assert.True(Singleton<FadeMan>.Instance.isFading);
		Assert.DoesNotContain("History (additive)", Engine.LoadedLevels);

		Engine.Step(40);
		Assert.Contains("History (additive)", Engine.LoadedLevels);
		Assert.DoesNotContain("ShopItem (additive)", Engine.LoadedLevels);
		Assert.Null(GameObject.Find("GameMainUIRoot"));
		Assert.NotNull(GameObject.Find("History_UI_Root"));
		Assert.False(Singleton<FadeMan>.Instance.isFading);
		Assert.Equal(10, Singleton<SeenSelectSysN>.Instance.GetNowSeenNum());
		Assert.Empty(Engine.Errors);

		// A screen that never shows its root is overridden; the screen shown before it is dropped.
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
		Engine.Step(40);
		Singleton<SeenSelectSysN>.Instance.ForcingSelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
		Engine.Step(40);
		Assert.NotNull(GameObject.Find("GameMainUIRoot"));
		Assert.Null(GameObject.Find("History_UI_Root"));
	}

	[Fact]
	public void FadeManLoadLevelReloadsAndKeepsOnlyThePersistentObjects()
	{
		BootToMain(name => { if (name == "GameMain") new GameObject("GameMainUIRoot"); });
		// Leftover is created after boot. Its absence after the reload shows that scene objects
		// are cleared while SaveDataN survives.
		new GameObject("Leftover");

		Singleton<FadeMan>.Instance.LoadLevel("GameMain");
		Engine.Step(40);

		Assert.Equal(2, Engine.LoadedLevels.FindAll(l => l == "GameMain").Count);
		Assert.Null(GameObject.Find("Leftover"));
		Assert.NotNull(GameObject.Find("GameMainUIRoot"));
		Assert.NotNull(Singleton<SaveDataN>.Instance);
		Assert.Equal("GameMain", Application.loadedLevelName);

		// A fade over the screen already loaded shows the sprite again, opaque, then fades it out.
		var sprite = GameObject.Find("fadeSprite").GetComponent<UI2DSprite>();
		Assert.False(sprite.enabled);
		Singleton<FadeMan>.Instance.StartFade();
		Engine.Step(1);
		Assert.True(sprite.enabled);
		Assert.True(sprite.color.a > 0.9f);
		Engine.Step(20);
		Assert.False(Singleton<FadeMan>.Instance.isFading);
	}
}
