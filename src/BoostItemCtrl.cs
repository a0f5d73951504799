/*
 * Turns a touched booster pickup into a boost. On the first touch while the player is in NONE
 * state, it spawns a hit effect, starts particles and sound, and plays its animation. It then
 * attaches itself 70 units above the player and sets the player's boost state, speed, height and
 * jump. Remove later lets it float upward and destroys it after 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class BoostItemCtrl : MonoBehaviour {

    public float Height;
    public float Speed;

    public GameObject HItEffect;

    private GameObject m_Player;
    private PlayerCtrl m_playerctrl;

    private exSprite m_Sprite;

    private bool m_UpMove = false;

    public bool Action;

	// Use this for initialization
	void Start () {
        name = "Booster";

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

        transform.Translate (0.0f, Time.deltaTime * 100.0f, 0.0f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player") return;

        if (m_playerctrl == null) return;

        // If the player is already in another state, the pickup is destroyed with no effect.
        if (m_playerctrl.PlayState != PlayerCtrl.STATE.NONE)
        {
            DestroyObject(this.gameObject);
            return;
        }

        if (Action) return;

        // Action stays set, so the attached pickup never fires again.
        Action = true;


        GameObject obj = GameObject.Instantiate(HItEffect) as GameObject;
        obj.transform.position = this.transform.position;


        StartEffect();

        m_Sprite.spanim.Play("Ani_Booster");

        this.transform.parent = m_Player.transform;
        this.transform.position = this.transform.parent.position + new Vector3(0.0f, 70.0f, 0.0f);

        m_playerctrl.PlayState = PlayerCtrl.STATE.BOOSTER;
        m_playerctrl.Speed = Speed;
        m_playerctrl.Height = Height;
        m_playerctrl.PushJump();
        m_playerctrl.ChangeAni((int)PlayerCtrl.PLAYER_STATE.BOOSTER);
    }

    void OnTriggerStay(Collider other)
    {
    
    }

    void OnTriggerExit(Collider other)
    {
    
    }

    void StartEffect()
    {
        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        particle.playbackSpeed = 7.7f;
        particle.Play();

        SoundCtrl.PlaySound(7);
    }

    public void Remove()
    {
        // After this, Update lifts the object 100 units per second until RemoveTime destroys it 3
        // seconds later.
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
