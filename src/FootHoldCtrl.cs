/*
 * A platform the player bounces off, optionally patrolling back and forth. Update reverses
 * direction after each MoveDis of travel and turns horizontal movers back at the screen edges,
 * while OnTriggerEnter filters touches, launches the player, plays sounds and wears down counted
 * platforms until DestroyFadeOut hides them. OnEnable stores the first position and direction and
 * restores them on each later activation, so a reused platform restarts in its original state.
 */
using UnityEngine;
using System.Collections;

public class FootHoldCtrl : MonoBehaviour 
{
	/// <summary>
	/// The COUNT kinds vanish after StepCount bounces, the LOW kinds set the player's height to
	/// ActorHeight, and BROKEN gives no bounce and only plays its broken animation.
	/// </summary>
	public enum TYPE
	{
		NORMAL,
		COUNT,
		BROKEN,
		LOW,
		LOW_COUNT
	}

	/// <summary>
	/// Each value names the current direction of travel, and NONE leaves MoveDir at zero.
	/// </summary>
	public enum MOVE_TYPE
	{
		NONE,
		HORIZ_L,
		HORIZ_R,
		VERTI_U,
		VERITI_D
	}
	
	public TYPE FootType;
	public MOVE_TYPE MoveType;
	public int StepCount = 1;
	
	public float Speed;
	public float MoveDis;
	
	public float ActorHeight;
	
	public GameObject Effect;
	public int SoundIndex;

	public bool IsCustom;

	[Range(-1000,1000)]
	public float CustomSpeed;

	[Range(-1000,1000)]
	public float CustomHeight;

	private exSprite Sprite;
	private Vector3 OldPos;
	private Vector3 MoveDir = Vector3.zero;

	private Vector3 m_StartPos;
	private Vector3 m_StartDir;
	private MOVE_TYPE m_StartType;

	private bool m_IsDead;
	private int m_StepCount;

