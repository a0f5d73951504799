/*
 * Drives one enemy. It either patrols back and forth between two limits with a zigzag across its
 * path, heads for random corners of a rectangle, or, once dead, runs a scripted vertical motion.
 * Contact with the player, a tube or a shield goes into DeadCheck, which counts down hits and
 * updates an optional gauge. On the last hit DeadCheck spawns a dying clone, reports the kill and
 * deactivates this object. OnEnable resets state so the object can be reused, and a
 * camera-parented marker with a repeating sound tracks the monster while it is off screen.
 */
using UnityEngine;
using System.Collections;

public class MonsterCtrl : MonoBehaviour {
	public GameObject	Player;
	public enum	MOVE_DIR {
		NONE,			//제자리
		LEFT,			//왼쪽
		RIGHT,			//오른쪽
		UP,				//위
		DOWN,			//아래
		RANDOM,			//랜덤
	}
	/// <summary>
	/// Chosen movement; OnEnable turns it into m_Dir. RANDOM has no case in SetMoveDir and is
	/// handled only by SetRandomDir and MoveCheck.
	/// </summary>
	public MOVE_DIR		MoveType = MOVE_DIR.NONE;
	public float		Speed = 0.0f;
	public float		BounsRange = 0.0f;		//회전 범위
	public float		BounsSpeed = 0.0f;		//회전 속도

	public float ActorSpeed = 0.0f;
	public float ActorHeight = 0.0f;

	/// <summary>
	/// Patrol limits. MoveCheck only tests EndPos and then swaps it with StartPos, so the monster
	/// shuttles between the two. Horizontal moves compare them with world x, vertical moves with
	/// the parent's y plus the value.
	/// </summary>
	public float	StartPos = 0.0f;		//시작 
	public float	EndPos	= 0.0f;			//끝 지점

	/// <summary>
	/// Opposite corners of the rectangle that SetRandomDir picks targets from; x is used as world x
	/// and y is added to the parent's y.
	/// </summary>
	public Vector2	RndStartPos;			//시작 
	public Vector2	RndEndPos;				//끝 지점


	public GameObject	MonsterNavi;
	GameObject	m_Navi = null;

	Vector3		m_Dir = Vector3.zero;

	Vector3		m_TargetPos = Vector3.zero;
	/// <summary>
	/// Current zigzag sign (+1 or -1) and the distance covered in the current zigzag leg.
	/// </summary>
	private int  m_bounsDir = 1;
	float		m_CurrbounsPos = 0.0f;

	exSprite 	m_Sprite = null;

	bool		IsDead = false;
	float 		m_DeadHeight = 10.0f;
	float 		m_DeadSpeed = 10.0f;
	int			m_deadDir = -1;
	float		m_DeadCurrHeight = 0.0f;

	/// <summary>
	/// Set once a player contact has been handled, so OnTriggerStay does not also kill the player;
	/// cleared by OnTriggerExit or OnEnable.
	/// </summary>
	bool		m_IsTrigOn = false;

	DataCtrl	m_DataCtrl = null;

	public GameObject	HitEffect;
	public GameObject	CoinItem;
	public int			CoinCount = 5;

	public UISlider		MonsterGage;

	/// <summary>
	/// Hits needed to kill, copied into m_DeadCount, which DeadCheck decrements. m_MaxDeadCount
	/// keeps the starting value as a float for the gauge ratio and is set only when a gauge is
	/// assigned.
	/// </summary>
	public int DeadCount = 1;
	private float m_MaxDeadCount = 0.0f;
	int			m_DeadCount = 0;

	/// <summary>
	/// Guards NaviSoundPlay so that only one sound loop runs at a time.
	/// </summary>
	bool		m_IsNaviSound = false;

	/// <summary>
	/// Start runs after OnEnable, fills in the player, data and sprite references and resets the
	/// hit counter again. A clone made by DeadCheck already has IsDead set here and skips all of
	/// it.
	/// </summary>
	void Start () {
		if( IsDead ) {
			return;
		}

		Player = GameObject.FindGameObjectWithTag( "Player" );
		if( Player == null ) {
			Debug.LogError( "플레이어를 찾을수 없습니다." );
			return;
		}

		m_DataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;

		m_Sprite = GetComponent< exSprite >();
		m_DeadCount = DeadCount;
	}

