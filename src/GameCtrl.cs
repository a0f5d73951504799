/*
 * Keeps one persistent object that identifies the device, logs the player in and holds the
 * returned session data in static fields. Start loads or fetches a device ID and posts a login
 * form with the OS, language, new-user flag and the locally stored total and best scores. The
 * server reply comes back by name to CallBackLogin, which fills UserSN, UserAuthCode, NickName and
 * NationType. It may also offer a pearl reward for last week's rank, which CallBackWeekRankReward
 * grants and reports. The static helpers forward dialogs, loading text, web pages and the back-key
 * quit prompt to a native Android activity class.
 */
using UnityEngine;

using System;
using System.Diagnostics;

[Serializable]
public class PatternEvent
{
    public int TargetCount;
    public GameObject[] Pattern;
}

[Serializable]
public class PatternEvent2
{
    public int TargetCount;
    public bool Random;
    public int MinCount;
    public int MaxCount;
    public bool IsAction;
    public GameObject[] Pattern;
}


public class GameCtrl : MonoBehaviour 
{
    public static string DeviceID;      // 장치 고유 ID
    public static bool IsLogin;         // 로그인(인증) 여부
    
    public static int UserSN;           // UserSN(서버에서 부여한 Unique ID)
    public static string UserAuthCode = string.Empty;   // 유저인증코드
    public static string NickName;      // 닉네임(서버에 저장되는)
    public static bool NewUser;         // 신규 유저 여부
    public static string NationType = "Unknown";        // 국가 정보(예 : USA, ENG, GER, FRN, ITA, SPN, KOR, RUS, JPN)
    /// <summary>
    /// Holds the first GameCtrl object to run Start; any later copy is destroyed in Awake or
    /// returns early in Start.
    /// </summary>
    private static GameObject m_Instance;
    
    private void Awake() {
	    // The first instance survives scene loads, so a copy placed in a reloaded scene would
	    // otherwise log in a second time.
	    if(m_Instance != null)
            Destroy(gameObject);
    }
    
    // Use this for initialization
    void Start () 
    {
        if(m_Instance != null)
            return;

        // An empty stored ID means none was saved yet, which tells GetDeviceID to fetch one. The
        // editor uses a fixed ID, so GetDeviceID returns at once there.
        m_Instance = gameObject;
        
        // DeviceID 가 존재하지 않을 경우 서버에 저장
        if(!Application.isEditor)
            DeviceID = PlayerPrefs.GetString("DeviceID", string.Empty);
        else
            DeviceID = "UNITY_EDITOR";

        // A missing key defaults to 1, so the first launch reports a new user until CallBackLogin
        // succeeds and stores 0.
        NewUser = PlayerPrefs.GetInt("IsNewUser", 1) == 1 ? true : false;

		AdMobCtrl.CreateAdMob();
        // Must run before the form is built, because DeviceID is sent as szUserID.
        GetDeviceID();

        // Keeps the object alive across scenes so the login reply and the reward dialog can still
        // reach it by name.
        DontDestroyOnLoad( gameObject );

        // 운영체제 정보
        string OS = string.Empty;
        if(Application.platform == RuntimePlatform.IPhonePlayer)
            OS = "IOS";
        else if(Application.platform == RuntimePlatform.Android)
            OS = "Android";
        else
            OS = "Unknown";

        print(DeviceID);
        print(OS);

	    // Both scores are read from PlayerPrefs as strings and default to 0 when nothing has been
	    // played yet.
	    WWWForm api = new WWWForm();
	    api.AddField("szUserID", DeviceID);					// DeviceID
	    api.AddField("byOsType", OS);   					// 운영체제
	    api.AddField("cLanguageType", Application.systemLanguage.ToString());		// 언어 
	    api.AddField("szAppVersion", "1.0.0");				// 앱 버전
	    api.AddField("byIsNewUser", NewUser ? 1 : 0);					// 신규 유저 여부
        api.AddField("nTotalScore", PlayerPrefs.GetInt("TotalMoveDistance", 0).ToString());		// 게임 플레이 누적 점수
        api.AddField("nMaxScore", PlayerPrefs.GetInt("BestMoveDistance", 0).ToString());			// 게임 플레이 최대 점수
	    // The reply is delivered by name to CallBackLogin on this same object.
	    NetCtrl.Instance.SendServerMessage("Login", api, "CallBackLogin", this.gameObject);
	}
	
