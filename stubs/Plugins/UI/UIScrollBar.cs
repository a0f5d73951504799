// Stand-in for the UI kit's scroll bar: the scroll position from 0 (top) to 1 (bottom).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    float mValue;

    public float scrollValue
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
