/*
 * Shows or hides an ad banner by calling static methods on an Android Java class. CreateAdMob must
 * run first, because it sets the shared IsInit flag that Visible requires.
 */
using UnityEngine;

public class AdMobCtrl : MonoBehaviour {
    private static bool IsInit = false;

    // Use this for initialization
    void Start () {
    
    }
	
    // Update is called once per frame
    void Update () {
    	
    }

    public static void Release()
    {
    }

    public static void CreateAdMob()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.pribenex.aquaman.AdMobActivity");
        jc.CallStatic("CreateAdMob", "YOUR_ADMOB_PUBLISHER_ID");
        IsInit = true;
    }

    public static void Visible(bool enable)
    {
        // Calls made before CreateAdMob are ignored without any error.
        if (!IsInit) return;

        AndroidJavaClass jc = new AndroidJavaClass("com.pribenex.aquaman.AdMobActivity");

        if (enable)
            jc.CallStatic("Visible", true);
        else
            jc.CallStatic("Visible", false);
    }
}
