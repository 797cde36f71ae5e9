using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The Multiplayer scene as the host builds it, against the running backend, played with the host's
/// commands. Each test makes its own users: the server is shared.
/// </summary>
[Collection("Backend")]
public class MultiplayerTests
{
    static readonly float[] Gold = { 9.8f, 8.6f, 12.4f, 91f, 22f, 820f };
    static readonly float[] Worse = { 11f, 7f, 15f, 70f, 26f, 600f };

    /// <summary>
    /// Starts the game online and enters the scene, which logs the local user in (signing it up the
    /// first time) and lists its challenges: on a new profile of this name, or on the saves in data.
    /// </summary>
    static RetroOlimpicUser Enter(string name, string data = null)
    {
        GameHost.Start(GameHost.Online, data);
        if (data == null)
        {
            Assert.NotNull(Blackboard.Instance);
            GameHost.Run(App.Instance.StartAsyncInitializations(name, "caca"));
        }
        Commands.Run("load Multiplayer");
        Assert.True(Engine.RunUntil(() => App.Instance.GetUser() != null && App.Instance.GetUser().IsUserLogged(), 3000), "no login");
        Engine.RunSeconds(1f);
        return App.Instance.GetUser();
    }

    /// <summary>The user as a challenge holds its opponent.</summary>
    static RetroOlimpicUser Opponent(RetroOlimpicUser user, string name = null)
    {
        return new RetroOlimpicUser { objectId = user.objectId, username = user.username, name = name };
    }

    /// <summary>
    /// Stores a challenge whose owner has played its first ownerPlayed events (gold marks) and the
    /// opponent (none: an open challenge) its first opponentPlayed (worse ones).
    /// </summary>
    static ChallengeData Save(RetroOlimpicUser owner, RetroOlimpicUser opponent, int ownerPlayed, int opponentPlayed, Game.ChallengeState state)
    {
        ChallengeData challenge = new ChallengeData { ownerId = owner.objectId, challengedPlayer = opponent, challengeState = state };
        challenge.opponentId = opponent == null ? null : opponent.objectId;
        challenge.currentSport = (Game.SportType)(Math.Max(ownerPlayed, opponentPlayed) - 1);
        for (int i = 0; i < ownerPlayed; i++) challenge.AddSportResults(owner.objectId, (Game.SportType)i, Gold[i]);
        for (int i = 0; i < opponentPlayed; i++) challenge.AddSportResults(opponent.objectId, (Game.SportType)i, Worse[i]);
        GameHost.Run(new ParseObject<ChallengeData>().Create(challenge));
        return challenge;
    }

    static ChallengeData Online(string objectId)
    {
        ParseObject<ChallengeData> online = new ParseObject<ChallengeData>();
        GameHost.Run(online.Get(objectId));
        return online.ParseObjectContainer;
    }

    /// <summary>
    /// Reserves every open challenge on the server under this mark (each alone, so no one's other
    /// changes are overwritten), so that a quick match finds only the ones made after; reserving them
    /// under an empty mark frees them again.
    /// </summary>
    static List<ChallengeData> Hold(string mark)
    {
        QueryConstraints open = new QueryConstraints();
        open.AddEqualConstraint("challengedPlayer", null);
        open.AddEqualConstraint("reservedUserId", String.Empty);
        QueryProperties all = new QueryProperties();
        all.SetLimit(1000);
        ParseQuery<ChallengeData> query = new ParseQuery<ChallengeData>();
        GameHost.Run(query.GetAll(all, open));
        Reserve(query.ParseObjectsContainer, mark);
        return query.ParseObjectsContainer;
    }

    static void Reserve(List<ChallengeData> challenges, string mark)
    {
        using (HttpClient client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("X-Parse-Application-Id", Host.ParseAppId);
            client.DefaultRequestHeaders.Add("X-Parse-REST-API-Key", Host.ParseRestKey);
            foreach (ChallengeData challenge in challenges)
            {
                StringContent field = new StringContent("{\"reservedUserId\":\"" + mark + "\"}", Encoding.UTF8, "application/json");
                client.PutAsync(GameHost.Online + "classes/ChallengeData/" + challenge.objectId, field).Result.Dispose();
            }
        }
    }

