/*
 * Exercises the game's server-facing code against the running backend: sign-up and saved logins,
 * user updates, world records, the challenge lifecycle between two users, and the DataStore. Login
 * repeats the host's online boot for one user and may point it at an earlier save folder, so a
 * test can play several users in turn. Each Login call replaces the App's current user. Get<T>
 * reads a fresh server copy of an object, so the assertions check what was stored rather than the
 * local instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The game's online parts against the running backend. Each test makes its own users and data:
/// the server is shared.
/// </summary>
[Collection("Backend")]
public class OnlineTests
{
    /// <summary>Boots the game online as the host does, loads the profile and logs it in.</summary>
    static RetroOlimpicUser Login(string name, string saveFolder = null)
    {
        GameHost.Start(GameHost.Online);
        // Pointing the data path at an earlier folder before initialization makes the saved
        // profile load. The name argument then goes unused, as the second login in the first test
        // shows.
        if (saveFolder != null) Application.persistentDataPath = saveFolder;
        Assert.NotNull(Blackboard.Instance);
        // Login needs a connection, so the test stops here with a named reason rather than failing
        // later.
        Assert.True(Engine.RunUntil(() => NetworkStatus.Instance.HasConnection, 600), "the network probe failed");
        GameHost.Run(App.Instance.StartAsyncInitializations(name, "pw"));
        RetroOlimpicUser loggedIn = null;
        // The handler is subscribed before UserLogin so that the event raised during login is
        // caught. Assert.Same then checks that the event passed the App's own user instance.
        App.Instance.OnPlayerLogin += user => loggedIn = user;
        GameHost.Run(App.Instance.UserLogin(App.Instance.GetUser()));
        Assert.Same(App.Instance.GetUser(), loggedIn);
        Assert.True(loggedIn.IsUserLogged());
        Engine.Frames(10);
        return loggedIn;
    }

    static T Get<T>(string objectId) where T : ParseBaseModel
    {
        ParseObject<T> online = new ParseObject<T>();
        // The user class is fetched with GetUser and every other model with Get.
        GameHost.Run(typeof(T) == typeof(RetroOlimpicUser) ? online.GetUser(objectId) : online.Get(objectId));
        return online.ParseObjectContainer;
    }

    [Fact]
    public void UserLoginSignsUpThenLogsTheSavedUserIn()
    {
        string name = NewName();
        RetroOlimpicUser first = Login(name);
        // A ten-character objectId shows that the server took the sign-up.
        Assert.Equal(10, first.objectId.Length);
        // This login passes a different name with the first save folder and still gets the first
        // user's name and id.
        RetroOlimpicUser again = Login("other", Application.persistentDataPath);
        Assert.Equal(name, again.username);
        Assert.Equal(first.objectId, again.objectId);
    }

    [Fact]
    public void UpdateSendsCoinsAndRecords()
    {
        RetroOlimpicUser user = Login(NewName());
        user.AddCoins(37);
        user.userSports["eventLongJump"] = new GenericSportData { sportType = Game.SportType.eventLongJump, record = 7.5f };
        // Update sends the 37 coins and the long jump record, and ten frames pass before the
        // server copy is read back.
        user.Update();
        Engine.Frames(10);
        RetroOlimpicUser online = Get<RetroOlimpicUser>(user.objectId);
        Assert.Equal(user.coins, online.coins);
        Assert.Equal(7.5f, online.userSports["eventLongJump"].record);
    }

    [Fact]
    public void WorldRecordIsFetchedAndReplacedOnlyByABetterMark()
    {
        Login(NewName());
        Game game = App.Instance.game;
        GameHost.Run(game.InitializeWorldRecords());
        Game.SportType sport = Game.SportType.eventJavelinThrow;
        // A mark just above the held record (80 becomes 80.01), or 50 when the server holds none,
        // must raise OnWorldRecordBeat.
        float best = game.worldRecords.ContainsKey(sport) ? game.worldRecords[sport].record + 0.01f : 50f;
        WorldRecordsData beaten = null;
        game.OnWorldRecordBeat += record => beaten = record;
        game.AddIfBestRecord(best, sport);
        Assert.True(Engine.RunUntil(() => beaten != null, 600));
        // A mark one below must not replace the record. Clearing the cache and fetching again
        // checks that the server still holds at least best.
        game.AddIfBestRecord(best - 1f, sport);
        Engine.Frames(10);
        game.worldRecords.Clear();
        GameHost.Run(game.InitializeWorldRecords());
        Assert.True(game.worldRecords[sport].record >= best);
    }

    [Fact]
    public void ChallengesAreCreatedListedTakenAndDeleted()
    {
        RetroOlimpicUser friend = Login(NewName());
        // The friend's name and id are kept here because the next Login replaces the App's user.
        string friendName = friend.username, friendId = friend.objectId;

        RetroOlimpicUser owner = Login(NewName());
        // Each login gets a fresh ChallengesManager on the App's object, and its calls run through
        // GameHost.Run with that manager.
        ChallengesManager manager = App.Instance.gameObject.AddComponent<ChallengesManager>();
        GenericSportData mark = new GenericSportData { sportType = App.Instance.game.GetFirstSport(), record = 11f };
        // Creates one open challenge and one addressed to the friend, found by user name, both
        // with a mark of 11 on the first sport.
        GameHost.Run(manager.CreateNewChallenge(owner, mark), manager);
        ParseQuery<RetroOlimpicUser> friends = new ParseQuery<RetroOlimpicUser>();
        GameHost.Run(friends.GetUsersByFacebookUserName(friendName));
        GameHost.Run(manager.CreateNewChallenge(owner, friends.ParseObjectsContainer[0], mark), manager);
        List<ChallengeData> listed = new List<ChallengeData>();
        manager.OnAvailibleChallengeReceived += challenge => { listed.Add(challenge); return null; };
        GameHost.Run(manager.ListAvailibleChallenge(), manager);
        Assert.Equal(2, listed.Count);
        ChallengeData open = listed.Find(c => c.challengedPlayer == null);
        Assert.Equal(Game.ChallengeState.CHALLENGED_PLAYER_PLAYS, open.challengeState);
        Assert.Equal(11f, open.ownerSports[mark.sportType.ToString()].record);
        Engine.Frames(10);

        // Under the friend's name, listing new challenges yields the owner's challenge with its
        // owner filled in, and adds it to this user's list.
        Login(friendName);
        manager = App.Instance.gameObject.AddComponent<ChallengesManager>();
        ChallengeData received = null;
        manager.OnNewChallengeReceived += challenge => received = challenge;
        GameHost.Run(manager.ListNewChallenges(), manager);
        Assert.Equal(owner.objectId, received.ownerId);
        Assert.Equal(owner.username, received.owner.username);
        Assert.True(App.Instance.GetUser().availibleChallenges.ContainsKey(received.objectId));

        ChallengeData random = null;
        manager.OnRandomChallengeReceived += challenge => random = challenge;
        // The random challenge must come from someone else and be unreserved. Reserving it under
        // the friend's name then shows on the server.
        GameHost.Run(manager.GetRandomChallenge(), manager);
        Assert.NotEqual(friendId, random.ownerId);
        Assert.False(random.IsReserved());
        random.SetReserved(friendName);
        GameHost.Run(new ParseObject<ChallengeData>().Update(random, random.objectId));
        Assert.True(Get<ChallengeData>(random.objectId).IsReserved());
        // Saving the reserved id into the game state and logging in from that folder frees the
        // reservation on the server.
        Blackboard.Instance.gameState.reservedChallengeId = random.objectId;
        DataSerializer.Save(Blackboard.Instance.gameState);
        Login(friendName, Application.persistentDataPath);
        Assert.False(Get<ChallengeData>(random.objectId).IsReserved());
        manager = App.Instance.gameObject.AddComponent<ChallengesManager>();
        // Taking the challenge with the friend's mark of 11 sets the friend as the challenged
        // player, frees the challenge and hands the turn to the owner.
        GameHost.Run(manager.InitilizeChallenge(App.Instance.GetUser(), random, mark), manager);
        ChallengeData taken = Get<ChallengeData>(random.objectId);
        Assert.False(taken.IsReserved());
        Assert.Equal(friendId, taken.challengedPlayer.objectId);
        Assert.Equal(11f, taken.challengedPlayerSports[mark.sportType.ToString()].record);
        Assert.Equal(Game.ChallengeState.OWNER_PLAYS, taken.challengeState);

        GameHost.Run(new ParseObject<ChallengeData>().Delete(received.objectId));
        // An update of the deleted challenge fails and leaves the object its id.
        string deletedId = received.objectId;
        GameHost.Run(new ParseObject<ChallengeData>().Update(received, deletedId));
        Assert.Equal(deletedId, received.objectId);
        // Listing again drops the deleted challenge from the user's list.
        GameHost.Run(manager.ListAvailibleChallenge(), manager);
        Assert.False(App.Instance.GetUser().availibleChallenges.ContainsKey(received.objectId));
    }

    [Fact]
    public void DataStoreStoresUpdatesAndRetrievesOnline()
    {
        Login(NewName());
        RetroOlimpicFriends friends = new RetroOlimpicFriends();
        DataStore<RetroOlimpicFriends> store = new DataStore<RetroOlimpicFriends>();
        // Store gives the friends object a server id, which the later calls use.
        GameHost.Run(store.Store(friends, true));
        Assert.NotNull(friends.objectId);
        friends.friends["f1"] = new System.Collections.Hashtable { { "first_name", "Ann" } };
        GameHost.Run(store.Update(friends, true));
        // After a Delete with false, a new store can still retrieve the updated friends, and the
        // json file named by the id stays in the data folder.
        GameHost.Run(store.Delete(friends.objectId, false));
        DataStore<RetroOlimpicFriends> reader = new DataStore<RetroOlimpicFriends>();
        GameHost.Run(reader.Retrieve(friends.objectId));
        Assert.Equal("Ann", reader.ObjectTray.friends["f1"]["first_name"]);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, friends.objectId + ".json")));
    }
}
