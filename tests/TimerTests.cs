using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TimerTests
{
    public TimerTests() { Engine.Reset(); }

    [Fact]
    public void EventTimerEndsOnceOnScaledTime()
    {
        EventTimer timer = new EventTimer();
        timer.Set(0.5f);
        Engine.RunSeconds(0.25f);
        Assert.False(timer.End());
        Engine.RunSeconds(0.3f);
        Assert.True(timer.End());
        Assert.False(timer.End());
        Assert.True(timer.IsEnd());
    }
}
