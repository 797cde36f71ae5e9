using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The Multiplayer scene as the host builds it, against the running backend, played with the host's
/// commands. Each test makes its own users: the server is shared.
/// </summary>
[Collection("Backend")]
public class MultiplayerTests
{
    static readonly float[] Gold = { 9.8f, 8.6f, 12.4f, 91f, 22f, 820f };
    static readonly float[] Worse = { 11f, 7f, 15f, 70f, 26f, 600f };

    static string NewName() { return "m" + Path.GetRandomFileName().Replace(".", ""); }

    static bool Shown(string name) { return GameObject.Find(name) != null; }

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
}
