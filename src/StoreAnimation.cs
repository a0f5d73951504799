/*
 * Switches the sprite between its starting name for DelayTime seconds and NextSpriteName for
 * DelayTime2 seconds, repeating without end.
 */
using UnityEngine;
using System.Collections;

public class StoreAnimation : MonoBehaviour 
{
	public UISprite Sprite;
	
	public string NextSpriteName;
	
	private string m_OldName;
	public float DelayTime = 0.5f;
	public float DelayTime2 = 0.1f;
	// Use this for initialization
	void Start () 
	{
		m_OldName = Sprite.spriteName;
		StartCoroutine(AniMation());
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	IEnumerator AniMation()
	{
		while(true)
		{
			Sprite.spriteName = m_OldName;
			yield return new WaitForSeconds(DelayTime);
			Sprite.spriteName = NextSpriteName;
			yield return new WaitForSeconds(DelayTime2);
		}	
	}
}
