/*
 * Checks TimeMan timers: reading a finish count consumes it, a saved timer adds up its finishes
 * across a restart, and a once timer is removed when its count is read.
 */
using System;
using UnityEngine;
using Xunit;

public class TimerTest : GameTest
{
	[Fact]
	public void SavedTimerCatchesUpTheDaysTheGameWasClosed()
	{
		BootToMain();
		var timers = Singleton<TimeMan>.Instance;
		timers.CreateTimer(TimeMan.TIMER_KEY.GENERATER, 1f, 1f);
		Engine.Step(20);
		Assert.Equal(0, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.GENERATER));
		// The 1-second interval is not reached after 20 steps but is after 40; the second read
		// returns 0 because the first one consumed the count.
		Engine.Step(20);
		Assert.Equal(1, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.GENERATER));
		Assert.Equal(0, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.GENERATER));

		// Closed for two days and ninety seconds.
		Restart(away: new TimeSpan(2, 0, 1, 30));

		timers = Singleton<TimeMan>.Instance;
		// Two days and 90 seconds at one finish per second is 172890, and the range allows a step
		// or two either side.
		Assert.InRange(timers.GetTimerFinishCount(TimeMan.TIMER_KEY.GENERATER), 2 * 24 * 3600 + 89, 2 * 24 * 3600 + 92);
		// A key that was never created reads -1.
		Assert.Equal(-1, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.ENEMY_TIMER));
		timers.DeleteKey(TimeMan.TIMER_KEY.GENERATER);
		Assert.False(timers.IsKeyActive(TimeMan.TIMER_KEY.GENERATER));
	}

	[Fact]
	public void OnceTimerIsDroppedAfterItsCountIsRead()
	{
		BootToMain();
		var timers = Singleton<TimeMan>.Instance;
		timers.CreateTimerOnce(TimeMan.TIMER_KEY.SEARCH_TIMER, 1f, 1f);
		Engine.Step(20);
		Assert.Equal(0, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.SEARCH_TIMER));
		Assert.True(timers.IsKeyActive(TimeMan.TIMER_KEY.SEARCH_TIMER));
		Engine.Step(20);
		Assert.Equal(1, timers.GetTimerFinishCount(TimeMan.TIMER_KEY.SEARCH_TIMER));
		Assert.False(timers.IsKeyActive(TimeMan.TIMER_KEY.SEARCH_TIMER));
	}
}
