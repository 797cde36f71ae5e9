using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The six sport events as the host builds them, played from the menus with the host's commands: A and B
/// tapped in turn every 0.125 s, C touched or held.
/// </summary>
public class SportEventTests
{
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    static float Mark(string name) { return float.Parse(GameHost.Text(name), CultureInfo.InvariantCulture); }

    static Prota Athlete { get { return GameObject.Find("Prota").GetComponent<Prota>(); } }

    /// <summary>
    /// Into the sport from the main menu (the single event menu, or the championship for the race),
    /// past its tutorial, to the touch on its start board.
    /// </summary>
    static RetroOlimpicUser Begin(string sport, bool championship = false)
    {
        RetroOlimpicUser user = GameHost.MainMenu();
        Run("touch ButtonPlaySolo");
        Run(championship ? "touch ButtonPlay-championship" : "touch ButtonPlay-single", "wait 0.5");
        if (!championship)
        {
            Run("touch " + sport);
        }
        Assert.Equal(sport, Application.loadedLevelName);
        Run("wait 1", "touch Tutorial", "wait 0.5", "touch StartButton");
        return user;
    }

    /// <summary>
    /// Each event's play from its start board to its end screen, as a person taps it.
    /// </summary>
    static readonly Dictionary<string, Action> Play = new Dictionary<string, Action>
    {
        // The gun fires 5 s after the start board.
        { "event100meterRace", () => Run("wait 5.1", "tap ButtonA,ButtonB 120 0.125", "wait 5") },
        // Three jumps: the run-up brings the athlete into the take-off zone, C held sets the angle.
        { "eventLongJump", () => Tries("tap ButtonA,ButtonB 44 0.125", "hold ButtonC 0.47", "wait 6") },
        { "event110meterHurdles", () => Hurdles(true) },
        { "eventJavelinThrow", () => Tries("tap ButtonA,ButtonB 44 0.125", "hold ButtonC 0.6", "wait 8") },
        // The dive on the first tap after the gun; C every fifth tap takes the breath when it is due.
        { "event100meterSwim", () => Run("wait 4.1", "tap ButtonA,ButtonB,ButtonA,ButtonB,ButtonC 260 0.125", "wait 3") },
        { "eventWeightLifting", () => Lifts() },
    };

    static void Tries(params string[] oneTry)
    {
        for (int i = 0; i < 3; i++)
        {
            Run("wait 2.2");
            Run(oneTry);
        }
        Run("wait 4");
    }

    /// <summary>
    /// Runs to the finish, touching C (when jumping) as each hurdle comes 20 to 50 units ahead; the
    /// number of stumbles on a hurdle.
    /// </summary>
    static int Hurdles(bool jump)
    {
        Run("wait 5.1");
        List<float> hurdles = new List<float>();
        foreach (GameObject hurdle in GameObject.FindGameObjectsWithTag("Valla"))
        {
            hurdles.Add(hurdle.transform.position.x);
        }
        hurdles.Sort();
        int next = 0, stumbles = 0;
        Prota.State last = Prota.State._0_None;
        for (int i = 0; Shown("ButtonA") && i < 400; i++)
        {
            float x = Athlete.transform.position.x;
            while (next < hurdles.Count && hurdles[next] - x < 20f)
            {
                next++;
            }
            if (jump && next < hurdles.Count && hurdles[next] - x < 50f && !Athlete.IsJumpingWall())
            {
                Run("touch ButtonC");
            }
            else
            {
                Run(i % 2 == 0 ? "tap ButtonA 1 0.125" : "tap ButtonB 1 0.125");
            }
            if (Athlete.state == Prota.State._5_JumpingWallFailed && last != Prota.State._5_JumpingWallFailed)
            {
                stumbles++;
            }
            last = Athlete.state;
        }
        Run("wait 2");
        return stumbles;
    }

    /// <summary>
    /// Three lifts of the offered weight: taps raise the bar, C confirms each time it reaches the next
    /// level mark, and the last phase ends the lift when the bar tops out.
    /// </summary>
    static void Lifts()
    {
        float[] levels = { 0.27f, 0.56f, 0.84f };
        SlideBar bar = GameObject.Find("PowerBar").GetComponent<SlideBar>();
        for (int lift = 1; lift <= 3; lift++)
        {
            Run("wait 0.5", "touch ConfirmWeightButton", "wait 0.5");
            for (int i = 0, phase = 0; GameHost.Text("Try" + lift) == "--" && i < 200; i++)
            {
                Run("tap ButtonA,ButtonB 2 0.125");
                if (phase < levels.Length && bar.GetCurrentPercentage() > levels[phase])
                {
                    Run("touch ButtonC");
                    phase++;
                }
            }
            Run("wait 5");
        }
        Run("wait 3");
    }

