/*
 * The constructor runs GameHost.Start, and xUnit builds a new instance for each test, so every
 * test gets a reset engine, a new save folder and an offline backend address.
 */
using UnityEngine;
using Xunit;

/// <summary>Sound effects, the music toggle and the shop's store.</summary>
public class AudioStoreTests
{
    public AudioStoreTests() { GameHost.Start(); }

    [Fact]
    public void SoundManagerPlaysOneShotsOnFreeSourcesAndKeepsTheLoop()
    {
        Assert.NotNull(Blackboard.Instance);
        SoundManager sounds = SoundManager.Instance;
        AudioSource crowd = sounds.Play2DSound(new AudioClip("crowd", 1f), true);
        AudioSource step = sounds.Play2DSound(new AudioClip("step", 0.5f));
        Assert.NotSame(crowd, step);
        Assert.True(step.isPlaying);
        Assert.Equal(GameState.SOUND_VOLUME, step.volume, 3);

        // After 1.5 s the 0.5 s step has stopped, while the 1 s crowd clip, started with the loop
        // flag, still plays.
        Engine.RunSeconds(1.5f);
        Assert.False(step.isPlaying);
        Assert.True(crowd.isPlaying);
        // Seven more fill the pool of eight without taking the loop.
        for (int i = 0; i < 7; i++)
        {
            // The last two arguments bound the pitch, which is asserted to stay within 0.8 to 1.2
            // for each shot.
            AudioSource shot = sounds.Play2DSound(new AudioClip("shot", 2f), 1f, 0.8f, 1.2f);
            Assert.NotSame(crowd, shot);
            Assert.True(shot.pitch >= 0.8f && shot.pitch <= 1.2f);
        }
        // The loop's source still holds its own clip, so no shot took it over.
        Assert.Equal("crowd", crowd.clip.name);
        // setVolume also changes the volume of the loop that is already playing.
        sounds.setVolume(0f);
        Assert.Equal(0f, crowd.volume);
    }

    [Fact]
    public void MusicToggleWritesTheSavedVolumeAndRestoresIt()
    {
        GameObject container = new GameObject("MusicContainer");
        container.AddComponent<MusicPlayer>().clips = new AudioClip[] { new AudioClip("menu", 60f), new AudioClip("event", 60f) };
        AudioSource source = container.GetComponent<AudioSource>();
        GameState state = Blackboard.Instance.gameState;
        Game game = App.Instance.game;

        // Clip 0 starts at volume 0.4 with music on.
        game.PlayMusic(0, false);
        Assert.Equal("menu", source.clip.name);
        Assert.Equal(0.4f, source.volume, 3);
        // Toggling off zeroes both the saved musicVolume and the playing source.
        game.ToggleMusic();
        Assert.Equal(0f, state.musicVolume);
        Assert.Equal(0f, source.volume);
        // A new clip chosen while muted also starts silent.
        game.PlayMusic(1);
        Assert.Equal("event", source.clip.name);
        Assert.Equal(0f, source.volume);
        // Toggling back copies originalMusicVolume into musicVolume, and the source returns to
        // 0.4.
        game.ToggleMusic();
        Assert.Equal(state.originalMusicVolume, state.musicVolume);
        Assert.Equal(0.4f, source.volume, 3);
        // MusicOff silences the source but leaves the saved volume alone, unlike ToggleMusic.
        game.MusicOff();
        Assert.Equal(0f, source.volume);
        Assert.Equal(0.4f, state.musicVolume, 3);
    }

    [Fact]
    public void StoreAnswersUnpaidWithFailureAndPaidWithTheProduct()
    {
        Store store = new GameObject("Shop").AddComponent<Store>();
        string answers = "";
        store.onProductPurchased += id => answers += "bought:" + id + " ";
        store.onProductPurchasedFailed += () => answers += "failed ";
        store.onRestorePurchaseFailed += () => answers += "nothing-restored ";
        store.onRestorePurchase += () => answers += "restored ";
        // Billing answers unpaid first; the finally block restores that, so later tests also start
        // unpaid.
        Billing.SetAnswerPaid(false);
        try
        {
            store.PurchaseProduct(Store.ProductId.CoinPackTier2);
            store.RestorePurchases();
            Billing.SetAnswerPaid(true);
            store.PurchaseProduct(Store.ProductId.CoinPackTier3);
            store.PurchaseProduct(Store.ProductId.RemoveAds);
            store.RestorePurchases();
        }
        finally { Billing.SetAnswerPaid(false); }
        // Traced: the unpaid purchase and the unpaid restore give failed and nothing-restored.
        // Once paid, both purchases report bought, and the restore reports RemoveAds again, but
        // not the coin pack, before restored.
        Assert.Equal("failed nothing-restored bought:CoinPackTier3 bought:RemoveAds bought:RemoveAds restored ", answers);
    }
}