	/// <summary>
	/// Maps a fixed direction to a unit vector; RANDOM leaves m_Dir as it was.
	/// </summary>
	void SetMoveDir( MOVE_DIR type ) {
		MoveType = type;

		switch( MoveType ) {
			case MOVE_DIR.LEFT:		m_Dir = Vector3.right * -1; break;
			case MOVE_DIR.RIGHT:	m_Dir = Vector3.right;		break;
			case MOVE_DIR.UP:		m_Dir = Vector3.up;			break;
			case MOVE_DIR.DOWN:		m_Dir = Vector3.up * -1;	break;
			case MOVE_DIR.NONE:		m_Dir = Vector3.zero;		break;
		}
	}

	void SetRandomDir() {
		float _ParentPos = 0.0f;
		if( transform.parent ) {
			_ParentPos = transform.parent.position.y;
		}

		// Integer Random.Range excludes the upper bound, so this yields 1 to 4, one value per
		// rectangle corner.
		int _Dir = Random.Range( 1,5 );

		switch( _Dir ) {
			case 1: m_TargetPos = new Vector3( RndStartPos.x,	_ParentPos + RndStartPos.y,	0.0f );  break;
			case 2: m_TargetPos = new Vector3( RndEndPos.x,		_ParentPos + RndEndPos.y,		0.0f );  break;
			case 3: m_TargetPos = new Vector3( RndStartPos.x,	_ParentPos + RndEndPos.y,		0.0f );  break;
			case 4: m_TargetPos = new Vector3( RndEndPos.x,		_ParentPos + RndStartPos.y,	0.0f );  break;
		}

		Vector3 _BackDir = m_Dir;

		// The direction includes z, because the target sits at z 0.
		m_Dir = (m_TargetPos - transform.position).normalized;

		m_Sprite = GetComponent< exSprite >();
		// The sprite is flipped only when the horizontal component changed, and it ends up flipped
		// when moving right and unflipped when moving left.
		if( _BackDir.x != m_Dir.x ) {
			if( m_Dir.x < 0.0f && m_Sprite.isHFlipped ) {
				m_Sprite.HFlip();
			}
			else if( m_Dir.x > 0.0f && !m_Sprite.isHFlipped ) {
				m_Sprite.HFlip();
			}
		}
	}

	void Update () {
		if( IsDead ) {

			// The per-frame offset is m_deadDir * m_DeadCurrHeight and is not scaled by frame
			// time. Starting at 10, the monster moves down 10 units, then less each frame. Once
			// the height reaches zero the sign becomes +1, but the height drops once more that
			// frame and then rises each frame. So the monster keeps going down until the height
			// turns positive, then climbs ever faster.
			if( m_deadDir == -1 ) {
				if( m_DeadCurrHeight <= 0.0f ) {
					m_deadDir = 1;
				}

				m_DeadCurrHeight -= Time.deltaTime * m_DeadSpeed;
			}
			else {
				m_DeadCurrHeight += Time.deltaTime * m_DeadSpeed;
			}

			transform.Translate( 0, m_deadDir * m_DeadCurrHeight, 0 );
			return;
		}

		// Runs before the NONE return, so stationary monsters still get the off-screen marker
		// handling.
		RemoveNaviCheck();

		if( MoveType == MOVE_DIR.NONE ) { 
			return;
		}

		transform.Translate( m_Dir * Time.deltaTime * Speed );
		
		switch( MoveType ) {
			case MOVE_DIR.LEFT:
			case MOVE_DIR.RIGHT:
				// The zigzag runs perpendicular to the patrol. For example, BounsRange 20 with
				// BounsSpeed 40 reverses the drift every 0.5 s; BounsRange 0 reverses it every
				// frame. RANDOM gets no zigzag.
				if( m_CurrbounsPos >= BounsRange ) {
					m_CurrbounsPos = 0.0f;
					m_bounsDir *= -1;
				}

				m_CurrbounsPos += Time.deltaTime * BounsSpeed;
				transform.Translate( 0.0f, Time.deltaTime * m_bounsDir * BounsSpeed, 0.0f );
				break;

			case MOVE_DIR.UP:
			case MOVE_DIR.DOWN:
				if( m_CurrbounsPos >= BounsRange ) {
					m_CurrbounsPos = 0.0f;
					m_bounsDir *= -1;
				}

				m_CurrbounsPos += Time.deltaTime * BounsSpeed;
				transform.Translate( Time.deltaTime * m_bounsDir * BounsSpeed, 0.0f, 0.0f );
				break;
		}

		MoveCheck();
	}

