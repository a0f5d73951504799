/*
 * A pickup that, on the first Player-tagged trigger contact after each activation, credits one
 * silver or gold coin to the DataCtrl found in Start, spawns the optional effect and coin sound,
 * then deactivates itself instead of being destroyed.
 */
using UnityEngine;

public class CoinCtrl : MonoBehaviour 
{
	public enum TYPE
	{
		SILVER,
		GOLD
	}

	public TYPE CoinType;
	public int Value = 1;
	public GameObject Effect;

	private bool m_Action;
	private DataCtrl m_DataCtrl;

	// Use this for initialization
	void Start () 
	{
		m_DataCtrl = FindObjectOfType(typeof(DataCtrl)) as DataCtrl;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Clearing the flag here lets a reactivated coin be collected again.
	/// </summary>
	void OnEnable()
	{
		m_Action = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag != "Player")
			return;

		// Stops a second contact in the same activation from adding another coin.
		if(m_Action)
			return;

		if(m_DataCtrl == null)
			return;

		m_Action = true;

		switch(CoinType)
		{
			case TYPE.SILVER : m_DataCtrl.GainSilverCoin();	break;
			case TYPE.GOLD : m_DataCtrl.GainGoldCoin();	break;
		}

		if(Effect)
		{
			GameObject obj = Instantiate(Effect) as GameObject;
			obj.transform.position = transform.position;
		}
		SoundCtrl.PlaySound((int)SOUND_INDEX.COIN_ITEM);

		gameObject.SetActive(false);
		
	}
	void OnTriggerStay(Collider other)
	{
		
	}
	
	void OnTriggerExit(Collider other)
	{
		
	}
}
