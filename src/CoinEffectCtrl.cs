/*
 * Fades the exSprite on this object out and then destroys the object, once Remove starts the fade.
 */
using UnityEngine;
using System.Collections;

public class CoinEffectCtrl : MonoBehaviour 
{
	public float FadeTime = 0.1f;
	private exSprite m_Sprite;
	
	// Use this for initialization
	void Start () 
	{
		m_Sprite = GetComponent<exSprite>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private	void Remove()
	{
		StartCoroutine(FadeOutDead());
	}
	
	
	private IEnumerator FadeOutDead()
	{
		// Alpha drops 0.1 per step, so full opacity takes about ten steps, roughly one second at
		// the default FadeTime.
		while(m_Sprite.color.a >0)		
		{
			m_Sprite.color = new Color(m_Sprite.color.r,m_Sprite.color.g,m_Sprite.color.b,m_Sprite.color.a - .1f);
			yield return new WaitForSeconds(FadeTime);
		}
		
		DestroyObject(gameObject);
	}
}