	void MoveCheck() {

		if( MoveType == MOVE_DIR.RANDOM ) {
			// Within 10 units of the corner a new one is drawn, and it may be the same corner.
			if( Vector3.Distance( transform.position, m_TargetPos ) < 10.0f ) {
				SetRandomDir();
			}
		}
		else {	
			float _ParentPos = 0.0f;
			if( transform.parent ) {
				_ParentPos = transform.parent.position.y;
			}
			

			switch( MoveType ) {		
				case MOVE_DIR.LEFT:		
				// Example: StartPos 0 and EndPos -100 while moving LEFT. Once x passes -100 it is
				// clamped there and the monster turns RIGHT. ChangePos then makes EndPos 0 and
				// StartPos -100.
				if( transform.position.x < EndPos ) {
					transform.position = new Vector3( EndPos, transform.position.y, transform.position.z );
					SetMoveDir( MOVE_DIR.RIGHT );		
					ChangePos();
					m_Sprite.HFlip();
				}
				break;
				case MOVE_DIR.RIGHT:	
				if( transform.position.x > EndPos ) {
					transform.position = new Vector3( EndPos, transform.position.y, transform.position.z );
					SetMoveDir( MOVE_DIR.LEFT );	
					ChangePos();
					m_Sprite.HFlip();
				}
				break;
				case MOVE_DIR.UP:		
				if( transform.position.y > _ParentPos + EndPos ) {
					transform.position = new Vector3( transform.position.x, _ParentPos + EndPos, transform.position.z );
					SetMoveDir( MOVE_DIR.DOWN );		
					ChangePos();
				}
				break;
				case MOVE_DIR.DOWN:		
				if( transform.position.y < _ParentPos + EndPos ) {
					transform.position = new Vector3( transform.position.x, _ParentPos + EndPos, transform.position.z );
					SetMoveDir( MOVE_DIR.UP );
					ChangePos();
				}
				break;
			}
		}
	}

	void ChangePos() {
		float _tempPos = EndPos;
		EndPos = StartPos;
		StartPos = _tempPos;
	}

	void OnTriggerEnter( Collider other ) {
		print( other.tag );

		if( IsDead == true ) {
			return;
		}

		if( other.tag != "Player" &&
		    other.tag != "Tube" &&
		    other.tag != "Shield" ) {
			return;
		}

		// Start may have returned early or not run yet, so the data controller is looked up again
		// before the handlers use it.
		if( m_DataCtrl == null ) {
			m_DataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;
		}

		if( other.tag == "Player" ) {
			PlayerProcessing( other.gameObject );
		}
		else if( other.tag == "Tube" ) {
			TubeProcessing( other.gameObject );
		}
		else if( other.tag == "Shield" ) {
			ShieldProcessing( other.gameObject );
		}
	}

	void OnTriggerStay( Collider other ) {
		if( IsDead == true ) {
			return;
		}

		if( other.tag != "Player" ) {
			return;
		}

		// Kills a player who stays in contact, once per contact. The flag is set before the state
		// check, so a player who is not in NONE on the first stay frame is ignored until an exit.
		if( m_IsTrigOn == true ) {
			return;
		}

		m_IsTrigOn = true;

		PlayerCtrl _PlayerCtrl = other.gameObject.GetComponent<PlayerCtrl>();

		if( _PlayerCtrl.PlayState != PlayerCtrl.STATE.NONE ) {
			return;
		}

		_PlayerCtrl.Dead();
	}

	void OnTriggerExit( Collider other ) {
		if( IsDead == true ) {
			return;
		}

		// Any collider leaving clears the flag, not only the player.
		m_IsTrigOn = false;
	}

	/// <summary>
	/// Unity's null check treats the destroyed marker as null, so the next OnEnable creates a new
	/// one.
	/// </summary>
	void OnDisable() {
		if( m_Navi != null ) {
			Destroy( m_Navi );
		}

		if( MonsterGage != null ) {
			MonsterGage.gameObject.SetActive( false );
		}
	}

