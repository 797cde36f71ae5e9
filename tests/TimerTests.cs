/*
 * Checks EventTimer against game time and EventRealTimer against real time on the engine's
 * simulated clock, which the constructor resets before each test. The assembly attribute runs
 * tests one at a time because they share that clock and Time.timeScale.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TimerTests
{
    public TimerTests() { Engine.Reset(); }

    [Fact]
    public void EventTimerEndsOnceOnGameTime()
    {
        EventTimer timer = new EventTimer();
        timer.Set(0.5f);
        timer.Set(4, 0.2f);
        Engine.RunSeconds(0.25f);
        Assert.False(timer.End());
        // EndSet is true once slot 4's 0.2 s has passed and sets it again, so End(4) stays false
        // until another 0.2 s.
        Assert.True(timer.EndSet(4, 0.2f));
        Assert.False(timer.End(4));
        Engine.RunSeconds(0.3f);
        Assert.True(timer.End());
        Assert.False(timer.End());
        Assert.True(timer.IsEnd());
        Assert.True(timer.End(4));
        Assert.True(timer.Lambda() > 1f);
    }

    [Fact]
    public void EventRealTimerRunsWhileTheGameIsPaused()
    {
        EventTimer gameTimer = new EventTimer();
        EventRealTimer realTimer = new EventRealTimer();
        gameTimer.Set(0.5f);
        realTimer.Set(0.5f);
        Time.timeScale = 0f;
        Engine.RunSeconds(0.6f);
        Assert.False(gameTimer.End());
        Assert.True(realTimer.End());
        Assert.False(realTimer.End());
    }
}
