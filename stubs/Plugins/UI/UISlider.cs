// Stand-in for the UI kit's slider: a value from 0 to 1 that reports its changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    string functionName = "OnSliderChange";
    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            // The receiver gets the new value (a method without parameter is called without it).
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mValue);
        }
    }
}