    [Theory]
    [InlineData("event100meterRace", 10.5f, 14.5f, 1)]
    [InlineData("eventLongJump", 6f, 7.75f, 1)]
    [InlineData("event110meterHurdles", 14f, 17.5f, 1)]
    [InlineData("eventJavelinThrow", 65f, 80f, 1)]
    [InlineData("event100meterSwim", 24.5f, 27.5f, 1)]
    [InlineData("eventWeightLifting", 700f, 810f, 2)]
    public void EachEventPlayedWithTapsGivesAMarkAMedalItsCoinsAndThePersonalRecord(string sport, float low, float high, int coins)
    {
        RetroOlimpicUser user = Begin(sport);
        Play[sport]();
        string shown = GameHost.Text("EventScore");
        float mark = Mark("EventScore");
        Assert.InRange(mark, low, high);
        Assert.Equal(shown, GameHost.Text("EndEventSingle/PersonalRecordScore"));
        Assert.Equal(coins, GameObject.FindGameObjectsWithTag("Coin").Length);
        Assert.False(Shown("NextButton"));
        Run("touch Coin(Clone)");
        Assert.Equal(1, user.coins);
        Run("touch EndEventSingle/ExitButton", "wait 0.1");
        Assert.Equal("SingleEventMenu", Application.loadedLevelName);
        Assert.Equal(coins, user.coins);
        Assert.Equal(mark, user.GetBestRecord((Game.SportType)Enum.Parse(typeof(Game.SportType), sport)), 2f);
        Assert.Equal(shown, GameHost.Text(sport + "/YourRecord"));
    }

