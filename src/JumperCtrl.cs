/*
 * Acts as a springboard pad that launches the player once when touched. It fires only if the
 * player is in NONE or GOD state, is not moving down, and is at or below the pad's height. It
 * then plays a sound, turns off its collider so it cannot fire again, plays its animation and
 * passes Speed and Height to the player's jump. OnEnable restores the sprite and collider so a
 * reused pad works again.
 */
using UnityEngine;
using System.Collections;

public class JumperCtrl : MonoBehaviour 
{
    public float Speed;
	public float Height;
    public int SoundIndex;

    private PlayerCtrl m_Actor;
    private exSprite m_Sprite;
	
	
	// Use this for initialization
	void Start () 
	{
        name = "JumperItem";
        
        // 타겟으로 삼을 PLAYER 객체를 생성
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if(player == null)
        {
            Debug.LogError("Player가 없습니다.");
        }

        m_Actor = player.GetComponent<PlayerCtrl>();
        
        m_Sprite = GetComponent<exSprite>();
    }
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	private void OnEnable()
	{
		// m_Sprite is only set in Start, so an OnEnable that runs before Start does nothing.
		if(m_Sprite == null)
			return;

		m_Sprite.spanim.SetDefaultSprite();
		m_Sprite.color = Color.white;
        GetComponent<Collider>().enabled = true;
	}

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player")
            return;

        if(m_Actor.PlayState != PlayerCtrl.STATE.NONE && m_Actor.PlayState != PlayerCtrl.STATE.GOD)
            return;

        if(m_Actor.IsDownMove || m_Actor.transform.position.y > transform.position.y)
            return;
        
        SoundCtrl.PlaySound(SoundIndex);

        GetComponent<Collider>().enabled = false;
        m_Sprite.spanim.PlayDefault();

        // Speed and Height are set before PushJump so the jump uses this pad's values.
        m_Actor.Speed = Speed;
		m_Actor.Height = Height;
        m_Actor.PushJump();

        m_Actor.ChangeAni((int)PlayerCtrl.PLAYER_STATE.JUMP);
    }
    
    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    IEnumerator Remove()
    {
        exSprite sprite = GetComponent<exSprite>();

        // Alpha drops by 0.1 every 0.1 seconds, so a fully opaque sprite fades out in about ten
        // steps, roughly one second.
        while(sprite.color.a > 0.0f)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.1f);
            yield return new WaitForSeconds(0.1f);
        }

        gameObject.SetActive(false);
    }
}
