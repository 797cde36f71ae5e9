/*
 * Drives the built menu scenes through GameHost with text commands such as touch, load and tap,
 * steps the engine by frames or seconds, and checks shown objects, texts, the Blackboard game
 * state and the files in the data folder. GameHost.MainMenu returns the local user, and the tests
 * set its coins and records directly. StartChampionship serves both championship tests and returns
 * the challenge that they fill or inspect. Any scene that a touch loads has to be registered, even
 * as an empty scene, before that touch.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The menu scenes as the host builds them, played with the host's commands.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Runs two starts on one data folder. The first start writes the profile and one save, changes
    /// the coins and mutes both channels, and the second start must read all of that back.
    /// </summary>
    [Fact]
    public void FirstStartCreatesTheProfileAndTheSavedStateAndTheNextStartLoadsThem()
    {
        RetroOlimpicUser user = GameHost.MainMenu();
        string data = Application.persistentDataPath;
        Assert.True(File.Exists(Path.Combine(data, "localUser.json")));
        Assert.Single(Directory.GetFiles(data, "*.sav"));
        Assert.Equal("0", GameHost.Text("Coins"));
        user.coins = 42;
        // UpdateOnlyLocal stores the 42 coins locally, and the Coins text after the second start
        // depends on it.
        user.UpdateOnlyLocal();
        Commands.Run("touch ButtonFx");
        Commands.Run("touch ButtonMusic");
        Assert.Equal(0f, Blackboard.Instance.gameState.soundVolume);
        Assert.Equal(0f, Blackboard.Instance.gameState.musicVolume);
        Engine.Quit();

        // Passing the first start's folder makes this start read the profile and save written
        // above instead of creating new ones.
        GameHost.Start(dataPath: data);
        Engine.LoadScene("MainMenu");
        Engine.RunSeconds(1f);
        Assert.Equal("42", GameHost.Text("Coins"));
        // After one touch each, both toggles sit at state index 1, which matches the zero volumes
        // saved above.
        Assert.Equal(1, GameObject.Find("ButtonFx").GetComponent<ToggleSpriteButton>().currentStateIndex);
        Assert.Equal(1, GameObject.Find("ButtonMusic").GetComponent<ToggleSpriteButton>().currentStateIndex);
        Assert.Equal(0f, GameObject.Find("MusicContainer").GetComponent<AudioSource>().volume);
        Commands.Run("touch ButtonMusic");
        // A second touch restores music to originalMusicVolume, not to a fixed value.
        Assert.Equal(Blackboard.Instance.gameState.originalMusicVolume, Blackboard.Instance.gameState.musicVolume);
    }

    /// <summary>
    /// Solo and Credits each hide the main menu objects and both show Buttonback, which returns to
    /// the main buttons from either screen.
    /// </summary>
    [Fact]
    public void MainMenuSwitchesBetweenSoloCreditsAndBack()
    {
        GameHost.MainMenu();
        Assert.False(Shown("ButtonShop") || Shown("ButtonPlayMulty") || Shown("Leaderboards") || Shown("Credits"));
        Commands.Run("touch ButtonPlaySolo");
        Assert.False(Shown("MainMenuObjects") || Shown("ContinueText"));
        Assert.True(Shown("ButtonPlay-championship") && Shown("ButtonPlay-single") && Shown("Buttonback"));
        Commands.Run("touch Buttonback");
        Assert.True(Shown("ButtonPlaySolo") && Shown("ButtonCredits"));
        Assert.False(Shown("ButtonPlay-single") || Shown("Buttonback"));
        Commands.Run("touch ButtonCredits");
        Assert.True(Shown("Credits") && Shown("Buttonback"));
        Assert.False(Shown("MainMenuObjects") || Shown("ButtonPlay-single"));
        Commands.Run("touch Buttonback");
        Assert.True(Shown("ButtonPlaySolo"));
        Assert.False(Shown("Credits"));
    }

    [Fact]
    public void SingleEventMenuShowsTheRecordsAndASlatePlaysItsEvent()
    {
        RetroOlimpicUser user = GameHost.MainMenu();
        // A personal long jump record of 7.5 and a world record of 8.95 are set before the menu
        // opens. Both show with two decimals, and weight lifting, which has neither, shows two
        // dashes.
        user.AddNewRecord(new GenericSportData { sportType = Game.SportType.eventLongJump, record = 7.5f });
        App.Instance.game.worldRecords[Game.SportType.eventLongJump] = new WorldRecordsData { sportType = Game.SportType.eventLongJump, record = 8.95f };
        Commands.Run("touch ButtonPlaySolo");
        Commands.Run("touch ButtonPlay-single");
        Engine.Frame();
        Assert.Equal("7.50", GameHost.Text("eventLongJump/YourRecord"));
        Assert.Equal("8.95", GameHost.Text("eventLongJump/WorldRecord"));
        Assert.Equal("--", GameHost.Text("eventWeightLifting/YourRecord"));
        Assert.Equal("--", GameHost.Text("eventWeightLifting/WorldRecord"));

        // The empty scene lets the slate's touch load eventLongJump, after which the game mode
        // must be SINGLE_SPORT.
        Engine.RegisterScene("eventLongJump", () => { });
        Commands.Run("touch eventLongJump");
        Assert.Equal("eventLongJump", Application.loadedLevelName);
        Assert.Equal(Game.GameType.SINGLE_SPORT, App.Instance.game.gameMode);
    }

    [Fact]
    public void ShopSellsOnlyWhatBillingAnswersPaidAndThePurchaseRemovesTheAds()
    {
        RetroOlimpicUser user = GameHost.MainMenu();
        Assert.True(Shown("InternalBannerAndroid") && Shown("MobclixAndroidAdapter"));
        Commands.Run("load Shop");
        // Billing does not answer paid yet, so tier 2 fails and the coins stay at 0.
        Commands.Run("touch ButtonTier2");
        Assert.Equal("Purchase failed", GameHost.Text("Title"));
        Assert.Equal(0, user.coins);
        Commands.Run("touch ButtonClose");
        Assert.False(Shown("ShopBanner"));

        Billing.SetAnswerPaid(true);
        // The finally resets the billing answer even if the touch throws, so no later purchase
        // succeeds by accident.
        try
        {
            Commands.Run("touch ButtonTier2");
        }
        finally
        {
            Billing.SetAnswerPaid(false);
        }
        Assert.Equal("Purchase successful", GameHost.Text("Title"));
        Assert.Equal(1500, user.coins);
        Assert.Equal("1500", GameHost.Text("Coins"));
        Assert.False(Shown("ButtonRemoveAds"));
        // DataSerializer.Load reads the flag back from the serialized state, so the purchase must
        // already have saved it.
        Assert.True(DataSerializer.Load<GameState>().hasPurchasedTheApp);
        Commands.Run("touch ButtonClose");
        Commands.Run("touch ButtonBack");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Back in the main menu, both ad objects shown at the start are gone after the purchase.
        Assert.False(Shown("InternalBannerAndroid") || Shown("MobclixAndroidAdapter"));
    }

    /// <summary>
    /// Starts a championship from the main menu; the first event's scene is a blank stand-in.
    /// </summary>
    static ChallengeData StartChampionship()
    {
        GameHost.MainMenu();
        // The scene is registered before the touches, since starting the championship loads it at
        // once.
        Engine.RegisterScene("event100meterRace", () => { });
        Commands.Run("touch ButtonPlaySolo");
        Commands.Run("touch ButtonPlay-championship");
        Assert.Equal("event100meterRace", Application.loadedLevelName);
        return App.Instance.game.GetCurrentChallenge();
    }

    [Fact]
    public void ChampionshipFinishAfterALostEventShowsGameOver()
    {
        StartChampionship();
        // As the race's end does with a mark that does not qualify.
        ChampionshipFinish.gameOver = true;
        Commands.Run("load ChampionshipFinish");
        Engine.RunSeconds(2f);
        Assert.True(Shown("GameOverTitle"));
        Assert.False(Shown("WinnerTitle") || Shown("Medals") || Shown("LooserRow"));
        Assert.Equal("You", GameHost.Text("LooserName"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        // The screen clears the static flag after reading it, so the flag does not carry into the
        // next championship.
        Assert.False(ChampionshipFinish.gameOver);
        Commands.Run("touch ButtonExit");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ChampionshipFinishAfterSixGoldsGivesTheGoldMedalAndItsCoins()
    {
        ChallengeData challenge = StartChampionship();
        // One mark per event for the owner, with indexes 0 to 5 cast to SportType.
        float[] goldMarks = { 9.8f, 8.6f, 12.4f, 91f, 22f, 820f };
        for (int i = 0; i < goldMarks.Length; i++)
        {
            challenge.AddSportResults(challenge.ownerId, (Game.SportType)i, goldMarks[i]);
        }
        Commands.Run("load ChampionshipFinish");
        Engine.RunSeconds(4f);
        Assert.True(Shown("WinnerTitle"));
        Assert.False(Shown("LooserRow") || Shown("GameOverTitle"));
        Assert.NotNull(GameObject.Find("GoldMedal").GetComponent<exSpriteAnimation>().GetCurrentAnimation());
        Assert.Null(GameObject.Find("SilverMedal").GetComponent<exSpriteAnimation>().GetCurrentAnimation());
        // Six golds spawn 20 coins.
        Assert.Equal(20, GameObject.FindGameObjectsWithTag("Coin").Length);

        RetroOlimpicUser user = App.Instance.GetUser();
        // Tapping three coins, 0.1 seconds apart, credits exactly 3 of the 20 right away.
        Commands.Run("tap Coin(Clone) 3 0.1");
        Assert.Equal(3, user.coins);
        Assert.Equal("3", GameHost.Text("CoinsText"));
        Commands.Run("touch ButtonExit");
        // Exiting credits the 17 untapped coins as well, for 20 in all, and it clears the
        // championship.
        Assert.Equal(20, user.coins);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Null(App.Instance.game.GetCurrentChallenge());
    }
}