    /// <summary>
    /// From the challenge list, a quick match (the popup it shows first) into the first event.
    /// </summary>
    static void QuickMatch(string popUp)
    {
        Commands.Run("touch PlayNewEventButton");
        Commands.Run("touch ButtonQuickMatch");
        Assert.True(Engine.RunUntil(() => Shown(popUp), 300), popUp);
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "event100meterRace", 600));
    }

    /// <summary>The race, tapped from its start board to its end screen.</summary>
    static readonly string[] RaceToItsEndScreen = { "wait 1", "touch Tutorial", "wait 0.5", "touch StartEventMulti/StartButton", "wait 5.1", "tap ButtonA,ButtonB 120 0.125", "wait 5" };

    /// <summary>
    /// The race, tapped from its start board to its end screen, and back to the challenge list.
    /// </summary>
    static float PlayRace()
    {
        foreach (string line in RaceToItsEndScreen)
        {
            Commands.Run(line);
        }
        float mark = float.Parse(GameHost.Text("EndEventMulti/CurrentEventRunYouScore"), System.Globalization.CultureInfo.InvariantCulture);
        Commands.Run("touch EndEventMulti/ExitButton");
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Multiplayer", 600));
        Engine.RunSeconds(1f);
        return mark;
    }

    static void AssertSlate(string slate, string state, string nextEvent, string button)
    {
        Assert.Equal(state, GameHost.Text(slate + "/State"));
        Assert.Equal(nextEvent, nextEvent == null ? null : GameHost.Text(slate + "/NextTrial"));
        Assert.Equal(button, GameObject.Find(slate + "/StateButton").GetComponent<ToggleSpriteButton>().getCurrentState());
    }

    [Fact]
    public void EnteringSignsANewUserUpAndALaterStartLogsItIn()
    {
        string name = NewName();
        RetroOlimpicUser user = Enter(name);
        string data = Application.persistentDataPath;
        Assert.Equal(name, user.username);
        Assert.Equal(10, user.objectId.Length);
        Assert.True(Shown("PlayNewEventButton") && Shown("ButtonRefresh") && Shown("ButtonFacebookLogin"));
        Assert.False(Shown("Challenge1") || Shown("PlayNewEventPopUp"));

        // A second sign-up of the same name would fail and leave no objectId.
        RetroOlimpicUser again = Enter(null, data);
        Assert.Equal(name, again.username);
        Assert.Equal(user.objectId, again.objectId);
        Commands.Run("touch Buttonback");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void TheListShowsWhoseTurnItIsAndATouchPlaysTheUsersTurn()
    {
        RetroOlimpicUser other = Opponent(Enter(NewName()), "Olga");
        RetroOlimpicUser me = Enter(NewName());
        ChallengeData open = Save(me, null, 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        ChallengeData mine = Save(me, other, 1, 1, Game.ChallengeState.OWNER_PLAYS);
        ChallengeData theirs = Save(me, other, 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        Save(other, Opponent(me), 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        me.AddChallenge(open);
        me.AddChallenge(mine);
        me.AddChallenge(theirs);
        Commands.Run("load Multiplayer");
        Engine.RunSeconds(1f);

        AssertSlate("Challenge1", "Looking for a player...", "100 m Race", "ButtonWaiting");
        Assert.Equal("Looking for a player...", GameHost.Text("Challenge1/PlayerName"));
        AssertSlate("Challenge2", "Your turn", "Long Jump", "ButtonReady");
        Assert.Equal("Olga", GameHost.Text("Challenge2/PlayerName"));
        AssertSlate("Challenge3", "Opponent's turn", "100 m Race", "ButtonWaiting");
        // The challenge another player sent: new to this user.
        AssertSlate("Challenge4", "Your turn", "100 m Race", "ButtonReady");
        Assert.True(Shown("Challenge4/IsNew"));
        Assert.False(Shown("Challenge2/IsNew") || Shown("Challenge5"));
        Assert.Equal(4, me.availibleChallenges.Count);

        // Refresh lists the user's challenges again: the received one is no longer new.
        Commands.Run("touch ButtonRefresh");
        Engine.RunSeconds(1f);
        AssertSlate("Challenge4", "Your turn", "100 m Race", "ButtonReady");
        Assert.False(Shown("Challenge4/IsNew") || Shown("Challenge5"));

        Commands.Run("touch Challenge3/StateButton");
        Assert.Equal("Multiplayer", Application.loadedLevelName);
        Engine.RegisterScene("eventLongJump", () => { });
        Commands.Run("touch Challenge2/StateButton");
        Assert.Equal("eventLongJump", Application.loadedLevelName);
        Assert.Equal(mine.objectId, App.Instance.game.GetCurrentChallenge().objectId);
        Assert.Equal(Game.SportType.eventLongJump, App.Instance.game.GetCurrentChallenge().currentSport);
        // No one else's quick match is to take it.
        GameHost.Run(new ParseObject<ChallengeData>().Delete(open.objectId));
    }

    [Fact]
    public void AnOnlineEventsEndScreenShowsTheWorldRecordTheBackendHolds()
    {
        RetroOlimpicUser other = Opponent(Enter(NewName()));
        RetroOlimpicUser me = Enter(NewName());
        Game game = App.Instance.game;
        Game.SportType race = Game.SportType.event100meterRace;
        // A record that the race's taps do not beat, kept unless the backend holds a better one.
        GameHost.Run(game.InitializeWorldRecords());
        game.AddIfBestRecord(9f, race);
        Assert.True(Engine.RunUntil(() => game.worldRecords.ContainsKey(race) && game.worldRecords[race].record <= 9f, 600));
        Save(other, Opponent(me), 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        Commands.Run("load Multiplayer");
        Engine.RunSeconds(1f);
        Commands.Run("touch Challenge1/StateButton");
        foreach (string line in RaceToItsEndScreen)
        {
            Commands.Run(line);
        }
        Assert.Equal(Game.FormatMark(game.worldRecords[race].record, race), GameHost.Text("EndEventMulti/WorldRecordScore"));
    }

    [Fact]
    public void AFinishedChallengeShowsItsResultsOnChampionshipFinish()
    {
        RetroOlimpicUser other = Opponent(Enter(NewName()), "Olga");
        RetroOlimpicUser me = Enter(NewName());
        ChallengeData finished = Save(me, other, 6, 6, Game.ChallengeState.OWNER_PLAYS);
        me.AddChallenge(finished);
        Commands.Run("load Multiplayer");
        Engine.RunSeconds(1f);
        Assert.Equal("Finished", GameHost.Text("Challenge1/State"));
        Assert.Equal("Clear", GameHost.Text("Challenge1/CancelChallenge/CancelText"));

        Commands.Run("touch Challenge1/StateButton");
        Assert.Equal("ChampionshipFinish", Application.loadedLevelName);
        Engine.RunSeconds(4f);
        Assert.True(Shown("WinnerTitle") && Shown("WinnerRow(Clone)") && Shown("LooserRow(Clone)"));
        Assert.Equal("You", GameHost.Text("WinnerName"));
        Assert.Equal("Olga", GameHost.Text("LooserName"));
        Assert.Equal(finished.GetAccumulatedScore(me).ToString(), GameHost.Text("WinnerScore"));
        Assert.Equal(finished.GetAccumulatedScore(other).ToString(), GameHost.Text("LooserScore"));
        // The final medal is the user's six golds' alone, not also the opponent's.
        Assert.NotNull(GameObject.Find("GoldMedal").GetComponent<exSpriteAnimation>().GetCurrentAnimation());
        Assert.Null(GameObject.Find("BronzeMedal").GetComponent<exSpriteAnimation>().GetCurrentAnimation());
        // Reviewing old results earns no coins.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        Commands.Run("touch ButtonExit");
        Assert.Equal("Multiplayer", Application.loadedLevelName);
    }

    [Fact]
    public void CancellingDeletesAnOpenChallengeAndMarksOneWithAnOpponentWhoThenDeletesIt()
    {
        RetroOlimpicUser other = Enter(NewName());
        string otherData = Application.persistentDataPath;
        RetroOlimpicUser me = Enter(NewName());
        ChallengeData open = Save(me, null, 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        ChallengeData played = Save(me, Opponent(other), 1, 0, Game.ChallengeState.CHALLENGED_PLAYER_PLAYS);
        me.AddChallenge(open);
        me.AddChallenge(played);
        Commands.Run("load Multiplayer");
        Engine.RunSeconds(1f);

        Commands.Run("touch Challenge1/CancelChallenge");
        Assert.True(Shown("DeleteQuestion"));
        Commands.Run("touch ButtonDeleteNo");
        Assert.False(Shown("DeleteQuestion"));
        Assert.True(Shown("Challenge1"));
        Commands.Run("touch Challenge1/CancelChallenge");
        Commands.Run("touch ButtonDeleteYes");
        Commands.Run("touch Challenge2/CancelChallenge");
        Commands.Run("touch ButtonDeleteYes");
        Engine.RunSeconds(1f);
        Assert.False(Shown("Challenge1") || Shown("Challenge2") || Shown("DeleteQuestion"));
        Assert.Empty(me.availibleChallenges);
        Assert.Null(Online(open.objectId).ownerId);
        Assert.Equal(me.objectId, Online(played.objectId).userCancelled);

        // The opponent still sees it, cancelled, and deleting it there removes it from the server.
        Enter(null, otherData);
        AssertSlate("Challenge1", "Cancelled", null, "ButtonCancelled");
        Assert.False(Shown("Challenge1/NextTrial"));
        Commands.Run("touch Challenge1/StateButton");
        Commands.Run("touch ButtonDeleteYes");
        Engine.RunSeconds(1f);
        Assert.Null(Online(played.objectId).ownerId);
        Assert.Empty(App.Instance.GetUser().availibleChallenges);
    }

    [Fact]
    public void AQuickMatchWithNoOpenChallengePlaysANewOneThatAnotherPlayersQuickMatchTakes()
    {
        RetroOlimpicUser owner = Enter(NewName());
        string ownerData = Application.persistentDataPath;
        List<ChallengeData> held = Hold("held by " + owner.username);
        try
        {
            QuickMatch("NoRandomMatchFoundPopUp");
            Assert.Null(App.Instance.game.GetCurrentChallenge());
            float mark = PlayRace();
            AssertSlate("Challenge1", "Looking for a player...", "100 m Race", "ButtonWaiting");
            string id = Assert.Single(owner.availibleChallenges).Key;
            ChallengeData open = Online(id);
            Assert.Equal(owner.objectId, open.ownerId);
            Assert.Null(open.challengedPlayer);
            Assert.Equal(mark, open.ownerSports["event100meterRace"].record, 2f);

            RetroOlimpicUser taker = Enter(NewName());
            QuickMatch("LookingAGamePopUp");
            Assert.Equal(id, App.Instance.game.GetCurrentChallenge().objectId);
            Assert.Equal(id, Blackboard.Instance.gameState.reservedChallengeId);
            Assert.Equal(taker.username, Online(id).reservedUserId);
            mark = PlayRace();
            AssertSlate("Challenge1", "Opponent's turn", "Long Jump", "ButtonWaiting");
            ChallengeData taken = Online(id);
            Assert.Equal(taker.objectId, taken.challengedPlayer.objectId);
            Assert.Equal(mark, taken.challengedPlayerSports["event100meterRace"].record, 2f);
            Assert.Equal(Game.ChallengeState.OWNER_PLAYS, taken.challengeState);
            Assert.False(taken.IsReserved());
        }
        finally
        {
            Reserve(held, String.Empty);
        }
        Enter(null, ownerData);
        AssertSlate("Challenge1", "Your turn", "Long Jump", "ButtonReady");
    }

    [Fact]
    public void AChallengeToAFriendIsPlayedAndReachesTheFriend()
    {
        RetroOlimpicUser friend = Enter(NewName());
        string friendData = Application.persistentDataPath;
        RetroOlimpicUser me = Enter(NewName());
        string myName = me.username;
        Commands.Run("touch PlayNewEventButton");
        // The editor's friends list holds test slates bearing the local user's name: it is the
        // friend's while the list is made.
        me.username = friend.username;
        Commands.Run("touch ButtonPlayWithFriends");
        me.username = myName;
        Assert.False(Shown("ButtonQuickMatch"));
        // Pulled down past its top, pushed back up a little while still past it, and let go, the
        // list springs back.
        Vector2 finger = Commands.ScreenPoint("FriendsList").Value;
        float[] down = { 0f, -20f, -40f, -60f, -80f, -75f, -70f };
        for (int i = 0; i <= down.Length; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i < down.Length ? TouchPhase.Moved : TouchPhase.Ended;
            Engine.SetTouches(new Touch(0, new Vector2(finger.x, finger.y + down[Math.Min(i, down.Length - 1)]), phase));
            Engine.Frame();
        }
        Engine.SetTouches();
        Engine.RunSeconds(2f);
        Assert.InRange(GameObject.Find("FriendsListRoot").transform.localPosition.y, -1f, 1f);
        Commands.Run("touch FriendSlate(Clone)/ButtonPlayWithFriend");
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "event100meterRace", 600));
        Assert.Equal(friend.objectId, App.Instance.game.GetChallengedFriend().objectId);
        float mark = PlayRace();
        AssertSlate("Challenge1", "Opponent's turn", "100 m Race", "ButtonWaiting");
        ChallengeData sent = Online(Assert.Single(me.availibleChallenges).Key);
        Assert.Equal(friend.objectId, sent.opponentId);
        Assert.Equal(mark, sent.ownerSports["event100meterRace"].record, 2f);

        Enter(null, friendData);
        AssertSlate("Challenge1", "Your turn", "100 m Race", "ButtonReady");
        Assert.True(Shown("Challenge1/IsNew"));
    }
}
