// Stand-in for the UI kit's colour tween: runs a widget's colour to a target over a duration.
using UnityEngine;

public class TweenColor : MonoBehaviour
{
    Color mFrom;
    Color mTo;
    float mDuration;
    float mTime;

    // The colour of the widget on this object.
    public Color color
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.color : Color.white;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.color = value;
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tc = go.GetComponent<TweenColor>();
        if (tc == null) tc = go.AddComponent<TweenColor>();
        tc.mFrom = tc.color;
        tc.mTo = color;
        tc.mDuration = duration;
        tc.mTime = 0f;
        tc.enabled = true;
        if (duration <= 0f)
        {
            tc.color = color;
            tc.enabled = false;
        }
        return tc;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        float k = Mathf.Clamp01(mTime / mDuration);
        color = Color.Lerp(mFrom, mTo, k);
        if (k >= 1f) enabled = false;
    }
}
