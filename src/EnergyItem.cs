/*
 * An energy pickup: when a Player-tagged collider enters, it spawns the optional effect, plays
 * SoundIndex, refills the EnergyCtrl gauge and deactivates itself, and it does nothing if no
 * EnergyCtrl exists.
 */
using UnityEngine;

public class EnergyItem : MonoBehaviour 
{
	public GameObject Effect;
	public int SoundIndex;
	
	
	private EnergyCtrl m_EnergyCtrl;
	
	
	// Use this for initialization
	void Start () 
	{
		m_EnergyCtrl = FindObjectOfType(typeof(EnergyCtrl)) as EnergyCtrl;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag != "Player")
			return;
		
		if(m_EnergyCtrl == null)
			return;
		
		
		if(Effect)
		{
			GameObject obj = Instantiate(Effect) as GameObject;
			obj.transform.position = transform.position;
		}
		
		SoundCtrl.PlaySound(SoundIndex);		
		
		m_EnergyCtrl.InitGage();
		gameObject.SetActive(false);
		
	}
	void OnTriggerStay(Collider other)
	{
		
	}
	
	void OnTriggerExit(Collider other)
	{
		
	}
}
