// Plain stand-in for the ex2D sprite plugin's exSpriteAnimation and exSpriteAnimState. There is no art, so
// every clip asked for by name is a blank placeholder of 10 frames at 10 frames a second (1 s), played
// once: its time advances with Time.deltaTime times its speed in Update and stays at its length once
// there (the last frame), so the game's waits on a clip come to an end.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimState
{
    internal const int Frames = 10;
    internal const float FrameRate = 10f;

    public WrapMode wrapMode = WrapMode.Once;
    public readonly float length = Frames / FrameRate;
    public float speed = 1f;
    public float time;

    internal exSpriteAnimState() { }

    internal int frame { get { return Mathf.Min((int)(time * FrameRate), Frames - 1); } }
}

public class exSpriteAnimation : MonoBehaviour
{
    /// <summary>The clip PlayDefault plays ("default" when empty).</summary>
    public string defaultAnimation = "";

    readonly Dictionary<string, exSpriteAnimState> states = new Dictionary<string, exSpriteAnimState>();
    exSpriteAnimState current;
    bool playing;

    /// <summary>The state of the clip of that name (a blank placeholder made on first use).</summary>
    public exSpriteAnimState GetAnimation(string _name)
    {
        exSpriteAnimState state;
        if (!states.TryGetValue(_name, out state)) states[_name] = state = new exSpriteAnimState();
        return state;
    }

    public void Play(string _name)
    {
        current = GetAnimation(_name);
        current.time = 0f;
        playing = true;
    }

    public void PlayDefault() { Play(string.IsNullOrEmpty(defaultAnimation) ? "default" : defaultAnimation); }

    /// <summary>Rewinds and leaves no current clip.</summary>
    public void Stop()
    {
        if (current != null) current.time = 0f;
        current = null;
        playing = false;
    }

    public void Pause() { playing = false; }

    /// <summary>Makes the clip current, at that frame.</summary>
    public void SetFrame(string _name, int _index)
    {
        current = GetAnimation(_name);
        current.time = Mathf.Clamp(_index, 0, exSpriteAnimState.Frames - 1) / exSpriteAnimState.FrameRate;
    }

    public exSpriteAnimState GetCurrentAnimation() { return current; }

    public int GetCurFrameIndex() { return current == null ? 0 : current.frame; }

    void Update()
    {
        if (!playing || current == null) return;
        current.time += Time.deltaTime * current.speed;
        if (current.time >= current.length)
        {
            current.time = current.length;
            playing = false;
        }
    }
}
