/*
 * Checks small display helpers against hand-built objects: a digit counter that maps a number onto
 * sprite slots, particle and rotate animations that return their objects to where they started, a
 * row of icons switched in the order of their names, and the map controller that picks a map from
 * the player's level. Each test builds only the GameObjects and fields the helper reads, writes
 * private fields by name through Set, then advances the engine and asserts on what the helper
 * changed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTest : GameTest
{
	/// <summary>
	/// Sprites are told apart by name alone, so each test reads sprite2D.name back to see which art
	/// a slot shows.
	/// </summary>
	static Sprite Named(string name) { return new Sprite { name = name }; }

	[Fact]
	public void DigitsShowEachPlaceAndHideLeadingZerosUnlessAsked()
	{
		var digitSprites = Enumerable.Range(0, 10).Select(i => Named("n" + i)).ToArray();
		var digits = new GameObject("Coin").AddComponent<DigitsAction>();
		// Three slots, so the counter shows at most three places; slot 0 is the ones place, slot 1
		// the tens, slot 2 the hundreds.
		var slots = Enumerable.Range(0, 3).Select(i => Child(digits.gameObject, "d" + i).AddComponent<UI2DSprite>()).ToArray();
		// Both arrays are fields the component reads when it draws, so Set writes them by field
		// name before the first ChangeDigits.
		Set(digits, "ui2dSprites", slots);
		Set(digits, "digitSprites", digitSprites);

		// 45 gives n5 in the ones slot and n4 in the tens; by default the hundreds slot is a
		// leading zero, so it keeps n0 but is switched off.
		digits.ChangeDigits(45);
		Assert.Equal(new[] { "n5", "n4", "n0" }, slots.Select(s => s.sprite2D.name));
		Assert.Equal(new[] { true, true, false }, slots.Select(s => s.enabled));

		// With TYPE_ZERO no slot is hidden, so 7 shows as n7, n0, n0 with all three enabled.
		Set(digits, "zeroType", DigitsAction.ZERO_TYPE.TYPE_ZERO);
		digits.ChangeDigits(7);
		Assert.Equal(new[] { "n7", "n0", "n0" }, slots.Select(s => s.sprite2D.name));
		Assert.All(slots, s => Assert.True(s.enabled));
	}

	[Fact]
	public void ParticleAnimationsMoveTheirObjectsAndEndWhereTheyStarted()
	{
		var burst = new GameObject("Burst");
		var starts = new[] { Vector3.zero, new Vector3(100, 0, 0) };
		var kids = starts.Select((p, i) => { var c = Child(burst, "P" + i); c.AddComponent<SpriteRenderer>(); c.transform.localPosition = p; return c.transform; }).ToArray();
		var anim = burst.AddComponent<AnimationsComponent>();
		// Both curves are constant, so the offset after two steps does not depend on where the
		// animation is on a curve.
		anim.animationCurve = AnimationCurve.Linear(0, 1, 1, 1);
		anim.moveCurve = new[] { AnimationCurve.Linear(0, 0, 1, 0) };
		Engine.Step(2);
		// Each child flies 50 from its own start along its own angle, in degrees.
		for (int i = 0; i < kids.Length; i++)
		{
			// The angle is negated before conversion, so a positive moveAngle moves downward:
			// moveAngle 90 gives a = -π/2 and an expected offset of (0, -50).
			float a = -anim.particleDatas[i].moveAngle * Mathf.Deg2Rad;
			Assert.Equal(starts[i].x + 50 * Mathf.Cos(a), kids[i].localPosition.x, 3);
			Assert.Equal(starts[i].y + 50 * Mathf.Sin(a), kids[i].localPosition.y, 3);
		}
		// After 1.7 more seconds the burst has ended and each child is back at its own start, not
		// at the parent's origin.
		Seconds(1.7f);
		Assert.False(anim.isPlaying);
		Assert.Equal(starts, kids.Select(k => k.localPosition));

		var spin = new GameObject("Spin");
		spin.AddComponent<SpriteRenderer>();
		spin.transform.localPosition = new Vector3(10, 20, 0);
		var rotate = spin.AddComponent<AnimationComponent>();
		rotate.particleType = AnimationComponent.PARTICLE_TYPE.ROTATE;
		Seconds(1);
		// The rotate type needs no curves; after one second the z angle is near a half turn, and
		// by 2.2 seconds it has stopped with the position untouched.
		Assert.InRange(spin.transform.localEulerAngles.z, 170, 200);
		Seconds(1.2f);
		Assert.False(rotate.isPlaying);
		Assert.Equal(new Vector3(10, 20, 0), spin.transform.localPosition);
	}

	[Fact]
	public void SpritesCountIconsInTheOrderOfTheirNames()
	{
		var root = new GameObject("Stars");
		// Children are added as 3, 1, 2 so the test shows that counting follows the names, not the
		// sibling order.
		foreach (var n in new[] { "Star3", "Star1", "Star2" }) Child(root, n).AddComponent<UI2DSprite>();
		var stars = root.AddComponent<SpritesAction>();
		UI2DSprite Star(int n) { return root.transform.Find("Star" + n).GetComponent<UI2DSprite>(); }

		// The first sprite marks counted icons and the second the rest, so ChangeSprite(2) gives
		// on, on, off for Star1 to Star3.
		stars.SetSprites(new[] { Named("on"), Named("off") });
		stars.ChangeSprite(2);
		Assert.Equal(new[] { "on", "on", "off" }, new[] { 1, 2, 3 }.Select(n => Star(n).sprite2D.name));

		// ChangeSprites counts by enabling instead: with a count of 1 only Star1 stays on.
		stars.SetSprites(new Sprite[1]);
		stars.ChangeSprites(1);
		Assert.Equal(new[] { true, false, false }, new[] { 1, 2, 3 }.Select(n => Star(n).enabled));
	}

	[Fact]
	public void MapFollowsThePlayerLevelAndStopsOnTheLastMap()
	{
		BootToMain();
		// One object per map number, each holding the 01OBJ and 03OBJ children that MapMain turns
		// on by map level.
		var maps = Enumerable.Range(0, MapMain.MapMaxNo).Select(i => new GameObject("Map" + i)).ToArray();
		foreach (var m in maps) { Child(m, "01OBJ"); Child(m, "03OBJ"); }
		var map = new GameObject("MapMain").AddComponent<MapMain>();
		map.I_MapObject = maps;
		Player().lv = 20;
		Engine.Step(1);

		// At player level 20 the controller picks map number 1 at map level 1, activates only that
		// map and leaves 03OBJ off.
		Assert.Equal((1, 1), (Player().MapNo, Player().MapLevel));
		Assert.Equal(new[] { false, true, false, false }, maps.Select(m => m.activeSelf));
		Assert.True(maps[1].transform.Find("01OBJ").gameObject.activeSelf);
		Assert.False(maps[1].transform.Find("03OBJ").gameObject.activeSelf);

		// Two MapUP calls raise the map level from 1 to 3, which turns 03OBJ on.
		map.MapUP();
		map.MapUP();
		Assert.Equal(3, Player().MapLevel);
		Assert.True(maps[1].transform.Find("03OBJ").gameObject.activeSelf);

		// Level 80 lands on the last map, number 3, at map level 16, so the map number stops there
		// instead of running past the array.
		Player().lv = 80;
		map.MapInit();
		Assert.Equal((3, 16), (Player().MapNo, Player().MapLevel));
		Assert.True(maps[3].activeSelf);
	}
}
