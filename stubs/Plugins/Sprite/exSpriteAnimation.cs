// Stand-in for the sprite kit's sprite animation: plays named clips and sends their events.
using System;
using System.Collections.Generic;
using UnityEngine;

// A clip: a name, a length in seconds and events (a function name sent at a time), in time order.
[Serializable]
public class exSpriteAnimClip
{
    [Serializable]
    public class Event
    {
        public float time;
        public string function;
    }

    public string name;
    public float length;
    public List<Event> events = new List<Event>();
}

public class exSpriteAnimation : MonoBehaviour
{
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
    // Set in the scene: the first clip plays on its own when the object starts.
    public bool playAutomatically;
    exSpriteAnimClip mPlaying;
    float mTime;
    int mNext;

    // The clip playing, or null.
    public exSpriteAnimClip playing
    {
        get { return mPlaying; }
    }

    public void Play(string name)
    {
        mPlaying = animations.Find(c => c.name == name);
        mTime = 0f;
        mNext = 0;
    }

    // Plays the first clip.
    public void PlayDefault()
    {
        if (animations.Count > 0) Play(animations[0].name);
    }

    // Stops and shows the sprite's own image again.
    public void SetDefaultSprite()
    {
        mPlaying = null;
    }

    void Start()
    {
        if (playAutomatically) PlayDefault();
    }

    void Update()
    {
        if (mPlaying == null) return;
        exSpriteAnimClip clip = mPlaying;
        mTime += Time.deltaTime;
        // Each event whose time has come is sent once, in time order (a hair of slack, as sums of
        // deltaTime fall short of round times).
        float now = mTime + 0.0001f;
        while (mPlaying == clip && mNext < clip.events.Count && clip.events[mNext].time <= now)
            SendMessage(clip.events[mNext++].function);
        if (mPlaying == clip && now >= clip.length) mPlaying = null;
    }
}
