/*
 * Turns a touched coin box into a coin shower. The touched box spawns a hit effect, clones itself
 * under the player and deactivates. The clone hides its sprite and tints the scene's "Background"
 * sprite toward BGColor. It drops Count coins, one every LoopTime, then blends the background back
 * to its old colour and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class CoinBoxCtrl : MonoBehaviour {
    public GameObject BG;

    public GameObject CoinItem;
    public int Count;
    public float MinPos;
    public float MaxPos;
    public float StartPos;
    public float LoopTime;

    public GameObject HitEffect;

    public Color BGColor;

    private exSprite m_Sprite;
    private bool m_Action = false;

    private exSprite m_BGSprite;
    private Color m_OldColor;


	// Use this for initialization
	void Start () {
        m_Sprite = GetComponent<exSprite> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        // Resetting on reactivation lets a reused box trigger again. The clone also resets here
        // during Instantiate.
        m_Action = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player") return;

        if (m_Action) return;

        GameObject obj = GameObject.Instantiate(HitEffect) as GameObject;
        obj.transform.position = this.transform.position;
        m_Action = true;
        GameObject gameobj = GameObject.Instantiate(this.gameObject) as GameObject;
        CoinBoxCtrl itemctrl = gameobj.GetComponent<CoinBoxCtrl>();

        if (itemctrl != null)
        {
            itemctrl.BG = BG;
            gameobj.transform.parent = other.gameObject.transform;
            // StartDopItems runs before the clone's Start, which is why it fetches the sprite
            // itself.
            itemctrl.StartDopItems();
        }
        this.gameObject.SetActive(false);
    }

    void OnTriggerStay(Collider other)
    {
    
    }

    void OnTriggerExit(Collider other)
    {
    
    }

    public void StartDopItems()
    {
        SoundCtrl.PlaySound(12);
        SoundCtrl.PlaySound(10);
        if (m_Sprite == null)
        {
            m_Sprite = GetComponent<exSprite>();
        }
        m_Sprite.enabled = false;

        // Only a BG-tagged object named "Background" is tinted, and its colour is saved so it can
        // be restored later.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("BG");
        foreach (GameObject obj in objs) {
            if (obj.name == "Background")
            {
                m_BGSprite = obj.GetComponent<exSprite>();
                break;
            }
        }

        m_OldColor = m_BGSprite.color;


        StartCoroutine(BlendColor(BGColor));
        StartCoroutine(DropItems());
    }

    IEnumerator DropItems()
    {
        int i = 0;
        while (i < Count)
        {
            // For example, with MinPos -200, MaxPos 200 and StartPos 500, each coin drops at a
            // random x in that span, 500 above the BG. It is parented to BG so it moves with it.
            float x = Random.Range(MinPos, MaxPos);
            float y = BG.transform.position.y + StartPos;

            GameObject obj = GameObject.Instantiate(CoinItem) as GameObject;

            obj.transform.parent = BG.transform;
            obj.transform.position = new Vector3(x, y, -100.0f);

            yield return new WaitForSeconds(LoopTime);
            i++;
        }
        // Waiting for the return blend keeps this object alive until the tint has been restored.
        yield return StartCoroutine(BlendColor(m_OldColor));
        DestroyObject(this.gameObject);
    }


    /// <summary>
    /// Lerps r, g and b from the colour at call time in steps of 0.01, each waiting at least 0.01
    /// s: about 99 steps, or one second at best. Alpha is left unchanged.
    /// </summary>
    IEnumerator BlendColor(Color TargetColor)
    {
        float value = 0.01f;
        float oldR = m_BGSprite.color.r;
        float oldG = m_BGSprite.color.g;
        float oldB = m_BGSprite.color.b;

        while (value < 1.0f)
        {
            float r = Mathf.Lerp(oldR, TargetColor.r, value);
            float g = Mathf.Lerp(oldG, TargetColor.g, value);
            float b = Mathf.Lerp(oldB, TargetColor.b, value);
            
            
            m_BGSprite.color = new Color(r, g, b, m_BGSprite.color.a);
            value += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
    }
}
