/*
 * Finds the child label "CountryName" and sprite "CountryImage", then labels the flag with the
 * part of the sprite name after its single underscore.
 */
using UnityEngine;

public class LoadCountryNameCtrl : MonoBehaviour 
{
	public UILabel Name;
	public UISprite Sprite;

	// Use this for initialization
	void Start () 
	{
		foreach(Transform item in transform)
		{
			if(item.gameObject.name == "CountryName")
			{
				Name = item.gameObject.GetComponent<UILabel>();
			}
			else if(item.gameObject.name == "CountryImage")
			{
				Sprite = item.gameObject.GetComponent<UISprite>();
			}
		}

		print(Name);
		print(Sprite);

		string[] ListData = Sprite.spriteName.Split('_');

		// For example, "flag_KOR" shows "KOR"; a name with no underscore or with several shows
		// "NONE".
		if(ListData.Length == 2)
		{
			Name.text = ListData[1];
		}
		else
			Name.text = "NONE";
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