	void Update()
	{
	    // Only Android is handled, because QuitMessage calls into an Android Java class.
	    if(Application.platform == RuntimePlatform.Android)
	    {
            // 백키 처리를 위한..
	        if(Input.GetKeyUp( KeyCode.Escape ))
            {
                QuitMessage();
            }
	    }
	}

    void Release()
    {
    }

    public static void QuitMessage()
    {
        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        jo.CallStatic("QuitMessage");
    }

	public void Quit()
	{
        // Saves preferences first so values set this session are written before the process ends.
        PlayerPrefs.Save();
        Application.Quit();
        Release();
        
		AdMobCtrl.Release();
        Process.GetCurrentProcess().Kill();
	}
	
	// 장치 고유 ID 
	void GetDeviceID()
	{
		// Returns early when an ID was already loaded from PlayerPrefs or set for the editor.
		// Otherwise it asks the native side for one and caches it so later launches reuse the same
		// ID.
		if(DeviceID != string.Empty)
			return;

        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        DeviceID = jo.CallStatic<String>("GetDeviceId");
        
        if(!Application.isEditor)
            PlayerPrefs.SetString("DeviceID", DeviceID);
	}
    
    /// <summary> 안드로이드 메시지 박스 보여주기 </summary>
    /// <param name="message"> 내용 </param>
    /// <param name="title"> 제목 </param>
	/// <param name="MultiBT"> OK, Cancel 버튼 여부 </param>
    public static void ShowMessageBox(	string title
		                                , string message
		                                , bool MultiBT = false
                                        , string GameObject1 = "", string Methd1 = "", string arg1 = "" 
                                        , string GameObject2 = "", string Methd2 = "", string arg2 = ""
                                        )
    {
        // The two GameObject, method and argument triples go unchanged to the native MessageBox;
        // CallBackLogin uses the first to route the reward confirmation.
        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        jo.CallStatic("MessageBox", title, message, MultiBT, GameObject1, Methd1, arg1, GameObject2, Methd2, arg2);
	}
    
    public static void ShowInputMessageBox(  string title
                                            , string message
                                            , string GameObject = "", string Methd = ""         
		                                    )
    {
        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        jo.CallStatic("InputMessageBox", title, message, GameObject, Methd);
	}
    
    public static void LodingMessage( bool visible, string message = "")
    {
        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        
        // The message is only used when showing; hiding ignores it.
        if(visible)
            jo.CallStatic("ShowLodingMessage", message);
        else
            jo.CallStatic("HideLodingMessage");
    }
    
    public static void ShowWeb(string url)
    {
        AndroidJavaClass jo = new AndroidJavaClass("com.pribenex.aquaman.AquaManActivity");
        jo.CallStatic("ShowWeb", url);
    }
    
