/*
 * A coin that rises at a speed rolled once in Start between SpeedMin and SpeedMax and destroys
 * itself past EndPos; a Player touch first adds one silver coin, spawns HitEffect and plays the
 * coin sound.
 */
using UnityEngine;

public class CoinDropCtrl : MonoBehaviour 
{
	public float SpeedMin;
	public float SpeedMax;
	public GameObject HitEffect;
	public float StartPos;
	public float EndPos;

	private float m_CurSpeed;

	private DataCtrl m_DataCtrl;

	// Use this for initialization
	void Start () 
	{
		m_CurSpeed = Random.Range(SpeedMin, SpeedMax);
		m_DataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(0,Time.deltaTime * m_CurSpeed,0);

		// When parented, EndPos is relative to the parent's y: EndPos 300 under a parent at y 500
		// ends at 800.
		float endV = EndPos;
		if(transform.parent)
			endV += transform.parent.position.y;

		if(transform.position.y > endV)
		{
			if(transform.parent)
				transform.parent = null;
			DestroyObject(gameObject);
		}
	}


	void OnTriggerEnter(Collider other)
	{
		if(other.tag != "Player")
			return;

		GameObject s = Instantiate(HitEffect) as GameObject;
		s.transform.position = transform.position;

		SoundCtrl.PlaySound((int)SOUND_INDEX.COIN_ITEM);

		m_DataCtrl.GainSilverCoin();

		if(transform.parent)
			transform.parent = null;

		DestroyObject(gameObject);
	
	}
	void OnTriggerStay(Collider other)
	{
		
	}
	
	void OnTriggerExit(Collider other)
	{
		
	}
}
