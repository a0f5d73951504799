/*
 * Runs a background decoration through a repeating cycle: wait DelayTime, fade in, drift in one
 * direction until it passes EndPos, fade out, jump back to StartPos with a random sideways offset,
 * then start again. Update and the fade and delay coroutines pass control through the shared
 * IsDelay, IsFade and state flags. Update starts one fade for each state change, and each
 * coroutine sets or clears those flags when it finishes. The sprite keeps moving while it fades.
 */
using UnityEngine;
using System.Collections;

public class BGActorMove : MonoBehaviour {

    public enum MOVE_DIR {
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }

    public MOVE_DIR MoveType;

    public float StartPos;
    public float EndPos;
    /// <summary>
    /// Width of the random sideways spread applied on each respawn; zero or less respawns on the
    /// same line.
    /// </summary>
    public float MoveRange;
    public float Speed;

    public float Opacity = 1.0f;
    /// <summary>
    /// Fadein and FadeOut are the seconds between alpha steps of 0.1, not the total fade durations.
    /// </summary>
    public float Fadein;
    public float FadeOut;

    public float DelayTime;

    private exSprite Sprite;
    private bool IsFade = true;

    private Vector3 MoveDir;
    /// <summary>
    /// Cross-axis coordinate reused on each respawn; Start takes it from the current position.
    /// </summary>
    private float OldPos;

    private enum STATE {
        NONE,
        SHOW,
        HIDE,
    }
    private STATE state = STATE.SHOW;

    bool IsDelay = true;

	// Use this for initialization
	void Start () {
        Sprite = GetComponent<exSprite>();
        switch (MoveType)
        {
            case MOVE_DIR.LEFT: MoveDir = Vector3.right * -1; OldPos = transform.position.y; break;
            case MOVE_DIR.RIGHT: MoveDir = Vector3.right; OldPos = transform.position.y; break;
            case MOVE_DIR.UP: MoveDir = Vector3.up; OldPos = transform.position.x; break;
            case MOVE_DIR.DOWN: MoveDir = Vector3.up * -1; OldPos = transform.position.x; break;
        }
        

        // Starts fully transparent, so the first fade-in begins from alpha 0.
        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0.0f);
        state = STATE.SHOW;
        StartCoroutine(StartDelay(DelayTime));
	}
	
	// Update is called once per frame
	void Update () {

        if (IsDelay) return;
        
        if (IsFade)
        {
            switch (state)
            {
                case STATE.SHOW:
                    StartCoroutine(StartFadeIn(Fadein));
                    break;

                case STATE.HIDE:
                    StartCoroutine(StartFadeOut(FadeOut));
                    break;
            }
            // Clearing state straight after starting the coroutine stops later frames from
            // starting the same fade again while it is still running.
            state = STATE.NONE;

        }

        if (!IsFade)
        {
            // Vertical limits are measured from the parent's y (0 without a parent), while
            // horizontal limits compare against absolute world x.
            float moveValue = (transform.parent ? transform.parent.position.y : 0.0f) + EndPos;
            switch (MoveType)
            {
                case MOVE_DIR.LEFT: if (transform.position.x < EndPos) { IsFade = true; state = STATE.HIDE; } break;
                case MOVE_DIR.RIGHT: if (transform.position.x > EndPos) { IsFade = true; state = STATE.HIDE; } break;
                case MOVE_DIR.UP: if (transform.position.y > moveValue) { IsFade = true; state = STATE.HIDE; } break;
                case MOVE_DIR.DOWN: if (transform.position.y < moveValue) { IsFade = true; state = STATE.HIDE; } break;
            }
        }
        
        // Translate runs every frame once the delay is over, including during fades.
        transform.Translate(MoveDir * Time.deltaTime * Speed);
    }

    private IEnumerator StartFadeIn(float t)
    {
        // Alpha rises 0.1 per step. With Opacity 1 and Fadein 0.05 that is 10 steps, about half a
        // second, after which alpha is set exactly to Opacity.
        while (Sprite.color.a < Opacity)
        {
            Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, Sprite.color.a + 0.1f);
            yield return new WaitForSeconds(t);
        }
        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, Opacity);

        IsFade = false;

    }

    private IEnumerator StartFadeOut(float t)
    {
        while (Sprite.color.a > 0)
        {
            Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, Sprite.color.a - 0.1f);
            yield return new WaitForSeconds(t);
        }

        // Random.Range on floats returns a value from 0 to MoveRange. With MoveRange 100 the
        // offset falls between -50 and +50.
        float posOff = 0.0f;
        if (MoveRange > 0)
            posOff = Random.Range(0, MoveRange) - (MoveRange * 0.5f);


        // Respawn positions follow the parent's y, so the loop stays in step with a moving parent;
        // without a parent, y is counted from 0.
        float NewPos = 0.0f;
        if(transform.parent)
        {
            NewPos = transform.parent.position.y;
        }

        switch (MoveType)
        {
            case MOVE_DIR.LEFT: transform.position = new Vector3(StartPos, NewPos + OldPos + posOff, transform.position.z); break;
            case MOVE_DIR.RIGHT: transform.position = new Vector3(StartPos, NewPos + OldPos + posOff, transform.position.z); break;
            case MOVE_DIR.UP: transform.position = new Vector3(OldPos + posOff, NewPos + StartPos, transform.position.z); break;
            case MOVE_DIR.DOWN: transform.position = new Vector3(OldPos + posOff, NewPos + StartPos, transform.position.z); break;
        }
        
        IsFade = true;
        state = STATE.SHOW;

        StartCoroutine(StartDelay(DelayTime));
    }

    private IEnumerator StartDelay(float t)
    {
        IsDelay = true;
        yield return new WaitForSeconds(t);
        IsDelay = false;
    }
}
