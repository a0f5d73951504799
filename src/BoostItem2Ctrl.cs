/*
 * Turns a touched booster pickup into a boost on the player. On the first touch while the player
 * is in NONE state, it spawns a hit effect and clones itself. It strips RandomItemMove from the
 * clone and makes the clone the booster visual, 70 units above the player. It then sets the
 * player's boost state, speed, height and jump, and deactivates itself. Remove, called on the
 * attached clone, lets it float away and destroys it after 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class BoostItem2Ctrl : MonoBehaviour {
    public float Height;
    public float Speed;

    public GameObject HitEffect;

    private GameObject m_Player;
    private PlayerCtrl m_playerctrl;

    private exSprite m_Sprite;

    private bool m_UpMove = false;

    public GameObject[] Booster;

    public bool Action;


	// Use this for initialization
	void Start () {
        name = "Booster2";

        m_Player = GameObject.FindGameObjectWithTag("Player");
        if (m_Player == null)
        {
            Debug.LogError("Player가 없습니다.");
        }

        m_playerctrl = m_Player.GetComponent<PlayerCtrl>();
        m_Sprite = GetComponent<exSprite>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!m_UpMove) return;

        transform.Translate(0.0f, Time.deltaTime * 100.0f, 0.0f);
    }

    /// <summary>
    /// Resetting the flags on reactivation lets a reused pickup work again. The clone also passes
    /// through here during Instantiate, before BoostOn sets Action again.
    /// </summary>
    void OnEnable()
    {
        Action = false;
        m_UpMove = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player") return;

        if (m_playerctrl == null) return;

        // If the player is not in NONE state, the pickup is only hidden and no effect is applied.
        if (m_playerctrl.PlayState != PlayerCtrl.STATE.NONE)
        {
            gameObject.SetActive(false);
            return;
        }

        if (Action) return;

        Action = true;

        GameObject obj = GameObject.Instantiate(HitEffect) as GameObject;
        obj.transform.position = this.transform.position;

        // The clone, not this object, becomes the attached booster, because this object is
        // deactivated below.
        GameObject obj2 = GameObject.Instantiate(this.gameObject, this.transform.position, this.transform.rotation) as GameObject;

        RandomItemMove moveeffect = obj2.GetComponent<RandomItemMove>();
        if (moveeffect != null) Destroy(moveeffect);

        BoostItem2Ctrl boost = obj2.GetComponent<BoostItem2Ctrl>();
        if (boost != null)
        {
            // BoostOn runs before the clone's Start, which is why BoostOn fetches the sprite
            // itself.
            boost.BoostOn();
            boost.StartEffect();

            obj2.transform.parent = m_Player.transform;
            obj2.transform.position = obj2.transform.parent.position + new Vector3(0.0f, 70.0f, 0.0f);


            m_playerctrl.PlayState = PlayerCtrl.STATE.BOOSTER;
            m_playerctrl.Speed = Speed;
            m_playerctrl.Height = Height;
            m_playerctrl.PushJump();
            m_playerctrl.ChangeAni((int)PlayerCtrl.PLAYER_STATE.BOOSTER);

            this.gameObject.SetActive(false);
        }
    }

    void OnTriggerStay(Collider other)
    {

    }

    void OnTriggerExit(Collider other)
    {

    }

    public void BoostOn()
    {
        // Hides the pickup sprite and shows the Booster child objects in its place.
        Action = true;

        if (m_Sprite == null)
        {
            m_Sprite = GetComponent<exSprite>();
        }
        m_Sprite.enabled = false;

        foreach (GameObject booster in Booster)
        {
            booster.SetActive(true);
        }
    }

    public void StartEffect()
    {
        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        particle.playbackSpeed = 7.7f;
        particle.Play();

        SoundCtrl.PlaySound(7);
    }

    public void Remove()
    {
        // After this, Update moves the object up 100 units per second until RemoveTime destroys
        // it.
        m_UpMove = true;

        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        particle.Stop();

        StartCoroutine(RemoveTime(3.0f));
    }

    IEnumerator RemoveTime(float time)
    {
        yield return new WaitForSeconds(time);
        DestroyObject(gameObject);
    }
}
