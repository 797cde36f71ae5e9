/*
 * Exercises the local profile through its public calls: per-sport record keeping on a user added
 * to the app, the DataStore coroutines that store, retrieve and update a user file with online use
 * switched off, and the language table. DataStore calls are started as coroutines on App.Instance,
 * and the test advances frames with Engine.Frames before reading ObjectTray, so each result is
 * checked only after those frames have run.
 */
using UnityEngine;
using Xunit;
using Sport = Game.SportType;

/// <summary>The local profile: personal records, the user file kept offline, the language table.</summary>
public class ProfileTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the host is started before each test body.
    /// </summary>
    public ProfileTests() { GameHost.Start(); }

    /// <summary>
    /// Wraps the mark in a GenericSportData for the sport and returns AddNewRecord's answer, which
    /// the asserts below treat as "taken as a new record".
    /// </summary>
    static bool Add(RetroOlimpicUser user, Sport sport, float mark)
    {
        return user.AddNewRecord(new GenericSportData { sportType = sport, record = mark });
    }

    [Fact]
    public void PersonalRecordKeepsTheBetterMarkPerSport()
    {
        RetroOlimpicUser user = new RetroOlimpicUser { IsUser = true };
        App.Instance.addPlayer(user);

        // A run with all faults (0) is no record and must not block the later times.
        Assert.False(Add(user, Sport.event100meterRace, 0f));
        // The zero did not count, so the race had no earlier record and the tray holds no old
        // data.
        Assert.True(Add(user, Sport.event100meterRace, 11.2f));
        Assert.Null(user.NewRecordTray.oldSportData);
        // Clears the tray so the IsNewRecord check sees only the calls that follow.
        user.ResetNewRecordTray();
        // For the race a lower time is better: an equal 11.2 and a slower 12 are both refused.
        Assert.False(Add(user, Sport.event100meterRace, 11.2f));
        Assert.False(Add(user, Sport.event100meterRace, 12f));
        Assert.False(user.IsNewRecord());
        // A 10.9 beats 11.2, and the tray keeps the replaced 11.2 as its old data.
        Assert.True(Add(user, Sport.event100meterRace, 10.9f));
        Assert.Equal(11.2f, user.NewRecordTray.oldSportData.record);
        Assert.Equal(10.9f, user.GetBestRecord(Sport.event100meterRace));

        // For the long jump a higher mark is better: 6.1 is taken, 5.8 refused, 6.4 taken; each
        // sport keeps its own best, and a sport never recorded reads 0.
        Assert.True(Add(user, Sport.eventLongJump, 6.1f));
        Assert.False(Add(user, Sport.eventLongJump, 5.8f));
        Assert.True(Add(user, Sport.eventLongJump, 6.4f));
        Assert.Equal(6.4f, user.GetBestRecord(Sport.eventLongJump));
        Assert.Equal(10.9f, user.GetBestRecord(Sport.event100meterRace));
        Assert.Equal(0f, user.GetBestRecord(Sport.event100meterSwim));
    }

    [Fact]
    public void LocalUserFileIsStoredRetrievedAndUpdatedOffline()
    {
        Blackboard.Instance.enableOnline = false;
        Assert.False(ParseRestApi.Instance.ServiceAvailible);
        string file = Blackboard.Instance.parseFileName;

        DataStore<RetroOlimpicUser> missing = new DataStore<RetroOlimpicUser>();
        App.Instance.StartCoroutine(missing.Retrieve(file));
        Engine.Frames(2);
        Assert.Null(missing.ObjectTray);

        RetroOlimpicUser user = new RetroOlimpicUser { username = "runner", coins = 7 };
        user.userSports.Add(Sport.eventJavelinThrow.ToString(), new GenericSportData { sportType = Sport.eventJavelinThrow, record = 71.5f });
        // Store fills in createdAt on the user passed to it, and the retrieved copy carries the
        // same value.
        App.Instance.StartCoroutine(new DataStore<RetroOlimpicUser>().Store(user, false, file));
        Engine.Frames(2);
        Assert.NotNull(user.createdAt);

        DataStore<RetroOlimpicUser> stored = new DataStore<RetroOlimpicUser>();
        App.Instance.StartCoroutine(stored.Retrieve(file));
        Engine.Frames(2);
        Assert.Equal("runner", stored.ObjectTray.username);
        Assert.Equal(7, stored.ObjectTray.coins);
        Assert.Equal(71.5f, stored.ObjectTray.GetBestRecord(Sport.eventJavelinThrow));
        Assert.Equal(user.createdAt, stored.ObjectTray.createdAt);

        user.coins = 12;
        // Update is given five frames instead of two; the file then holds coins 12 and still has
        // no objectId.
        App.Instance.StartCoroutine(new DataStore<RetroOlimpicUser>().Update(user, false, file));
        Engine.Frames(5);
        DataStore<RetroOlimpicUser> updated = new DataStore<RetroOlimpicUser>();
        App.Instance.StartCoroutine(updated.Retrieve(file));
        Engine.Frames(2);
        Assert.Equal(12, updated.ObjectTray.coins);
        Assert.Null(updated.ObjectTray.objectId);

        // Stored under its own local id, an object keeps that file when updated; the same store then
        // asked for an id with no file holds nothing.
        RetroOlimpicUser local = new RetroOlimpicUser { coins = 3 };
        // The same store instance is reused throughout, so the final null shows that Retrieve
        // clears ObjectTray instead of keeping the last object.
        App.Instance.StartCoroutine(updated.Store(local, false));
        Engine.Frames(2);
        string localId = local.localId;
        local.coins = 4;
        App.Instance.StartCoroutine(updated.Update(local, false));
        Engine.Frames(5);
        App.Instance.StartCoroutine(updated.Retrieve(localId));
        Engine.Frames(2);
        Assert.Equal(4, updated.ObjectTray.coins);
        App.Instance.StartCoroutine(updated.Retrieve("none"));
        Engine.Frames(2);
        Assert.Null(updated.ObjectTray);
    }

    [Fact]
    public void LanguageTableGivesTextsKeysAndReplacedTags()
    {
        // While no language is loaded, a known key gives an empty string; after English, an
        // unknown key comes back as itself.
        LocalizationManager texts = LocalizationManager.getInstance();
        // The table has no Spanish column: nothing is loaded.
        Assert.False(texts.LoadLanguage("es"));
        Assert.Equal(string.Empty, texts.GetText("FAULT"));
        Assert.True(texts.LoadLanguage("english"));
        Assert.Equal("Fault", texts.GetText("FAULT"));
        Assert.Equal("100 m Swim", texts.GetText(Sport.event100meterSwim.ToString()));
        Assert.Equal("NO_SUCH_KEY", texts.GetText("NO_SUCH_KEY"));
        // The extra arguments replace a tag in the text, here "run" with "sprinted".
        Assert.Equal("Well sprinted! A new record!", texts.GetText("RACE_100_WIN_AND_RECORD", "run", "sprinted"));
        Assert.Equal("s", App.Instance.game.GetUnitForSport(Sport.event110meterHurdles));
    }
}
