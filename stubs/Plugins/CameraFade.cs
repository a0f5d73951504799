// Stand-in for the fade overlay: a full-screen colour whose alpha fades in or out over game time.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    static CameraFade instance;
    // The overlay's colour; its alpha is the fade's.
    public Color color;
    float mFrom;
    float mDuration;
    float mDelay;
    float mTime;
    Action mOnFinish;
    bool mRunning;

    // Fade in: alpha 1 to 0; fade out: 0 to 1; over the duration after the delay, then onFinish.
    public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay = 0, Action onFinish = null)
    {
        if (instance == null) instance = new GameObject("CameraFade").AddComponent<CameraFade>();
        CameraFade f = instance;
        f.mFrom = isFadeIn ? 1f : 0f;
        f.color = new Color(color.r, color.g, color.b, f.mFrom);
        f.mDuration = duration;
        f.mDelay = delay;
        f.mTime = 0f;
        f.mOnFinish = onFinish;
        f.mRunning = true;
    }

    void Update()
    {
        if (!mRunning) return;
        mTime += Time.deltaTime;
        if (mTime < mDelay) return;
        float k = mDuration > 0f ? Mathf.Clamp01((mTime - mDelay) / mDuration) : 1f;
        // Sums of deltaTime fall a hair short of round times.
        if (k > 0.9999f) k = 1f;
        color.a = Mathf.Lerp(mFrom, 1f - mFrom, k);
        if (k < 1f) return;
        mRunning = false;
        if (mOnFinish != null) mOnFinish();
    }
}
