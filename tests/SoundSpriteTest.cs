/*
 * Checks that SoundMan plays keys on its two AudioSources, with one-shots on the first and BGM on
 * the second. Also checks that SpriteMan finds atlas sprites by name and caches them.
 */
using UnityEngine;
using Xunit;

public class SoundSpriteTest : GameTest
{
	[Fact]
	public void SoundKeysReachTheirClipsAndTheSameBgmKeepsPlaying()
	{
		BootToMain();
		var sound = Singleton<SoundMan>.Instance;
		var sources = sound.GetComponents<AudioSource>();

		Assert.True(sound.PlayBGM("BGM_MAIN"));
		var bgm = sources[1];
		Assert.Equal("bgm_main", bgm.clip.name);
		Assert.True(bgm.isPlaying);
		Assert.True(sound.IsPlayingBGMName("BGM_MAIN"));

		Assert.True(sound.PlaySE("OK", 1f));
		Assert.Equal("ok", sources[0].oneShots[0].name);
		// true plays se001 and false plays se002, both after the ok one-shot.
		sound.PlayButtonSE(true);
		sound.PlayButtonSE(false);
		Assert.Equal(new[] { "ok", "se001", "se002" }, sources[0].oneShots.ConvertAll(c => c.name));

		sound.StopBGM();
		Assert.False(bgm.isPlaying);
	}

	[Fact]
	public void SpriteManFindsAtlasSpritesByNameAndCachesThem()
	{
		BootToMain();
		var sprites = Singleton<SpriteMan>.Instance;

		var frame = sprites.GetSprite("UI/UIAtlas", "icon_frame_01", true);
		Assert.Equal("icon_frame_01", frame.name);
		Assert.True(frame.textureRect.width > 0);
		Assert.Same(frame, sprites.GetSprite("UI/UIAtlas", "icon_frame_01", true));
		// A path that names no atlas still yields the sprite by its name, while an unknown name
		// yields null.
		Assert.Equal("icon_frame_02", sprites.GetSprite("Nowhere", "icon_frame_02", true).name);
		Assert.Null(sprites.GetSprite("UI/UIAtlas", "missing", true));
	}
}
