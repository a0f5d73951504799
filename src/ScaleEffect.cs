/*
 * Attaches the object to the main camera and centres it on screen at the near clip plane. It then
 * grows or shrinks the object by 0.25 per step toward EndSize while lowering the sprite alpha by
 * Time each step, and destroys the object when that size is reached.
 */
using UnityEngine;
using System.Collections;

public class ScaleEffect : MonoBehaviour 
{
	public float Time = 0.01f;
	public float EndSize = 5.0f;

	// Use this for initialization
	void Start () 
	{
		transform.parent = Camera.mainCamera.transform;
		transform.position = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, Camera.mainCamera.nearClipPlane));
		StartCoroutine(ScaleAnimation(EndSize));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator ScaleAnimation(float endsize)
	{
		int dir = 1;		
		if(transform.localScale.x > endsize)
		{
			dir = -1;	
		}
		exSprite sprite = GetComponent<exSprite>();
		while(true)
		{					
			transform.localScale += new Vector3(dir * 0.25f, dir * 0.25f, dir * 0.25f);
			// The loop stops on the first step that reaches or passes endsize, and the scale is
			// then snapped to exactly endsize.
			if(dir == 1)
			{				
				if(transform.localScale.x >= endsize)
				{
					break;	
				}
			}
			else if(dir == -1)
			{				
				if(transform.localScale.x <= endsize)
				{
					break;	
				}
			}
			sprite.color = new Color(sprite.color.r,
										sprite.color.g,
										sprite.color.b,
										sprite.color.a - Time);
			yield return new WaitForSeconds(Time);
		}
		transform.localScale = new Vector3(endsize, endsize, endsize);
		DestroyObject(this.gameObject);
	}
	
}