	void PlayerProcessing( GameObject obj ) {
		PlayerCtrl _PlayerCtrl = obj.GetComponent<PlayerCtrl>();
		
		// Only players in NONE or GOD state are handled, and a GOD player whose child shield is
		// attacking is ignored here.
		if( _PlayerCtrl.PlayState != PlayerCtrl.STATE.NONE && _PlayerCtrl.PlayState != PlayerCtrl.STATE.GOD ) {
			return;
		}

		if( _PlayerCtrl.PlayState == PlayerCtrl.STATE.GOD ) {
			ShieldCtrl _Shield = _PlayerCtrl.GetComponentInChildren< ShieldCtrl >();
		
			if( _Shield != null && _Shield.State == ShieldCtrl.STATE.ATTACK ) {
				return;
			}
		}

		m_IsTrigOn = true;

		// A player below the monster who is not moving down lands a hit. If the hit kills, the
		// player bounces with ActorSpeed and ActorHeight; otherwise it keeps its speed and jumps
		// with 70% of its height (100 becomes 70).
		if( _PlayerCtrl.IsDownMove == false &&
		    obj.transform.position.y < transform.position.y ) {

			GameObject _eff = Instantiate( HitEffect ) as GameObject;
			_eff.transform.position = obj.transform.position;

			float _Speed, _Height;
			if( DeadCheck() ) {
				_Speed = ActorSpeed;
				_Height = ActorHeight;
			}
			else {
				_Speed = _PlayerCtrl.Speed;
				_Height = _PlayerCtrl.Height * 0.7f;
			}

			_PlayerCtrl.Speed = _Speed;
			_PlayerCtrl.Height = _Height;

			_PlayerCtrl.PushJump();
			_PlayerCtrl.ChangeAni( (int)PlayerCtrl.PLAYER_STATE.JUMP );
		}
		else {
			// Any other contact hurts a non-GOD player. An owned shield item is used up and saved,
			// and setting m_DeadCount to 0 makes DeadCheck drop it to -1, killing the monster
			// whatever hits remain. Without the item the player dies.
			if( _PlayerCtrl.PlayState != PlayerCtrl.STATE.GOD ) {
				if( m_DataCtrl.PlayerShield ) {
					m_DataCtrl.PlayerShield = false;
					m_DataCtrl.SaveGameData();

					_PlayerCtrl.EventCtrl.RemoveIcon( "ShieldItem", true );
					m_DeadCount = 0;
					DeadCheck();
				}
				else {
					_PlayerCtrl.Dead();
				}
			}
		}
	}

	void TubeProcessing( GameObject obj ) {
		TubeCtrl _TubeCtrl = obj.GetComponent< TubeCtrl >();
		// Each tube counts once, because its Action flag is cleared on the first hit.
		if( _TubeCtrl.Action == false ) {
			return;
		}

		_TubeCtrl.Action = false;
		DeadCheck();
	}

	void ShieldProcessing( GameObject obj ) {
		ShieldCtrl _ShieldCtrl = obj.GetComponent< ShieldCtrl >();
		// A shield counts as a hit unless it exists and is in NONE, so a missing ShieldCtrl still
		// counts.
		if( _ShieldCtrl != null && _ShieldCtrl.State == ShieldCtrl.STATE.NONE ) {
			return;
		}

		DeadCheck();
	}

	/// <summary>
	/// Returns true only when this hit kills. The gauge shows remaining hits over starting hits,
	/// e.g. 3 of 5 left gives 0.6.
	/// </summary>
	bool DeadCheck() {
		SoundCtrl.PlaySound( (int)SOUND_INDEX.HIT );

		m_DeadCount--;

		if( MonsterGage != null )
			MonsterGage.sliderValue = m_DeadCount / m_MaxDeadCount;

		if( m_DeadCount > 0 ) {
			return false;
		}

		if( MonsterGage != null )
			MonsterGage.gameObject.SetActive( false );

		// The dying motion runs on a copy marked IsDestroy, so cleanup destroys the copy. This
		// original is deactivated instead and can be re-enabled with its state reset by OnEnable.
		GameObject	_obj = Instantiate( this.gameObject, transform.position, transform.rotation ) as GameObject;
		DestroyCtrl _DestroyCtrl = _obj.GetComponent< DestroyCtrl >();
		if( _DestroyCtrl != null ) {
			_DestroyCtrl.IsDestroy = true;
		}

		MonsterCtrl _MonsterCtrl = _obj.GetComponent< MonsterCtrl >();
		if( _MonsterCtrl != null ) {
			_MonsterCtrl.StartDead();
		}

		DataCtrl _DataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;

		// A gauge marks a boss, which is reported with BossMonsterKill instead of MonsterKill.
		if( MonsterGage != null )
			_DataCtrl.BossMonsterKill( 1 );
		else
			_DataCtrl.MonsterKill( 1 );

		gameObject.SetActive( false );
		return true;
	}

