/*
 * Checks that a GameState survives saving and loading through DataSerializer, and a JSON round
 * trip through Converter. Only the engine is reset; the game is not started.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    public GameDataTests() { Engine.Reset(); }

    [Fact]
    public void GameStateIsSavedLoadedAndDeleted()
    {
        // A random temp folder keeps this save apart from other runs.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "athletics-tests-" + Path.GetRandomFileName());
        DataSerializer.Save(new GameState { musicVolume = 0f, soundVolume = 0.5f, fullScreenCounter = 3, localCoinsRestored = true });
        GameState loaded = DataSerializer.Load<GameState>();
        Assert.Equal(0f, loaded.musicVolume);
        Assert.Equal(0.5f, loaded.soundVolume);
        Assert.Equal(3, loaded.fullScreenCounter);
        Assert.True(loaded.localCoinsRestored);
        DataSerializer.Delete();
        // Once the save is deleted, loading gives null rather than a default state.
        Assert.Null(DataSerializer.Load<GameState>());
    }

    [Fact]
    public void ConverterRoundTripsThroughJson()
    {
        string json = Converter<GameState>.GetJsonFromObject(new GameState { reservedChallengeId = "c1", fullScreenCounter = 2 });
        GameState back = Converter<GameState>.GetObjectFromJson(json);
        Assert.Equal("c1", back.reservedChallengeId);
        Assert.Equal(2, back.fullScreenCounter);
        // A JSON array gives one object per element.
        Assert.Equal(2, Converter<GameState>.GetObjectsFromJson("[" + json + "," + json + "]").Count);
        // An empty string also yields null.
        Assert.Null(Converter<GameState>.GetObjectFromJson(""));
    }
}