    [Fact]
    public void ThreeFalseStartsGiveNoMarkAndEndTheChampionship()
    {
        RetroOlimpicUser user = Begin("event100meterRace", true);
        for (int start = 1; start <= 3; start++)
        {
            // A tap between "ready" and the gun; after a false start the runners line up again.
            Run(start == 1 ? "wait 4" : "wait 5.9", "touch ButtonA");
            Assert.Equal("Fault", GameHost.Text("Try" + start));
        }
        Run("wait 3");
        Assert.Equal("0.00", GameHost.Text("EventScore"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        Assert.Equal("--", GameHost.Text("EndEventSingle/PersonalRecordScore"));
        Assert.False(Shown("NextButton"));
        Run("touch EndEventSingle/ExitButton", "wait 1");
        Assert.Equal("ChampionshipFinish", Application.loadedLevelName);
        Assert.True(Shown("GameOverTitle"));
        Assert.Equal(0f, user.GetBestRecord(Game.SportType.event100meterRace));
    }

    [Theory]
    // Overstep: the jumper runs on past the board without taking off.
    [InlineData("eventLongJump", "tap ButtonA,ButtonB 60 0.125", "wait 0")]
    // The throw starts so late in the zone that the thrower's run carries past the foul line.
    [InlineData("eventJavelinThrow", "tap ButtonA,ButtonB 47 0.125", "hold ButtonC 0.6")]
    public void PastTheBoardOrTheFoulLineTheTryIsAFault(string sport, string run, string action)
    {
        Begin(sport);
        Run("wait 2.2", run, action, "wait 1");
        Assert.Equal("Fault", GameHost.Text("Try1"));
        Assert.Equal("--", GameHost.Text("Try2"));
        // The next try runs as the first.
        Play[sport]();
        Assert.InRange(Mark("EventScore"), 6f, 80f);
    }

    [Fact]
    public void HurdlesNotJumpedAreKnockedOverAndTheStumblesCostTheMedal()
    {
        Begin("event110meterHurdles");
        Assert.Equal(10, Hurdles(false));
        Assert.InRange(Mark("EventScore"), 17.5f, 30f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
    }

    [Fact]
    public void AMissedBreathSlowsTheSwimmerUntilCTakesIt()
    {
        Begin("event100meterSwim");
        // The breath falls due 3 to 4.5 s after the dive; C is not touched.
        Run("wait 4.1", "tap ButtonA,ButtonB 48 0.125");
        Assert.Equal(Prota.State._1_SwimmingDrown, Athlete.state);
        Assert.True(Shown("Bubble"));
        float x = Athlete.transform.position.x;
        Run("tap ButtonA,ButtonB 8 0.125");
        float drowning = Athlete.transform.position.x - x;
        Run("touch ButtonC", "wait 0.1");
        Assert.Equal(Prota.State._1_Swimming, Athlete.state);
        Assert.False(Shown("Bubble"));
        x = Athlete.transform.position.x;
        Run("tap ButtonA,ButtonB 8 0.125");
        Assert.True(Athlete.transform.position.x - x > 4 * drowning);
    }

    [Fact]
    public void ALiftLetDropIsAFault()
    {
        Begin("eventWeightLifting");
        Run("wait 0.5", "touch ConfirmWeightButton", "wait 0.5", "tap ButtonA,ButtonB 4 0.125", "wait 6");
        Assert.Equal("Fault", GameHost.Text("Try1"));
        Assert.Equal(Prota.State._6_WL_LiftingFault, Athlete.state);
        Run("wait 4");
        Assert.True(Shown("ConfirmWeightButton"));
    }

    [Fact]
    public void TapsOnThePadsLeaveTheHouseBannerBelowThemUntouched()
    {
        Begin("event100meterRace");
        List<string> log = new List<string>();
        Action<string> print = Engine.Log;
        Engine.Log = log.Add;
        try
        {
            Run("wait 5.1", "tap ButtonA,ButtonB,ButtonC 30 0.14", "touch InternalBannerAndroid");
        }
        finally
        {
            Engine.Log = print;
        }
        Assert.Equal(new[] { "OpenURL http://127.0.0.1/" }, log.FindAll(line => line.StartsWith("OpenURL")));
    }

    [Fact]
    public void DraggingTheWeightBarsAnchorRightPicksAHeavierWeightKeptAsTheLastUsed()
    {
        RetroOlimpicUser user = Begin("eventWeightLifting");
        Run("wait 0.5", "drag WeightSelector/WeightBar/Anchor 120 0 0.5", "touch ConfirmWeightButton", "wait 0.5");
        float weight = Mark("WeightIndicator/Text");
        Assert.True(weight > Pesas.MIN_WEIGHT, "weight " + weight);
        Assert.Equal(weight, user.lastUsedWeight);
    }

    [Fact]
    public void PauseMenuStopsTheEventThenContinuesRetriesAndExits()
    {
        Begin("event100meterRace");
        Run("wait 5.1", "tap ButtonA,ButtonB 8 0.125", "touch PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("PauseMenu/RetryButton"));
        float x = Athlete.transform.position.x;
        string clock = GameHost.Text("Clock/Text");
        Run("tap ButtonA,ButtonB 8 0.125", "wait 1");
        Assert.Equal(x, Athlete.transform.position.x);
        Assert.Equal(clock, GameHost.Text("Clock/Text"));
        Run("touch ContinueButton", "tap ButtonA,ButtonB 8 0.125");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseMenu"));
        Assert.True(Athlete.transform.position.x > x);

        Run("touch PauseButton", "touch RetryButton", "wait 0.5");
        Assert.Equal("event100meterRace", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("Tutorial"));
        Run("touch Tutorial", "wait 0.5", "touch StartButton", "touch PauseButton", "touch PauseMenu/ExitButton", "wait 0.1");
        Assert.Equal("SingleEventMenu", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ChampionshipRunsFromTheMainMenuThroughTheSixEventsToItsResults()
    {
        Begin("event100meterRace", true);
        string[] order = { "event100meterRace", "eventLongJump", "event110meterHurdles", "eventJavelinThrow", "event100meterSwim", "eventWeightLifting" };
        foreach (string sport in order)
        {
            if (sport != order[0])
            {
                Assert.Equal(sport, Application.loadedLevelName);
                Run("wait 1", "touch Tutorial", "wait 0.5", "touch StartButton");
            }
            Play[sport]();
            Assert.True(Shown("NextButton"));
            Run("touch NextButton", "wait 0.1");
        }
        Assert.Equal("ChampionshipFinish", Application.loadedLevelName);
        Run("wait 4");
        Assert.True(Shown("WinnerTitle"));
        // Five bronzes and a silver: the bronze medal of the championship and its 10 coins.
        Assert.NotNull(GameObject.Find("BronzeMedal").GetComponent<exSpriteAnimation>().GetCurrentAnimation());
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Coin").Length);
    }

    [Fact]
    public void AMarkUnderTheQualifyingMarkEndsTheChampionship()
    {
        Begin("event100meterRace", true);
        Run("wait 5.1", "tap ButtonA,ButtonB 100 0.25", "wait 8");
        Assert.InRange(Mark("EventScore"), 14.51f, 30f);
        Assert.False(Shown("NextButton"));
        Run("touch EndEventSingle/ExitButton", "wait 1");
        Assert.Equal("ChampionshipFinish", Application.loadedLevelName);
        Assert.True(Shown("GameOverTitle"));
    }
}
