// Stand-in for the UI kit's button colour: tints its target on hover and press.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    Color hover = new Color(0.8f, 0.8f, 1f, 1f);
    Color pressed = Color.grey;
    Color mColor;
    bool mStarted;

    // The target's own colour, taken when the button starts.
    public Color defaultColor
    {
        get { Init(); return mColor; }
        set { Init(); mColor = value; }
    }

    void Init()
    {
        if (mStarted) return;
        mStarted = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        mColor = w != null ? w.color : Color.white;
    }

    void Start()
    {
        Init();
    }

    // Back to the normal colour when shown again (fields are set after the component is added,
    // so nothing happens before Start).
    protected virtual void OnEnable()
    {
        if (mStarted) Tween(mColor);
    }

    protected virtual void OnHover(bool isOver)
    {
        if (enabled) Tween(isOver ? hover : defaultColor);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (enabled) Tween(isPressed ? pressed : defaultColor);
    }

    void Tween(Color c)
    {
        Init();
        if (tweenTarget != null) TweenColor.Begin(tweenTarget, 0.15f, c);
    }
}
