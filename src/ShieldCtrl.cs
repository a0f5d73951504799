/*
 * Turns a shield pickup into a shield on the player. Contact from the player or an enemy, while
 * the player is in state NONE, spawns a hit effect, clones the pickup onto the player, sets the
 * player to GOD and hides the pickup. The clone pulses its scale. With State NONE it starts
 * blinking after BlinkTime and is removed after LifeTime; with ATTACK it absorbs AttackCount enemy
 * contacts instead. Removal returns the player to NONE.
 */
using UnityEngine;
using System.Collections;

public class ShieldCtrl : MonoBehaviour {

	// Enumerations
	public enum STATE
	{
		NONE = 0,
		ATTACK = 1,
	}
		
	// Public field
	public STATE State;	
	public int AttackCount;	
	public float LifeTime;
	public float ScaleValue = 0.05f;
	public float ScaleMax = 1.3f;
	public float ScaleMin = 1.0f;
	public float ScaleSpeed = 0.1f;
	public float BlinkTime;
	public float BlinkStep;
	public GameObject HitEffect;
	
	// Private field
	private GameObject m_player;
	private PlayerCtrl m_playerCtrl;
	private exSprite m_Sprite;
	private bool m_Action;
	// Use this for initialization
	void Start () 
	{
		name = "Shield";
		
		m_player = GameObject.FindGameObjectWithTag("Player");
		if(m_player == null)
		{
			Debug.LogError("Player가 없습니다.");	
		}
		m_playerCtrl = m_player.GetComponent<PlayerCtrl>();
		
		m_Sprite = this.GetComponent<exSprite>();			
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{
		// OnEnable runs during Instantiate, before StartScaleAni sets the flag again on the clone.
		m_Action = false;	
	}	
	
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag != "Player" && other.tag != "Enemy")
			return;
		// An attached ATTACK shield counts enemy contacts, and every other contact on an attached
		// shield is ignored.
		if(m_Action == true  && State == STATE.ATTACK && other.tag == "Enemy")
		{
			AttackEnemy(other.gameObject);
			return;
		}
		if(m_Action == true)
		{
			return;	
		}

		if(State == STATE.NONE)
		{	
			AddShield(true);
		}
		else
		{
			AddShield(false);
		}
	}
	
	void OnTriggerStay(Collider other) 
	{
		
	}
		
	void OnTriggerExit(Collider other) 
	{
		
	}

	void AddShield(bool life)
	{
		if(m_playerCtrl.PlayState != PlayerCtrl.STATE.NONE)
		{
			this.gameObject.SetActive(false);
			return;	
		}
		GameObject effect = Instantiate(HitEffect) as GameObject;
		effect.transform.position = this.transform.position;
		
		
		m_Action = true;		
		GameObject obj = Instantiate(this.gameObject) as GameObject;		
		
		// Removes the pickup's movement so the clone stays with the player.
		RandomItemMove itemmove = obj.GetComponent<RandomItemMove>();
		if(itemmove != null)
			Destroy(itemmove);
		
		ShieldCtrl t = obj.GetComponent<ShieldCtrl>();
		if(t != null)
		{					
			obj.transform.parent = m_player.transform;
			obj.transform.position = obj.transform.parent.position + new Vector3(0,0, -1.0f);
			obj.transform.localScale = new Vector3(1,1,1);
			m_playerCtrl.PlayState = PlayerCtrl.STATE.GOD;
			t.StartScaleAni();
			if(life == true)
			{
				t.StartBlinkAni();
			}
			this.gameObject.SetActive(false);
		}		
	}	
	
	public void StartScaleAni()
	{
		m_Action = true;
		StartCoroutine(ScaleAnimation());
	}
	
	public void StartBlinkAni()
	{
		StartCoroutine(BlinkRouTine());
		StartCoroutine(LIfeRoutine());			
	}
	
	void AttackEnemy(GameObject enemy)
	{	
		// With AttackCount 3, the third enemy contact removes the shield.
		AttackCount--;
		if(AttackCount > 0)
			return;
		Remove();
	}

	void Remove()
	{
		m_playerCtrl.PlayState = PlayerCtrl.STATE.NONE;	
		this.transform.parent =	null;
		DestroyObject(this.gameObject);
	}
	
	IEnumerator LIfeRoutine()
	{
		yield return new WaitForSeconds(LifeTime);
		Remove();
	}
	
	IEnumerator BlinkRouTine()
	{
		yield return new WaitForSeconds(BlinkTime);
		bool blink = true;
		while(true)
		{
			if(blink == true)
			{
				m_Sprite.enabled = false;
			}
			else
			{
				m_Sprite.enabled = true;	
			}
			blink = !blink;		
			yield return new WaitForSeconds(BlinkStep);
		}
	}
	
	IEnumerator ScaleAnimation()
	{
		float value = ScaleValue;
		while(true)
		{
			// Reverses direction once the scale leaves ScaleMin to ScaleMax, for example after x
			// passes 1.3.
			if(this.transform.localScale.x > ScaleMax || this.transform.localScale.x < ScaleMin)
			{
				value *= -1;	
			}
			this.transform.localScale += new Vector3(value, value, value);
			yield return new WaitForSeconds(ScaleSpeed);			
		}	
	}
}
