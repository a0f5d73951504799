/*
 * A breakable box that a falling player bounces off from lower y and hits otherwise, breaking
 * after Count hits and releasing a random item. OnTriggerEnter decides between a bounce and a hit,
 * and BrokeCheck counts the hits. CreateItem spawns the item and deactivates the box, after which
 * OnEnable restores it for reuse.
 */
using UnityEngine;
using System.Collections;

public class RandomBoxCtrl : MonoBehaviour
{
    public float FadeTime;
    public float EatTime;

    public GameObject HitEffect;

    public GameObject[] Items;

    private bool m_Action = false;
    private exSprite m_Sprite = null;

    public int Count = 5;
    /// <summary>
    /// Hits left before the box breaks; Start and OnEnable reset it from Count.
    /// </summary>
    private int m_Count;

    // Use this for initialization
    void Start()
    {
        m_Sprite = GetComponent<exSprite>();
        m_Count = Count;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Only a box that has already broken is reset; on the first enable, Start sets up the
        // sprite.
        if (m_Action)
        {
            m_Sprite = GetComponent<exSprite>();
            m_Action = false;
            m_Sprite.spanim.SetDefaultSprite();

            m_Sprite.color = Color.white;

            m_Count = Count;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            return;
        }
        if (m_Action)
        {
            return;
        }
        PlayerCtrl ctrl = other.gameObject.GetComponent<PlayerCtrl>();
        // Boosted or dead players pass through without any effect.
        if (ctrl.PlayState != PlayerCtrl.STATE.NONE && ctrl.PlayState != PlayerCtrl.STATE.GOD)
        {
            return;
        }
        // A player in the fall phase at lower y than the box is bounced back into a jump, and no
        // hit is counted.
        if (!ctrl.IsDownMove)
        {
            if (other.gameObject.transform.position.y < transform.position.y)
            {
                ctrl.PushJump();
                ctrl.ChangeAni((int)PlayerCtrl.PLAYER_STATE.JUMP);
                return;
            }
        }

        GameObject obj = Instantiate(HitEffect) as GameObject;
        obj.transform.position = transform.position;

        StartCoroutine(ShakeEffect());

        // Any other contact is a hit; if the box does not break, the player restarts its fall from
        // a zero step.
        if (BrokeCheck())
        {
            m_Action = true;
            m_Sprite.spanim.PlayDefault();

            StartCoroutine(CreateItem());
        }
        else
        {
            ctrl.PushDrop();
            ctrl.ChangeAni((int)PlayerCtrl.PLAYER_STATE.NORMAL);
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// Decrements the counter, so with Count 5 the fifth hit breaks the box. Sound 4 plays on
    /// breaking and sound 3 otherwise.
    /// </summary>
    bool BrokeCheck()
    {
        m_Count--;
        if (m_Count <= 0)
        {
            SoundCtrl.PlaySound(4);
            return true;
        }
        else
        {
            SoundCtrl.PlaySound(3);
            return false;
        }
    }

    void Remove()
    {
        StartCoroutine(FadeOutDead());
    }

    /// <summary>
    /// Lowers alpha by 0.1 every FadeTime seconds, which takes ten steps from full opacity.
    /// </summary>
    IEnumerator FadeOutDead()
    {
        while (m_Sprite.color.a > 0)
        {
            m_Sprite.color = new Color(m_Sprite.color.r, m_Sprite.color.g, m_Sprite.color.b, m_Sprite.color.a - 0.1f);
            yield return new WaitForSeconds(FadeTime);
        }
    }

    /// <summary>
    /// The item's collider stays off for EatTime so the player cannot take it at the spawn point.
    /// RandomItemMove is added if the prefab lacks it.
    /// </summary>
    IEnumerator CreateItem()
    {
        int rnd = Random.Range(0, Items.Length);
        GameObject obj = Instantiate(Items[rnd], transform.position, Quaternion.identity) as GameObject;

        DestroyCtrl dc = obj.GetComponent<DestroyCtrl>();
        if(dc != null)
        {
            dc.IsDestroy = true;
        }

        exSprite sprite = obj.GetComponent<exSprite>();
        sprite.collider.enabled = false;

        if (obj.GetComponent<RandomItemMove>() == null)
        {
            obj.AddComponent<RandomItemMove>();
        }

        yield return new WaitForSeconds(EatTime);
        sprite.collider.enabled = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Tilts the box 10 degrees and moves it 5 units down, swings it to -10 degrees, then moves it
    /// 5 units back and clears the rotation.
    /// </summary>
    IEnumerator ShakeEffect()
    {
        transform.Rotate(new Vector3(0, 0, 1), 10);
        transform.Translate(0, -5 , 0);

        yield return new WaitForSeconds(0.2f);

        transform.Rotate(new Vector3(0, 0, 1), -20);
        yield return new WaitForSeconds(0.2f);

        transform.Translate(0, 5, 0);

        transform.rotation = Quaternion.identity;
    }
}
