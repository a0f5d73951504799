/*
 * Turns a touched pickup into a timed player effect. The first touch by the Player-tagged collider
 * spawns a hit effect, plays a sound and maps Type onto a PlayerCtrl item state, with Time as its
 * duration. The pickup then moves to the screen centre under the camera, where it swells, fades
 * and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class BaseRandomItemCtrl : MonoBehaviour {
    public enum ITEMTYPE {
        REVERSEMOVE,
        BIGSIZE,
        MINISIZE,
        HALFMOVE,
    }

    public ITEMTYPE Type;
    /// <summary>
    /// Inside this class the field name hides UnityEngine.Time, which is why the code below writes
    /// this.Time.
    /// </summary>
    public float Time;

    public GameObject HitEffect;

    private bool m_Action = false;

    public int SoundIndex = 12;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player") return;

        // m_Action makes the pickup fire only once, even if the trigger is entered again during
        // its animation.
        if (m_Action) return;

        m_Action = true;

        GameObject obj = GameObject.Instantiate(HitEffect) as GameObject;
        obj.transform.position = this.transform.position;

        PlayerCtrl mCtrl = other.gameObject.GetComponent<PlayerCtrl>();


        SoundCtrl.PlaySound(SoundIndex);

        switch (Type)
        {
            case ITEMTYPE.REVERSEMOVE: mCtrl.UseItem(PlayerCtrl.ITEM_STATE.REVERSEMOVE, this.Time); break;
            case ITEMTYPE.BIGSIZE: mCtrl.UseItem(PlayerCtrl.ITEM_STATE.SIZEUP, this.Time); break;
            case ITEMTYPE.MINISIZE: mCtrl.UseItem(PlayerCtrl.ITEM_STATE.SIZEDOWN, this.Time); break;
            case ITEMTYPE.HALFMOVE: mCtrl.UseItem(PlayerCtrl.ITEM_STATE.HALFMOVE, this.Time); break;
        }

        // Parenting to the camera keeps the centred pickup on screen while the camera moves.
        this.transform.parent = Camera.mainCamera.transform;
        this.transform.position = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, Camera.mainCamera.nearClipPlane));

        StartCoroutine(ScaleAnimation(5.0f));
    }

    void OnTriggerStay(Collider other)
    {
    
    }

    void OnTriggerExit(Collider other)
    {
    
    }

    /// <summary>
    /// Steps the scale by 0.25 toward endsize, lowering alpha by 0.01 each step and waiting at
    /// least 0.01 s. Going from scale 1 to 5 takes 16 steps; the last step breaks out before its
    /// fade, so alpha drops by 0.15 in total.
    /// </summary>
    private IEnumerator ScaleAnimation(float endsize)
    {
        int dir = 1;
        if (this.transform.localScale.x > endsize) dir = -1;

        exSprite sprite = GetComponent<exSprite>();

        while(true)
        {
            this.transform.localScale += new Vector3(dir * 0.25f, dir * 0.25f, dir * 0.25f);
            if (dir == 1)
            {
                if (this.transform.localScale.x >= endsize) break;
                
            }
            if (dir == -1)
            {
                if (this.transform.localScale.x <= endsize) break;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.01f);
            yield return new WaitForSeconds(0.01f);
        }
        this.transform.localScale = new Vector3(endsize, endsize, endsize);

        DestroyObject(this.gameObject);
    }
}
