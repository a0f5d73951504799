/*
 * Sets the background sprite's width once at start, based on the screen aspect ratio read from the
 * GameMgr on the "CameraRatio" object. If that object, its GameMgr or this sprite is missing, the
 * width is left as it is.
 */
using UnityEngine;

public class AutoBGSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameObject obj = GameObject.Find("CameraRatio");
        if (obj == null) return;

        GameMgr mgr = obj.GetComponent<GameMgr>();
        if (mgr == null) return;

        exSprite sprite = GetComponent<exSprite>();
        if (sprite == null) return;

        // The two values are the ratio's height and width terms, so 16:9 gives 450. Any ratio not
        // listed here keeps the sprite's own width.
        if (mgr.CurHeight == 16 && mgr.CurWidth == 9)
        {
            sprite.width = 450;
        }
        else if (mgr.CurHeight == 16 && mgr.CurWidth == 10)
        {
            sprite.width = 500;
        }
        else if (mgr.CurHeight == 5 && mgr.CurWidth == 3)
        {
            sprite.width = 480;
        }
        else if (mgr.CurHeight == 3 && mgr.CurWidth == 2)
        {
            sprite.width = 533;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
