/*
 * Checks the Game rules through App.Instance.game after an offline GameHost.Start, with Sport
 * naming Game.SportType. It covers medals in each event's direction, records, coins per game mode,
 * points and the championship order.
 */
using UnityEngine;
using Xunit;
using Sport = Game.SportType;

/// <summary>Game's balance rules as the events and result screens read them through App.Instance.game.</summary>
public class GameRulesTests
{
    readonly Game game;

    public GameRulesTests()
    {
        GameHost.Start();
        game = App.Instance.game;
    }

    [Fact]
    public void MarksAreJudgedInEachSportsDirectionTiesOnlyForMedals()
    {
        // Timed: lower is better; a mark equal to a threshold meets it.
        Assert.Equal(Game.Medals.GOLD, game.GetSportMedal(9.85f, Sport.event100meterRace));
        // 9.85 is exactly the gold mark, so 9.86 already drops to silver.
        Assert.Equal(Game.Medals.SILVER, game.GetSportMedal(9.86f, Sport.event100meterRace));
        Assert.Equal(Game.Medals.SILVER, game.GetSportMedal(10.5f, Sport.event100meterRace));
        Assert.Equal(Game.Medals.BRONZE, game.GetSportMedal(17.5f, Sport.event110meterHurdles));
        Assert.Equal(Game.Medals.NONE, game.GetSportMedal(14.51f, Sport.event100meterRace));
        // A zero time wins nothing, although lower times are otherwise better.
        Assert.Equal(Game.Medals.NONE, game.GetSportMedal(0f, Sport.event100meterSwim));
        // Distance and weight: higher is better.
        Assert.Equal(Game.Medals.GOLD, game.GetSportMedal(8.6f, Sport.eventLongJump));
        Assert.Equal(Game.Medals.SILVER, game.GetSportMedal(80f, Sport.eventJavelinThrow));
        Assert.Equal(Game.Medals.BRONZE, game.GetSportMedal(480f, Sport.eventWeightLifting));
        Assert.Equal(Game.Medals.NONE, game.GetSportMedal(5.99f, Sport.eventLongJump));

        // A record needs a strict win unless ties are asked for.
        Assert.True(game.IsBestRecord(Sport.event100meterSwim, 25f, 24.9f));
        // The first value is the standing record and the second the new mark: 24.9 s beats 25 s in
        // a timed event, and an equal 25 s counts only when ties are allowed.
        Assert.False(game.IsBestRecord(Sport.event100meterSwim, 25f, 25f));
        Assert.True(game.IsBestRecord(Sport.event100meterSwim, 25f, 25f, true));
        // For a throw, 69 m does not beat 70 m.
        Assert.False(game.IsBestRecord(Sport.eventJavelinThrow, 70f, 69f));
        Assert.False(game.IsBestRecord(Sport.eventJavelinThrow, 70f, 70f));
        Assert.True(game.IsBestRecord(Sport.eventJavelinThrow, 70f, 70f, true));
        // The initial values are such that a 1 m throw and a 30 s hurdles run both count as
        // records.
        Assert.True(game.IsBestRecord(Sport.eventJavelinThrow, game.InitialSportValue(Sport.eventJavelinThrow), 1f));
        Assert.True(game.IsBestRecord(Sport.event110meterHurdles, game.InitialSportValue(Sport.event110meterHurdles), 30f));
    }

    [Fact]
    public void CoinsAndPointsFollowTheGameModeAndTheGoldMark()
    {
        game.gameMode = Game.GameType.SINGLE_SPORT;
        // In SINGLE_SPORT a gold finish pays 3 coins, and a result without a medal pays nothing.
        Assert.Equal(3, game.GetSportCoins(Sport.ChampionshipFinish, Game.Medals.GOLD));
        Assert.Equal(0, game.GetSportCoins(Sport.eventLongJump, Game.Medals.NONE));
        game.gameMode = Game.GameType.CHAMPIONSHIP;
        // Championship finishes pay 20 for gold and 10 for bronze; a single event's silver pays 2.
        Assert.Equal(20, game.GetSportCoins(Sport.ChampionshipFinish, Game.Medals.GOLD));
        Assert.Equal(10, game.GetSportCoins(Sport.ChampionshipFinish, Game.Medals.BRONZE));
        Assert.Equal(2, game.GetSportCoins(Sport.eventJavelinThrow, Game.Medals.SILVER));
        game.gameMode = Game.GameType.ONLINE_CHAMPIONSHIP;
        // Online championships pay 15 for a silver finish.
        Assert.Equal(15, game.GetSportCoins(Sport.ChampionshipFinish, Game.Medals.SILVER));

        // Timed events score gold / mark, the others mark / gold; gold is worth 1000.
        Assert.Equal(820, game.GetSportPoints(Sport.event100meterRace, 12f));
        // The 820 above, traced: gold for the 100 m race is 9.85, so 1000 × 9.85 / 12 = 820.8,
        // kept as 820 with the fraction dropped.
        Assert.Equal(823, game.GetSportPoints(Sport.eventLongJump, 7f));
        Assert.Equal(1000, game.GetSportPoints(Sport.eventWeightLifting, 810f));
        // A zero mark in a timed event scores 0.
        Assert.Equal(0, game.GetSportPoints(Sport.event100meterSwim, 0f));
    }

    [Fact]
    public void ChampionshipRunsTheSixEventsInOrderThenFinishes()
    {
        Sport[] order = { Sport.event100meterRace, Sport.eventLongJump, Sport.event110meterHurdles,
            Sport.eventJavelinThrow, Sport.event100meterSwim, Sport.eventWeightLifting };
        // The walk checks that GetFirstSport, GetNextSport and GetSportAt agree at each step.
        Sport sport = game.GetFirstSport();
        for (int i = 0; i < order.Length; i++)
        {
            Assert.Equal(order[i], sport);
            Assert.Equal(order[i], game.GetSportAt(i));
            sport = game.GetNextSport(sport);
        }
        // After the sixth event, both the next sport and index 6 give ChampionshipFinish.
        Assert.Equal(Sport.ChampionshipFinish, sport);
        Assert.Equal(Sport.ChampionshipFinish, game.GetSportAt(6));
        Assert.Equal(Sport.event100meterSwim, game.GetPreviousSport(Sport.eventWeightLifting));
        // The first event is its own previous sport.
        Assert.Equal(Sport.event100meterRace, game.GetPreviousSport(Sport.event100meterRace));
    }
}