    private void CallBackLogin(string data)
    {
        print(data);
        // The parsed keys and list are parallel, so the index of a key in keys picks its value in
        // list.
        JSONObject jObject = new JSONObject(data);
        
        print(jObject.list.Count);
        print(jObject.keys.IndexOf("Result"));
        
        // A reply without Result is treated as a failed connection and leaves every static field
        // unchanged.
        if(jObject.keys.IndexOf("Result") == -1)
        {
            UnityEngine.Debug.LogError("Server Connection Fail!");
            return;
        }
        
        // 로그인 정보 확인
        JSONObject jLoginResult = (JSONObject)jObject.list[jObject.keys.IndexOf("Result")];
        // "0" means success; any other code, or a JSON null, logs the server's Message and returns
        // before any field is set.
        if(jLoginResult.str != "0")
        {
            JSONObject jLoginMessage = (JSONObject)jObject.list[jObject.keys.IndexOf("Message")];

            if(jLoginResult.type == JSONObject.Type.NULL) // 서버가 다운된 상태
            {
                UnityEngine.Debug.LogError(jLoginMessage.str);
            }
            else
            {
                // Codes 99 and 102 are logged the same way as every other failure code.
                if(jLoginResult.str == "99") // 서버가 다운된 상태
                {
                    UnityEngine.Debug.LogError(jLoginMessage.str);
                }
                else if(jLoginResult.str == "102")  // Master Data Version Check Warring
                {
                    UnityEngine.Debug.LogError(jLoginMessage.str);
                }
                else
                    UnityEngine.Debug.LogError(jLoginMessage.str);
            }
            return;
        }
        
        // 서버에서 부여한 사용자 일련번호
        JSONObject jUserSN = (JSONObject)jObject.list[jObject.keys.IndexOf("UserSN")];
        UserSN = Convert.ToInt32(jUserSN.str);
        
        // 인증 코드 저장(다른 통신시에 유저정보 확인을 위해..)
        JSONObject jUserAuthCode = (JSONObject)jObject.list[jObject.keys.IndexOf("UserAuthCode")];
        // Kept so later requests can prove who the user is, as CallBackWeekRankReward does.
        UserAuthCode = jUserAuthCode.str;
        
        // 닉네임
        JSONObject jNickName = (JSONObject)jObject.list[jObject.keys.IndexOf("NickName")];
        NickName = jNickName.str;
        
        // 국가 정보
        
        JSONObject jNationType = (JSONObject)jObject.list[jObject.keys.IndexOf("NationType")];
        NationType = jNationType.str;

        // 지난주 랭킹
        JSONObject jPrevRank = (JSONObject)jObject.list[jObject.keys.IndexOf("PrevRank")];

        // The new-user flag is cleared only after a successful login.
        PlayerPrefs.SetInt("IsNewUser", 0);

        string NewJem = "0";
        // Ranks 1, 2 and 3 give 20, 10 and 5 pearls; any other rank leaves "0" and shows no
        // dialog. For PrevRank "2" the dialog reads "Last week ranked No.2 / Reward : 10Pearls"
        // and passes "10" as the argument.
        if(jPrevRank.str == "1")
            NewJem = "20";
        else if(jPrevRank.str == "2")
            NewJem = "10";
        else if(jPrevRank.str == "3")
            NewJem = "5";

        if(NewJem != "0")
        {
            ShowMessageBox("Congratulations!", "Last week ranked No." + jPrevRank.str + "\nReward : " + NewJem + "Pearls", true, "GameManager", "CallBackWeekRankReward", NewJem);
        }

        print(UserSN);
        print(NickName);
        print(NationType);

        print(jPrevRank.str);
    }

    void CallBackWeekRankReward(string data)
    {
        // data is the pearl amount passed through the dialog, for example "10". If no DataManager
        // object exists, nothing is granted or reported.
        GameObject DataObject = GameObject.Find("DataManager");
        DataCtrl dataCtrl = null;

        if(DataObject != null)
        {
            print("WeekRank Reward : " + data);

            dataCtrl = DataObject.GetComponent<DataCtrl>();
            dataCtrl.GainGoldCoin(Convert.ToInt32(data));
            // The reward is saved locally before the server is told it was claimed; that request
            // has no reply callback.
            dataCtrl.SaveGameData();

            WWWForm api = new WWWForm();
            api.AddField("nUserSN", GameCtrl.UserSN);
            api.AddField("szUserAuthCode", GameCtrl.UserAuthCode);
            NetCtrl.Instance.SendServerMessage("CompletePrevReward", api, string.Empty, null);
        }
    }
}
