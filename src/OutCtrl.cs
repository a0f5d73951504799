/*
 * Clears away objects that touch this trigger and keeps the level supplied with footing patterns,
 * spawning a new batch below when the last tracked pattern arrives. Each pattern arrival also
 * checks the energy gauge and may place an energy item on an off-screen pattern.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutCtrl : MonoBehaviour {
	public FootManager PatternManager;
	public GameObject EnergyItem;
	public float EneryValue = 0.2f;

	/// <summary>
	/// Patterns per batch, and how many of the current batch have not yet reached this trigger.
	/// Because the count starts at 0, the first arriving pattern triggers a batch.
	/// </summary>
	int m_Count = 1;
	int m_CurCount = 0;

	EnergyCtrl m_EnergyCtrl = null;

	private bool m_IsSpawnEnergy = false;

	List<GameObject>	m_PatternList;

	// Use this for initialization
	void Start () {
		m_EnergyCtrl = FindObjectOfType(typeof(EnergyCtrl)) as EnergyCtrl;
		m_PatternList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter( Collider other ) {
		if( other.tag != "Player" &&
		    other.tag != "Pattern" &&
		   other.tag != "DropItem" &&
		   other.tag != "DontHideItem" ) {

			// Objects flagged IsDestroy are destroyed; others are only deactivated so they can be
			// reused.
			DestroyCtrl _DestroyCtrl = other.gameObject.GetComponent< DestroyCtrl >();
			if( _DestroyCtrl != null &&
			    _DestroyCtrl.IsDestroy == true ) {
				DestroyObject( other.gameObject );
			}
			else {
				other.gameObject.SetActive( false );
			}

		}
		else if( other.tag == "Pattern" ) {
			other.gameObject.SetActive( false );

			m_CurCount--;
			print( m_CurCount );
			if( m_CurCount <= 0 ) {
				m_PatternList.Clear();
				// Example: a pattern at y 399.6 rounds to 400, so the batch starts at -1200 and
				// each further pattern is placed 800 lower.
				float offSetY = Mathf.Round( other.gameObject.transform.position.y ) - 1600.0f;
				
				for( int i = 0; i < m_Count; i++ ) {
					m_PatternList.Add( PatternManager.CreatePattern( offSetY ) );

					offSetY -= 800.0f;
				}

				m_CurCount = m_Count;
			}

			EnergyCheck();
		}


	}

	void OnTriggerStay( Collider other ) {
		
	}

	void OnTriggerExit( Collider other ) {
	
	}

	void EnergyCheck() {
		// Acts once per dip. The gauge must first rise above EneryValue to arm the flag; the next
		// check at or below it spawns items and disarms. With a threshold of 0.2, readings of 0.5
		// then 0.15 spawn once.
		if( m_EnergyCtrl.GetGageValue() > EneryValue ) {
			m_IsSpawnEnergy = true;
			return;
		}

		if( m_IsSpawnEnergy == false ) {
			return;
		}

		m_IsSpawnEnergy = false;

		foreach( GameObject obj in m_PatternList ) {
			if( obj.activeInHierarchy == false ) {
				continue;
			}

			// Patterns currently within the screen height are skipped.
			Vector3 _pos = Camera.mainCamera.WorldToScreenPoint( obj.transform.position );
			if( 0.0f < _pos.y && _pos.y < Screen.height ) {
				continue;
			}

			Transform[] list = obj.GetComponentsInChildren<Transform>();
			List< GameObject > tempList = new List< GameObject >();
			foreach( Transform t in list ) {
				// Items go on a random leaf FootHold child, 30 units above it.
				if( t.childCount == 0 && t.tag == "FootHold" ) {
					tempList.Add( t.gameObject );
				}
			}

			GameObject	_obj = Instantiate( this.EnergyItem ) as GameObject;
			DestroyCtrl _DestroyCtrl = _obj.GetComponent< DestroyCtrl >();
			if( _DestroyCtrl != null ) {
				_DestroyCtrl.IsDestroy = true;
			}
			
			GameObject FootItem = tempList[ Random.Range( 0,tempList.Count ) ];
			_obj.transform.parent = FootItem.transform;
			_obj.transform.position = FootItem.transform.position + new Vector3( 0, 30.0f, 0);
			
			_obj.SetActive( true );
		}
	}
}
