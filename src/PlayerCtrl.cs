/*
 * Drives the player's bouncing vertical motion, tilt or arrow-key steering, tube placement on tap,
 * death, and timed item effects. Update turns input into a horizontal offset, and FixedUpdate's
 * Move applies that offset together with the vertical step, so the two share m_TubeOffet. A jump
 * phase moves toward negative y with a shrinking step until the step reaches zero, then a fall
 * phase moves toward positive y with a growing step. PushJump and PushDrop switch between the two
 * phases. Awake must find DataCtrl, UIEventCtrl and EnergyCtrl before Start uses them.
 */
using UnityEngine;
using System.Collections;

public class PlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// Gameplay mode: RemoveItem clears BOOSTER, and DEAD stops input and screen wrapping.
    /// </summary>
    public enum STATE
    {
        NONE,
        BOOSTER,
        GOD,
        DEAD,
    };

    /// <summary>
    /// ChangeAni casts these values to int and uses them as indexes into the sprite's animation
    /// list, so their order must match that list.
    /// </summary>
    public enum PLAYER_STATE
    {
        NORMAL,
        JUMP,
        BOOSTER,
        DEAD,
    }

    public enum ITEM_STATE
    {
        REVERSEMOVE,
        SIZEUP,
        SIZEDOWN,
        HALFMOVE
    }

    public UIEventCtrl EventCtrl;

    public GameObject Tube;
    public STATE PlayState;

    public exSprite Player;

    public bool IsDownMove = false;
    /// <summary>
    /// PushJump and PushDrop set this flag; ChangeAni only plays an animation while it is true and
    /// clears it afterwards.
    /// </summary>
    bool IsAniChange;

    /// <summary>
    /// Vertical distance moved in each FixedUpdate step; it shrinks while jumping and grows while
    /// falling.
    /// </summary>
    float CurrHeight;
    /// <summary>
    /// Copies of Height and Speed taken in Awake, which ResetState restores after a doubled
    /// life-saving jump.
    /// </summary>
    float BackupHeight;
    float BackupSpeed;

    public bool IsPlay = true;

    public float Speed = 6.0f;

    public float IosPitch = 5.0f;
    public float AndroidPitch = 5.0f;
    public float EditPitch = 5.0f;

    public float Height = 10.0f;

    float Pitch = 5.0f;
    int MoveDir = 1;

    /// <summary>
    /// InputCheck writes this offset in Update and Move applies it in FixedUpdate.
    /// </summary>
    float m_TubeOffet = 0;

    /// <summary>
    /// The y position recorded at each jump's turning point; Move only reports distance while the
    /// player is below it.
    /// </summary>
    float Height_Y = 100;

    DataCtrl m_dataCtrl;
    EnergyCtrl m_EnergyCtrl;

    public bool m_IsReverseMove = false;
    public bool m_IsHalfMove = false;
    public bool m_IsBig = false;
    public bool m_IsSmall = false;

    bool m_IsAttachCam = true;

    /// <summary>
    /// Coroutine name of the most recently used timed item, kept so UseItem can stop and restart
    /// that coroutine.
    /// </summary>
    string m_useItemName = string.Empty;

    /// <summary>
    /// Cleared for one second after a life-saving bounce so the same background contact does not
    /// trigger again.
    /// </summary>
    private bool m_IsActiveTrig = true;

    private void Awake()
    {
        PlayState = STATE.NONE;

        // Saved before any item changes them, so ResetState can return to these values.
        BackupSpeed = Speed;
        BackupHeight = Height;

        m_dataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;
        EventCtrl = FindObjectOfType(typeof(UIEventCtrl)) as UIEventCtrl;
        m_EnergyCtrl = FindObjectOfType(typeof(EnergyCtrl)) as EnergyCtrl;
    }

    // Use this for initialization
    void Start()
    {
        // Tilt sensitivity is chosen per platform, and InputCheck reads Pitch every frame.
        if (Application.platform == RuntimePlatform.Android)
        {
            Pitch = AndroidPitch;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Pitch = IosPitch;
        }
        else
        {
            Pitch = EditPitch;
        }

        // The player starts in the fall phase with a zero step.
        PushDrop();

        // EnergyCtrl is given this player before its gauge starts.
        m_EnergyCtrl.SetPlayer(this);
        m_EnergyCtrl.InitGage();
        m_EnergyCtrl.StartGage();
    }

    // Update is called once per frame
    void Update()
    {
        // Input stops on death, but Move keeps running so the body can fall.
        if (PlayState == STATE.DEAD)
        {
            return;
        }
        InputCheck();
    }

    void FixedUpdate()
    {
        if (!IsPlay)
        {
            return;
        }
        Move();
    }

    void Move()
    {
        if (IsDownMove)
        {
            // At a jump's turning point the player switches to falling, drops any booster,
            // restores speed and height, and records this y as Height_Y. The subtraction below
            // still runs in this step, so the fall starts with a step slightly below zero.
            if (CurrHeight <= 0)
            {
                IsDownMove = false;
                IsAniChange = true;
                MoveDir = 1;

                RemoveItem();
                ResetState();
                Height_Y = transform.position.y;
            }
            // With a Height of 10 and a Speed of 6, the step reaches zero after about 1.7 seconds.
            CurrHeight -= Time.deltaTime * Speed;

            // Distance is reported as a fifth of the current step, truncated: a step of 9 gives 1.
            if (Height_Y > transform.position.y)
            {
                m_dataCtrl.UpdateMoveDistance((int)(CurrHeight * 0.2f));
            }

            Vector3 camPos = Camera.mainCamera.transform.position;
            // The camera follows only downward in y, and only once the player is below zero.
            if (transform.position.y < 0)
            {
                if (camPos.y > transform.position.y)
                {
                    Camera.mainCamera.transform.position = new Vector3(camPos.x, transform.position.y, camPos.z);
                }
            }
        }
        else
        {
            // Falling grows the step 1.5 times as fast as jumping shrinks it; with Speed 6 it
            // grows by 9 per second.
            CurrHeight += Time.deltaTime * (Speed + (Speed * 0.5f));

            if (PlayState == STATE.DEAD)
            {
                // After death the camera follows the falling body by half the step until DetachCam
                // clears m_IsAttachCam.
                if (m_IsAttachCam)
                {
                    Vector3 camPos = Camera.mainCamera.transform.position;
                    Camera.mainCamera.transform.position = new Vector3(camPos.x, camPos.y + (CurrHeight * 0.5f), camPos.z);
                }
            }
        }

        transform.Translate(m_TubeOffet, (MoveDir * CurrHeight), 0);

        // A dead player is not wrapped and can leave the screen.
        if (PlayState == STATE.DEAD)
        {
            return;
        }

        // The player wraps to the opposite side when x passes 280 or -280.
        if (transform.position.x > 280)
        {
            transform.position = new Vector3(-280, transform.position.y, transform.position.z);
        }
        else if (transform.position.x < -280)
        {
            transform.position = new Vector3(280, transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// Restores Speed and Height from the Awake backups; the normal animation only plays if a
    /// change is pending.
    /// </summary>
    public void ResetState()
    {
        Speed = BackupSpeed;
        Height = BackupHeight;

        ChangeAni((int)PLAYER_STATE.NORMAL);
    }

    /// <summary>
    /// Starts a jump phase with a step of Height toward negative y.
    /// </summary>
    public void PushJump()
    {
        CurrHeight = Height;
        MoveDir = -1;
        IsDownMove = true;
        IsAniChange = true;
    }

    /// <summary>
    /// Starts a fall phase from a zero step toward positive y.
    /// </summary>
    public void PushDrop()
    {
        CurrHeight = 0;
        MoveDir = 1;
        IsDownMove = false;
        IsAniChange = true;
    }

    public void Dead()
    {
        if (PlayState == STATE.DEAD)
        {
            return;
        }

        m_EnergyCtrl.StopGage();

        // A held energy item saves the player when the gauge is empty: the item is spent and
        // saved, its icon is removed, the gauge restarts, and death is skipped.
        if (m_dataCtrl.PlayerEnergy)
        {
            if (m_EnergyCtrl.IsEmpty())
            {
                m_dataCtrl.PlayerEnergy = false;
                m_dataCtrl.SaveGameData();
                EventCtrl.RemoveIcon("EnergyItem", true);
                m_EnergyCtrl.InitGage();
                m_EnergyCtrl.StartGage();
                return;
            }
        }

        RemoveItem();
        // PushDrop also sets the animation flag, so the death animation below plays.
        PushDrop();

        PlayState = STATE.DEAD;

        ChangeAni((int)PLAYER_STATE.DEAD);

        // Disabling the collider stops further trigger hits on the body.
        Collider coll = transform.GetComponent<Collider>();
        coll.enabled = false;

        EventCtrl.CallBGColorChange();
        EventCtrl.CallGameOver(0);

        StartCoroutine(DetachCam(3f));

        UpdateScore();
    }

    private void UpdateScore()
    {
        m_dataCtrl.RenewalDistance();
        m_dataCtrl.UpdateCoinCount();

        m_dataCtrl.SaveGameData();
    }

    /// <summary>
    /// The camera keeps following the dead body for delay seconds.
    /// </summary>
    IEnumerator DetachCam(float delay)
    {
        yield return new WaitForSeconds(delay);
        m_IsAttachCam = false;
    }

    /// <summary>
    /// Clears only the booster state, leaving other states as they are; booster children are
    /// detached from the player before they are removed.
    /// </summary>
    void RemoveItem()
    {
        switch (PlayState)
        {
            case STATE.BOOSTER:
                {
                    BoostItemCtrl item = gameObject.GetComponentInChildren<BoostItemCtrl>();
                    if (item != null)
                    {
                        item.transform.parent = null;
                        item.Remove();
                    }
                    BoostItem2Ctrl turbo = gameObject.GetComponentInChildren<BoostItem2Ctrl>();
                    if (turbo != null)
                    {
                        turbo.transform.parent = null;
                        turbo.Remove();
                    }
                    PlayState = STATE.NONE;
                }
                break;
        }
    }

    /// <summary>
    /// Plays the animation at index in the sprite's list, but only when PushJump or PushDrop has
    /// set IsAniChange.
    /// </summary>
    public void ChangeAni(int index)
    {
        if (!IsAniChange)
        {
            return;
        }
        Player.spanim.Play(Player.spanim.animations[index].name);
        IsAniChange = false;
    }
    void OnTriggerEnter(Collider other)
    {
        // Triggers are ignored during the ColliderActive window.
        if (!m_IsActiveTrig)
        {
            return;
        }
        if (other.tag == "BG")
        {
            // A held life item turns a background hit into a jump of twice Height instead of
            // death, and the item is spent and saved. Height returns to its backup through
            // ResetState at the jump's turning point.
            if (m_dataCtrl.PlayerLife)
            {
                if (PlayState == STATE.DEAD)
                {
                    return;
                }
                m_dataCtrl.PlayerLife = false;
                m_dataCtrl.SaveGameData();

                EventCtrl.RemoveIcon("LifeItem", true);

                Height *= 2;
                PushJump();
                ChangeAni((int)PLAYER_STATE.JUMP);

                StartCoroutine(ColliderActive(1));
            }
            else
            {
                Dead();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    void InputCheck()
    {
        m_TubeOffet = 0;

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            // Editor input uses 70% of Pitch.
            m_TubeOffet = Input.GetAxis("Horizontal") * Time.deltaTime * (Pitch * 0.7f);
        }
        else
        {
            m_TubeOffet = Input.acceleration.x * Time.deltaTime * Pitch;
        }

        // Reverse and half-move items stack, so with both active the offset is minus half its
        // normal value.
        if (m_IsReverseMove)
        {
            m_TubeOffet *= -1;
        }

        if (m_IsHalfMove)
        {
            m_TubeOffet *= 0.5f;
        }

        // A release anywhere except the top tenth of the screen, or the space key, places a tube;
        // mouse y is measured from the bottom.
        if ((Input.GetMouseButtonUp(0) && Input.mousePosition.y < (Screen.height * 0.9f)) || Input.GetKeyUp(KeyCode.Space))
        {
            // Each tube costs one silver coin, and nothing is placed if it cannot be paid.
            bool ischarge = m_dataCtrl.UseSilverCoin(1);

            if (!ischarge)
            {
                return;
            }

            GameObject obj = Instantiate(Tube) as GameObject;

            float offsetX = 0;
            // The tube goes 80 units toward the side the player is steering to (left when the
            // offset is zero) and 5 units higher in y.
            if (m_TubeOffet > 0)
            {
                offsetX = 80;
            }
            else
            {
                offsetX = -80;
            }
            obj.transform.position = new Vector3(transform.position.x + offsetX, transform.position.y + 5, obj.transform.position.z);
        }
    }

    /// <summary>
    /// Starts a timed item effect by coroutine name. Taking the same item again while it runs stops
    /// the old coroutine, so the timer restarts from time. Only the latest name is kept, so a
    /// different item's coroutine keeps running.
    /// </summary>
    public void UseItem(ITEM_STATE state, float time)
    {
        if ((state == ITEM_STATE.REVERSEMOVE && m_useItemName == "ReverseMove") ||
            (state == ITEM_STATE.SIZEUP && m_useItemName == "ChangeBigSize") ||
            (state == ITEM_STATE.SIZEDOWN && m_useItemName == "ChangeMiniSize") ||
            (state == ITEM_STATE.HALFMOVE && m_useItemName == "HalfMove"))
        {
            StopCoroutine(m_useItemName);
        }
        switch (state)
        {
            case ITEM_STATE.REVERSEMOVE:
                m_useItemName = "ReverseMove";
                StartCoroutine("ReverseMove", time);
                break;

            case ITEM_STATE.SIZEUP:
                m_useItemName = "ChangeBigSize";
                StartCoroutine("ChangeBigSize", time);
                break;

            case ITEM_STATE.SIZEDOWN:
                m_useItemName = "ChangeMiniSize";
                StartCoroutine("ChangeMiniSize", time);
                break;

            case ITEM_STATE.HALFMOVE:
                m_useItemName = "HalfMove";
                StartCoroutine("HalfMove", time);
                break;
        }
    }

    IEnumerator ReverseMove(float time)
    {
        m_IsReverseMove = true;
        yield return new WaitForSeconds(time);
        m_IsReverseMove = false;
    }

    IEnumerator HalfMove(float time)
    {
        m_IsHalfMove = true;
        yield return new WaitForSeconds(time);
        m_IsHalfMove = false;
    }

    /// <summary>
    /// Grows to scale 2 and waits for that to finish before timing starts, then begins shrinking
    /// back to 1 without waiting.
    /// </summary>
    IEnumerator ChangeBigSize(float time)
    {
        m_IsBig = true;
        yield return StartCoroutine(ScaleAnimation(2.0f));
        yield return new WaitForSeconds(time);
        m_IsBig = false;
        StartCoroutine(ScaleAnimation(1.0f));
    }

    /// <summary>
    /// Shrinks to 0.4 first, then follows the same pattern as ChangeBigSize.
    /// </summary>
    IEnumerator ChangeMiniSize(float time)
    {
        m_IsSmall = true;
        yield return StartCoroutine(ScaleAnimation(0.4f));
        yield return new WaitForSeconds(time);
        m_IsSmall = false;
        StartCoroutine(ScaleAnimation(1.0f));
    }

    /// <summary>
    /// Steps the uniform scale by 0.05 every 0.05 seconds toward endsize, then snaps it exactly to
    /// endsize. Going from 1 to 2 takes 20 steps, about one second; going from 1 to 0.4 takes 12
    /// steps.
    /// </summary>
    IEnumerator ScaleAnimation(float endsize)
    {
        int dir = 1;
        if(transform.localScale.x > endsize)
        {
            dir = -1;
        }
        while(true)
        {
            transform.localScale += new Vector3(dir * 0.05f, dir * 0.05f, dir * 0.05f);

            if (dir == 1)
            {
                if (transform.localScale.x >= endsize)
                {
                    break;
                }
            }
            if (dir == -1)
            {
                if (transform.localScale.x <= endsize)
                {
                    break;
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
        transform.localScale = new Vector3(endsize, endsize, endsize);
    }
    /// <summary>
    /// Blocks OnTriggerEnter for time seconds.
    /// </summary>
    IEnumerator ColliderActive(float time)
    {
        m_IsActiveTrig = false;
        yield return new WaitForSeconds(time);
        m_IsActiveTrig = true;
    }
}
