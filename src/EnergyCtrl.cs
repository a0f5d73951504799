/*
 * Runs the player's energy gauge. While it is started, Update lowers the slider by GageValue every
 * DelayTime seconds, and OnSliderChange kills the player at zero; below 0.3 it also turns the
 * gauge red, pulses the icon and loops a low-battery sound. SetPlayer must be called first,
 * because both of those paths use the player.
 */
using UnityEngine;
using System.Collections;

public class EnergyCtrl : MonoBehaviour 
{
	public GameObject EnegyImg;
	public UIFilledSprite FrontGage;
	public UISlider EnegyBar;
	
	public float DelayTime;
	public float GageValue;

	private PlayerCtrl m_Player;
	private bool m_Action;
	private float m_Oldtime;
	private bool m_IsSoundPlay;

	private bool m_Scale = true;

	// Use this for initialization
	void Start () 
	{
		m_Oldtime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_Action)
			return;

		// With DelayTime 0.5 and GageValue 0.05, a full bar empties in about ten seconds.
		if(Time.time - m_Oldtime > DelayTime)
		{
			EnegyBar.sliderValue -= GageValue;
			m_Oldtime = Time.time;
		}
	}

	public void SetPlayer(PlayerCtrl player)
	{
		m_Player = player;
	}


	public void InitGage()
	{
		EnegyBar.sliderValue = 1;
		m_Oldtime = Time.time;
		
		EnegyImg.transform.localScale = new Vector3(1,1,1);
		FrontGage.color = new Color(1,1,1,1);
	}

	public void StartGage()
	{
		m_Action = true;
		m_Oldtime = Time.time;
	}

	public void StopGage()
	{
		m_Action = false;
	}

	public bool IsEmpty()
	{
		if(EnegyBar.sliderValue == 0)
		{
			return true;
		}

		return false;

	}

	public float GetGageValue()
	{
		return EnegyBar.sliderValue;
	}
	private void OnSliderChange()
	{
		if(EnegyBar.sliderValue == 0)
		{
			m_Action = false;
			m_Player.Dead();
		}

		if(EnegyBar.sliderValue < 0.3f)
		{
			StartCoroutine(EnergySoundPlay());
			FrontGage.color = new Color(1,0,0,1);

			// Each change alternates between growing the icon by 1.3 and resetting it to 1, which
			// makes it pulse.
			if(m_Scale)
			{
				EnegyImg.transform.localScale = EnegyImg.transform.localScale * 1.3f;
			}
			else
			{
				EnegyImg.transform.localScale = new Vector3(1,1,1);
			}

			m_Scale = !m_Scale;
		}
	}

	IEnumerator EnergySoundPlay()
	{
		// The flag keeps a single loop running; it repeats every 0.5 s until the gauge rises above
		// 0.3 or the player dies.
		if(m_IsSoundPlay)
			yield break;
		
		m_IsSoundPlay = true;

		while(true)
		{
			if(EnegyBar.sliderValue > 0.3f || m_Player.PlayState == PlayerCtrl.STATE.DEAD)
			{
				m_IsSoundPlay = false; 
				yield break;
			}

			SoundCtrl.PlaySound((int)SOUND_INDEX.LOW_BATTERY);
			yield return new WaitForSeconds(0.5f);
		}

	}

}