	private bool m_Init;
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_IsDead)
			return;
		
		// OldPos marks the start of the current leg: with MoveDis 100, a HORIZ_L platform becomes
		// HORIZ_R after 100 units of leftward travel.
		if(Vector3.Distance(transform.position, OldPos) >= MoveDis)
		{
			OldPos = transform.position;
			switch(MoveType)
			{
				case MOVE_TYPE.HORIZ_L : MoveType = MOVE_TYPE.HORIZ_R; MoveDir = Vector3.right; break;
				case MOVE_TYPE.HORIZ_R : MoveType = MOVE_TYPE.HORIZ_L;  MoveDir = Vector3.right * -1; break;
				case MOVE_TYPE.VERTI_U : MoveType = MOVE_TYPE.VERITI_D; MoveDir = Vector3.up * -1; break;
				case MOVE_TYPE.VERITI_D : MoveType = MOVE_TYPE.VERTI_U; MoveDir = Vector3.up; break;
			}
		}


		Vector3 p = Camera.mainCamera.WorldToScreenPoint(transform.position);


		// A horizontal mover past the screen edge is sent back inward and starts a new leg from
		// here.
		if(p.x < 0 )
		{
			if(MoveType == MOVE_TYPE.HORIZ_L || MoveType == MOVE_TYPE.HORIZ_R)
			{
				OldPos = transform.position;
				MoveType = MOVE_TYPE.HORIZ_R; 
				MoveDir = Vector3.right;
			}
		}
		if(p.x > Screen.width)
		{
			if(MoveType == MOVE_TYPE.HORIZ_L || MoveType == MOVE_TYPE.HORIZ_R)
			{
				OldPos = transform.position;
				MoveType = MOVE_TYPE.HORIZ_L;  
				MoveDir = Vector3.right * -1;
			}
		}


		transform.Translate(MoveDir * Time.deltaTime * Speed);
		
	}

	void OnTriggerEnter(Collider other)
	{
		if(m_IsDead)
			return;
		if(other.tag != "Player")
			return;

		// A touch is ignored when the player's y is above the platform's, while IsDownMove is set,
		// or unless the state is NONE or GOD.
		if(other.gameObject.transform.position.y > transform.position.y)
			return;

		PlayerCtrl player = other.gameObject.GetComponent<PlayerCtrl>();
		if(player.IsDownMove)
			return;

		if(player.PlayState != PlayerCtrl.STATE.NONE && player.PlayState != PlayerCtrl.STATE.GOD)
			return;

		if(FootType == TYPE.NORMAL || FootType == TYPE.COUNT || FootType == TYPE.LOW || FootType == TYPE.LOW_COUNT)
		{
			if(IsCustom)
			{
				player.Height += CustomHeight;
				player.Speed  += CustomSpeed;
			}

			if(player.m_IsBig)
			{
				EffectCtrl.Instance.CameraShake(0.1f, 5, 10);
			}
			// This overrides any CustomHeight added just above.
			if(FootType == TYPE.LOW || FootType == TYPE.LOW_COUNT)
			{
				player.Height = ActorHeight;				
			}

			
			if(Effect)
			{
				GameObject obj = Instantiate(Effect) as GameObject;
				obj.transform.position = transform.position;
			}
			player.PushJump();
			player.ChangeAni((int)PlayerCtrl.PLAYER_STATE.JUMP);
		}
		
		// A big player on any non-broken platform gets the crash sound instead, and a SoundIndex
		// of -1 plays nothing.
		if(player.m_IsBig && FootType != TYPE.BROKEN)
		{
			SoundCtrl.PlaySound((int)SOUND_INDEX.CRASH);			
		}
		else
		{
			if(SoundIndex != -1)
				SoundCtrl.PlaySound(SoundIndex);
		}

		switch(FootType)
		{
			case TYPE.COUNT :
			case TYPE.LOW_COUNT:
				// StepCount 3 starts the fade on the third bounce.
				m_StepCount--;
				if(m_StepCount <= 0)	
					StartCoroutine(DestroyFadeOut(0.15f));
			break;
			case TYPE.BROKEN :
				Sprite.spanim.Play("FoodHoldBroken");
				break;
		}
		
		
	}
	void OnTriggerStay(Collider other)
	{
		
	}
	
	void OnTriggerExit(Collider other)
	{
		
	}
	
	IEnumerator DestroyFadeOut(float t)
	{
		// Setting this first halts movement and ignores touches during the fade.
		m_IsDead = true;
		
		// At 0.15 s per 0.1 alpha step, the fade takes about 1.5 s before deactivation.
		while(Sprite.color.a > 0)
		{
			Sprite.color = new Color(Sprite.color.r,Sprite.color.g,Sprite.color.b, Sprite.color.a - 0.1f);
			yield return new WaitForSeconds(t);
		}

		gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		
		if(!m_Init)
		{
			m_StartPos = transform.localPosition;
			m_StartDir = MoveDir;
			m_StartType = MoveType;
			m_Init = true;
		}
		else
		{
			transform.localPosition = m_StartPos;
			MoveDir = m_StartDir;
			MoveType = m_StartType;
			
		}
		
		// Derives MoveDir from MoveType, which is how the inspector's direction takes effect on
		// the first activation.
		switch(MoveType)
		{
		case MOVE_TYPE.HORIZ_L : MoveDir = Vector3.right * -1; break;
		case MOVE_TYPE.HORIZ_R : MoveDir = Vector3.right; break;
		case MOVE_TYPE.VERTI_U : MoveDir = Vector3.up; break;
		case MOVE_TYPE.VERITI_D : MoveDir = Vector3.up * -1; break;
		}
		
		OldPos = transform.position;
		m_StepCount = StepCount;
		m_IsDead = false;
		
		// Resetting to the default frame and opaque white undoes any broken animation or fade from
		// earlier use.
		Sprite = GetComponent<exSprite>();
		if(Sprite != null)
		{
			if(Sprite.spanim.animations.Count > 0)
			{
				Sprite.spanim.SetDefaultSprite();
			}
			
			Sprite.color = Color.white;
		}
		
		
		m_StepCount = StepCount;	

	}
}
