/*
 * Plays effects and background music on one AudioSource through static methods that use the
 * instance found in Start. Effects are skipped when DataCtrl's FX is off and music when its BGM is
 * off, and out-of-range indices are ignored. SOUND_INDEX names positions in SoundFiles.
 */
using UnityEngine;

// A clip's index in SoundCtrl.SoundFiles.
public enum SOUND_INDEX
{
	COIN_ITEM = 1,
	LOW_BATTERY = 2,
	CRASH = 5,
	HIT = 6,
	NAVI = 8,
}

[RequireComponent(typeof(AudioSource))]
public class SoundCtrl : MonoBehaviour 
{
	public AudioClip[] SoundFiles;
	public AudioClip[] BGSoundFiles;
	
	private static SoundCtrl m_SoundCtrl;
	
	private DataCtrl m_DataCtrl;	
	
	// Use this for initialization
	void Start () 
	{
		GameObject dataMgr = GameObject.Find("DataManager");
		if(dataMgr != null)
		{
			m_DataCtrl = dataMgr.GetComponent<DataCtrl>();
		}
		m_SoundCtrl = FindObjectOfType(typeof(SoundCtrl)) as SoundCtrl;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Play(int index)
	{
		if(index < 0 || SoundFiles.Length <= index)
			return;
				
		if(m_DataCtrl != null && m_DataCtrl.FX == false)
			return;	

		// PlayOneShot lets effects overlap each other and the music on the same source.
		audio.PlayOneShot(SoundFiles[index]);
	}
	
	void BGPlay(int index)
	{
		if(index < 0 || BGSoundFiles.Length <= index)
			return;
		
		if(m_DataCtrl != null && m_DataCtrl.BGM == false)
			return;	
		
		audio.clip = BGSoundFiles[index];		
		audio.Stop();		
		audio.Play();
	}
	
	void BGStop()
	{
		audio.Stop();	
	}
	
	public static void PlaySound(int index)
	{			
		m_SoundCtrl.Play(index);
	}
	
	public static void PlayBGSound(bool enable, int index = 0)
	{
		if(enable)
		{
			m_SoundCtrl.BGPlay(index);
		}
		else
		{
			m_SoundCtrl.BGStop();	
		}			
	}
}