	public void StartDead() {
		
		if( m_Navi != null ) {
			Destroy( m_Navi );
		}

		m_Sprite = GetComponent< exSprite >();

		m_DeadCurrHeight = m_DeadHeight;

		IsDead = true;
		// Plays the animation at index 1 of the sprite's list, so the sprite needs at least two.
		m_Sprite.spanim.Play( m_Sprite.spanim.animations.ToArray()[1].name );

		StartCoroutine( CreateItem() );
	}

	void RemoveNaviCheck() {
		if( m_Navi == null ) {
			return;
		}

		// On screen, with 10 pixels of slack below the bottom, the marker is destroyed until the
		// next OnEnable. Off screen it shows only while the player is within 1000 units, following
		// the monster's x and z but keeping its own height.
		Vector3 pos = Camera.mainCamera.WorldToScreenPoint( transform.position );
		if( 0.0f < pos.x && pos.x < Screen.width &&
		    -10.0f < pos.y && pos.y < Screen.height ) {
			if( m_Navi ) {
				DestroyObject( m_Navi );
				m_Navi = null;
			}
		}
		else if( m_Navi ) {
			if( Vector3.Distance( Player.transform.position, transform.position ) > 1000.0f ) {
				m_Navi.SetActive( false );
			}
			else {
				m_Navi.SetActive( true );
				// NaviSoundPlay returns at once if its loop is already running, so this per-frame
				// call starts only one loop.
				StartCoroutine( NaviSoundPlay() );
			}

			m_Navi.transform.position = new Vector3( transform.position.x, m_Navi.transform.position.y, transform.position.z );
		}
	}

	IEnumerator CreateItem() {
		// Coins spawn one every 0.1 s at the dying monster's current position. Each gets a
		// RandomItemMove, added if missing, and bosses also set Right to 100.
		for( int i = 0; i < CoinCount; i++ ) {
			GameObject CoinObj = Instantiate( CoinItem, transform.position, Quaternion.identity ) as GameObject;
			DestroyCtrl _DestroyCtrl = CoinObj.GetComponent< DestroyCtrl >();
			if( _DestroyCtrl != null ) {
				_DestroyCtrl.IsDestroy = true;
			}

			RandomItemMove rm = CoinObj.GetComponent< RandomItemMove >();
			if( rm == null ) {
				CoinObj.AddComponent< RandomItemMove >();
				rm = CoinObj.GetComponent< RandomItemMove >();
			}

			if( MonsterGage != null ) {
				rm.Speed = 6.0f;
				rm.Height = 15.0f;
				rm.Right = 100.0f;
			}
			else {
				rm.Speed = 6.0f;
				rm.Height = 15.0f;
			}

			yield return new WaitForSeconds( 0.1f );
		}
	}

	IEnumerator NaviSoundPlay() {
		if( m_IsNaviSound == true ) {
			yield break;
		}

		m_IsNaviSound = true;

		PlayerCtrl playctrl = Player.GetComponent< PlayerCtrl >();

		while( true ) {
			// The loop ends when the marker is gone or hidden or the player is dead, and it clears
			// the flag so RemoveNaviCheck can start it again.
			if( m_Navi == null || m_Navi.activeInHierarchy == false || playctrl != null && playctrl.PlayState == PlayerCtrl.STATE.DEAD ) {
				m_IsNaviSound = false;
				yield break;
			}

			SoundCtrl.PlaySound( (int)SOUND_INDEX.NAVI );

			yield return new WaitForSeconds( 0.5f );
		}
	}

	/// <summary>
	/// Runs on every activation, including reuse after DeadCheck deactivated the object: it resets
	/// death, contact and hit state and recomputes the direction.
	/// </summary>
	void OnEnable() {
		IsDead = false;
		m_IsTrigOn = false;
		m_DeadCount = DeadCount;

		if( MoveType == MOVE_DIR.RANDOM ) {
			SetRandomDir();
		}
		else {
			SetMoveDir( MoveType );
		}

		if( m_Navi == null ) {
			m_Navi = Instantiate( MonsterNavi ) as GameObject;
			m_Navi.transform.parent = Camera.mainCamera.transform;
			// The marker is parented to the camera and placed 20 pixels above the bottom centre of
			// the screen at the near clip plane.
			m_Navi.transform.position = Camera.mainCamera.ScreenToWorldPoint( new Vector3( Screen.width * 0.5f, 20, Camera.mainCamera.nearClipPlane  ) );
		}

		if( MonsterGage != null ) {
			MonsterGage.gameObject.SetActive( true );
			MonsterGage.sliderValue = 1.0f;
			m_MaxDeadCount = DeadCount;
		}
	}
}
