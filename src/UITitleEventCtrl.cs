/*
 * Drives the title scene's menus: Start fades in from black and opens the main title, and each
 * Call...UI method shows one panel, hides the rest and refreshes that panel from DataCtrl or
 * GameCtrl. Option toggles write BGM and FX to DataCtrl and save at once. Nickname and country
 * changes go through GameCtrl message boxes that call back by method name on the UIEvent object,
 * then post a form through NetCtrl whose JSON reply returns to a CallBack method here. m_ActiveUI
 * remembers the open panel so CallLodingUI can hide and restore it.
 */
using UnityEngine;

/// <summary>
/// Groups the on/off button pairs for music and effects with the country flag sprite on the options
/// panel.
/// </summary>
[System.Serializable]
public class SoundBT {
	public GameObject BGM_On;
	public GameObject BGM_Off;
	public GameObject FX_On;
	public GameObject FX_Off;
	public UISprite Country;
}

/// <summary>
/// The three ranking tabs; the selected one is tinted (1, 0.5, 0.5) and the others white.
/// </summary>
[System.Serializable]
public class RankBT {
	public UISlicedSprite BestBT;
	public UISlicedSprite WeekBT;
	public UISlicedSprite TotalBT;
}

public class UITitleEventCtrl : MonoBehaviour {

	public bool TestMode = false;

	public UILabel TotalGamePlayed;
	public UILabel TotalDistance;
	public UILabel BestDistance;
	public UILabel MonsterKilled;
	public UILabel BossMonsterKilled;

	public SoundBT OptionBT;

	public GameObject FrontBG;

	public GameObject MainTitleUI;
	public GameObject OptionUI;
	public GameObject CountrySelectUI;
	public GameObject StateUI;
	public GameObject GameCenterUI;
	public GameObject RankUI;
	public GameObject HelpUI;
	public GameObject HelpView;

	public UILabel NickNameLabel;

	public DataCtrl m_DataCtrl;
	public RankCtrl m_RankCtrl;

	public RankBT RankBTs;

	/// <summary>
	/// Set by every panel method except CallCountrySelectUI, which leaves the previous panel
	/// recorded.
	/// </summary>
	private GameObject m_ActiveUI;

	// Use this for initialization
	void Start () {

		// In the editor all saved preferences are wiped and data reloaded, so each editor run
		// starts from fresh data.
		if(Application.isEditor) {			
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			m_DataCtrl.LoadGameData();
		}

		CameraFade.StartAlphaFade( Color.black, true, 2f, 0f);
		CallMainTitle();

		SoundCtrl.PlayBGSound(true, 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void CallMainTitle()
	{
		FrontBG.SetActive(true);
		MainTitleUI.SetActive(true);
		OptionUI.SetActive(false);
		StateUI.SetActive(false);
		GameCenterUI.SetActive(false);
		RankUI.SetActive(false);
		HelpUI.SetActive(false);
		HelpView.SetActive(false);
		
		CountrySelectUI.SetActive(false);
		m_ActiveUI = MainTitleUI;

		// Ads are shown on the title and hidden again by CallGameCenterUI.
		AdMobCtrl.Visible(true);

		m_RankCtrl.Clear();
	}

	void CallOptionUI()
	{
		FrontBG.SetActive(false);
		MainTitleUI.SetActive(false);
		OptionUI.SetActive(true);
		StateUI.SetActive(false);
		GameCenterUI.SetActive(false);
		RankUI.SetActive(false);
		HelpUI.SetActive(false);
		HelpView.SetActive(false);

		CountrySelectUI.SetActive(false);
		m_ActiveUI = OptionUI;

		// The on/off buttons are synced to the saved BGM and FX flags each time the panel opens.
		if(m_DataCtrl.BGM == false) {
			OptionBT.BGM_On.SetActive(false);
			OptionBT.BGM_Off.SetActive(true);
		}
		else {
			OptionBT.BGM_On.SetActive(true);
			OptionBT.BGM_Off.SetActive(false);
		}

		if(m_DataCtrl.FX == false) {
			OptionBT.FX_On.SetActive(false);
			OptionBT.FX_Off.SetActive(true);
		}
		else {
			OptionBT.FX_On.SetActive(true);
			OptionBT.FX_Off.SetActive(false);
		}

		UpdateNickName();
		// Nation codes must be three characters; any other length becomes NONE, so a code ABC
		// shows sprite flag_ABC and a five-letter one shows flag_NONE.
		if(GameCtrl.NationType.Length != 3) {
			GameCtrl.NationType = "NONE";
		}
		OptionBT.Country.spriteName = "flag_" + GameCtrl.NationType;
	}

	void CallStateUI()
	{
		FrontBG.SetActive(false);
		MainTitleUI.SetActive(false);
		OptionUI.SetActive(false);
		StateUI.SetActive(true);
		GameCenterUI.SetActive(false);
		RankUI.SetActive(false);
		HelpUI.SetActive(false);
		HelpView.SetActive(false);
	
		CountrySelectUI.SetActive(false);
		m_ActiveUI = StateUI;

		// Distances are shown with an " m" suffix; counts are shown as plain numbers.
		TotalGamePlayed.text = m_DataCtrl.TotalGamesPlayedCount.ToString();
		TotalDistance.text = m_DataCtrl.TotalMoveDistance.ToString() + " m";
		BestDistance.text = m_DataCtrl.BestMoveDistance.ToString() + " m";
		MonsterKilled.text = m_DataCtrl.MonsterKilled.ToString();
		BossMonsterKilled.text = m_DataCtrl.BossMonsterKilled.ToString();
	}

	void CallGameCenterUI()
	{
		AdMobCtrl.Visible(false);
		FrontBG.SetActive(false);
		MainTitleUI.SetActive(false);
		OptionUI.SetActive(false);
		StateUI.SetActive(false);
		GameCenterUI.SetActive(true);
		RankUI.SetActive(true);
		HelpUI.SetActive(false);
		CountrySelectUI.SetActive(false);
		m_ActiveUI = GameCenterUI;

		// Loads the week time, then selects the week tab, so the week ranking is the default view.
		m_RankCtrl.CallWeekTime();
		CallWeekRank();
	}

	void CallHelpUI()
	{
		FrontBG.SetActive(true);
		MainTitleUI.SetActive(false);
		OptionUI.SetActive(false);
		StateUI.SetActive(false);
		GameCenterUI.SetActive(false);
		RankUI.SetActive(false);
		HelpUI.SetActive(true);
		HelpView.SetActive(true);
	
		CountrySelectUI.SetActive(false);
		m_ActiveUI = HelpUI;

		UIScrollBar scrollBar = HelpUI.GetComponentInChildren<UIScrollBar>();
		if(scrollBar != null) {
			// Reopening help scrolls back to the top.
			scrollBar.scrollValue = 0;
		}
	}

	void CallCountrySelectUI()
	{
		FrontBG.SetActive(false);
		MainTitleUI.SetActive(false);
		OptionUI.SetActive(false);
		StateUI.SetActive(false);
		GameCenterUI.SetActive(false);
		RankUI.SetActive(false);
		HelpUI.SetActive(false);
		HelpView.SetActive(false);
		
		CountrySelectUI.SetActive(true);
	}

	void CallBuyFullMessage()
	{
		
		string text = "Want to buy the full version?";
		// Confirmation box whose accept button calls CallBackBuyFullMessage, which opens the store
		// page through GameCtrl.ShowWeb.
		GameCtrl.ShowMessageBox("Buy", text, true, "UIEvent", "CallBackBuyFullMessage");
	}
	
	void CallBackBuyFullMessage()
	{

		string url = string.Empty;

		url = "market://details?id=com.pribenex.aquamans";
		
		GameCtrl.ShowWeb(url);
	}

	/// <summary>
	/// Hides the recorded panel while a loading message is up and shows it again when visible is
	/// false.
	/// </summary>
	public void CallLodingUI( bool visible )
	{
		if(visible == true) {
			m_ActiveUI.SetActive(false);
		}
		else {
			m_ActiveUI.SetActive(true);
		}
	}

	void UpdateNickName()
	{
		NickNameLabel.text = GameCtrl.NickName;
	}

	void SendCountryUpdate( string data )
	{
		// Needs a user number of at least 1 and a non-empty auth code; otherwise an error box is
		// shown and nothing is sent.
		if(GameCtrl.UserSN < 1 || GameCtrl.UserAuthCode == string.Empty) {
			GameCtrl.ShowMessageBox( "Error", "Server Connection Fail!", false, string.Empty, string.Empty );
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("nUserSN", GameCtrl.UserSN);
		form.AddField("szUserAuthCode", GameCtrl.UserAuthCode);
		form.AddField("szNationType", data);
		// The server reply is delivered to CallBackUpdateNationType on this object.
		NetCtrl.Instance.SendServerMessage("UpdateNationType", form, "CallBackUpdateNationType", this.gameObject);
	}

	void GameStartBT()
	{
		// Saves, records one played game, saves again, then starts the StartAnimation object's
		// animation if that object exists.
		m_DataCtrl.SaveGameData();
		m_DataCtrl.UsePlayedGame(1);
		m_DataCtrl.SaveGameData();

		GameObject obj = GameObject.Find("StartAnimation");
		if(obj != null) {
			StartAnimation script = obj.GetComponent<StartAnimation>();
			script.AniStart();
		}
	}

	void CallBackBT()
	{
		CallMainTitle();
	}

	void CallCancelBT()
	{
		CallOptionUI();
	}
	
	/// <summary>
	/// Each music toggle saves the new flag at once and starts or stops background track 0; the
	/// effect toggles only save their flag.
	/// </summary>
	void CallBGMOn()
	{
		OptionBT.BGM_On.SetActive(true);
		OptionBT.BGM_Off.SetActive(false);

		m_DataCtrl.BGM = true;
		m_DataCtrl.SaveGameData();
		SoundCtrl.PlayBGSound(true, 0);
	}

	void CallBGMOff()
	{
		OptionBT.BGM_On.SetActive(false);
		OptionBT.BGM_Off.SetActive(true);

		m_DataCtrl.BGM = false;
		m_DataCtrl.SaveGameData();
		SoundCtrl.PlayBGSound(false, 0);
	}

	void CallFXOn()
	{
		OptionBT.FX_On.SetActive(true);
		OptionBT.FX_Off.SetActive(false);

		m_DataCtrl.FX = true;
		m_DataCtrl.SaveGameData();
	}
	
	void CallFxOff()
	{
		OptionBT.FX_On.SetActive(false);
		OptionBT.FX_Off.SetActive(true);

		m_DataCtrl.FX = false;
		m_DataCtrl.SaveGameData();
	}

	void CallNinkNameChangeBT()
	{
		// Renaming is skipped in the editor.
		if(Application.isEditor) {
			return;
		}

		GameCtrl.ShowInputMessageBox( "NickName", "Enter a New NickName?", "UIEvent", "CallBackChangeNickName" );
	}

	/// <summary>
	/// Each tab method tints its own button, resets the other two, then asks RankCtrl for that
	/// ranking.
	/// </summary>
	void CallBestRank()
	{
		RankBTs.BestBT.color = new Color(1f, 0.5f, 0.5f, 1f);
		RankBTs.WeekBT.color = new Color(1f, 1f, 1f, 1f);
		RankBTs.TotalBT.color = new Color(1f, 1f, 1f, 1f);
		m_RankCtrl.SetBestRanking();
	}

	void CallWeekRank()
	{
		RankBTs.BestBT.color = new Color(1f, 1f, 1f, 1f);
		RankBTs.WeekBT.color = new Color(1f, 0.5f, 0.5f, 1f);
		RankBTs.TotalBT.color = new Color(1f, 1f, 1f, 1f);
		m_RankCtrl.SetWeekRanking();
	}

	void CallTotalRank()
	{
		RankBTs.BestBT.color = new Color(1f, 1f, 1f, 1f);
		RankBTs.WeekBT.color = new Color(1f, 1f, 1f, 1f);
		RankBTs.TotalBT.color = new Color(1f, 0.5f, 0.5f, 1f);
		m_RankCtrl.SetTotalRanking();
	}

	/// <summary>
	/// Reads the country name from the clicked button's LoadCountryNameCtrl label; in the editor it
	/// is sent at once, elsewhere a confirm box passes it to SendCountryUpdate.
	/// </summary>
	void CallCountryChangeBT(GameObject bt)
	{
		LoadCountryNameCtrl country = bt.GetComponent<LoadCountryNameCtrl>();
		if(country == null) {
			return;
		}
		print(country.Name.text);

		if(Application.isEditor)
		{
			SendCountryUpdate(country.Name.text);
			return;
		}
		GameCtrl.ShowMessageBox("Country Select", "Want to apply this Country?\nSelected : " + country.Name.text, true, "UIEvent", "SendCountryUpdate", country.Name.text );
	}

	void CallBackChangeNickName( string data )
	{
		// Unlike SendCountryUpdate, a missing login here returns without any message.
		if(GameCtrl.UserSN < 1 || GameCtrl.UserAuthCode == string.Empty) {
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("nUserSN", GameCtrl.UserSN);
		form.AddField("szUserAuthCode", GameCtrl.UserAuthCode);
		form.AddField("szNickName", data );
		NetCtrl.Instance.SendServerMessage("UpdateNickName", form, "CallBackUpdateNickName", this.gameObject);
	}

	/// <summary>
	/// Parses the JSON reply; with no Result key the loading message is hidden and a connection
	/// error shown. A Result of "0" means success, and the returned NickName is stored and shown;
	/// for every other Result one of the branches below shows the server's Message text.
	/// </summary>
	void CallBackUpdateNickName(string data)
	{
		print(data);
		JSONObject obj = new JSONObject(data);
		
		print(obj.list.Count);
		print(obj.keys.IndexOf("Result"));
		if(obj.keys.IndexOf("Result") == -1) {
			GameCtrl.LodingMessage(false);
			GameCtrl.ShowMessageBox( "Error", "Server Connection Fail!", false, string.Empty, string.Empty );
			return;
		}
		
		JSONObject result = (JSONObject)obj.list[obj.keys.IndexOf("Result")];
		
		if(result.str != "0") {
			GameCtrl.LodingMessage(false);
			JSONObject message = (JSONObject)obj.list[obj.keys.IndexOf("Message")];		
			if(result.type == JSONObject.Type.NULL || result.str != "99") {
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			else if(result.str != "102") {
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			else if(result.str != "104") {
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			else if(result.str != "105") {		
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			return;
		}
		JSONObject nickName = (JSONObject)obj.list[obj.keys.IndexOf("NickName")];
		GameCtrl.NickName = nickName.str;
		
		UpdateNickName();
	}

	/// <summary>
	/// Handles the reply like CallBackUpdateNickName, but on success stores NationType instead.
	/// </summary>
	void CallBackUpdateNationType(string data)
	{
		print(data);
		JSONObject obj = new JSONObject(data);
		
		print(obj.list.Count);
		print(obj.keys.IndexOf("Result"));
		if(obj.keys.IndexOf("Result") == -1) {
			GameCtrl.LodingMessage(false);
			GameCtrl.ShowMessageBox( "Error", "Server Connection Fail!", false, string.Empty, string.Empty );
			return;
		}
		
		JSONObject result = (JSONObject)obj.list[obj.keys.IndexOf("Result")];
		
		if(result.str != "0") {
			GameCtrl.LodingMessage(false);
			JSONObject message = (JSONObject)obj.list[obj.keys.IndexOf("Message")];		
			if(result.type == JSONObject.Type.NULL || result.str != "99") {
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			else if(result.str != "102") {
				GameCtrl.ShowMessageBox( "Error", message.str, false, string.Empty, string.Empty );
			}
			return;
		}
		JSONObject nationType = (JSONObject)obj.list[obj.keys.IndexOf("NationType")];
		GameCtrl.NationType = nationType.str;

		// CallOptionUI then rewrites this sprite name with the flag_ prefix, so that form is what
		// the panel ends up showing.
		OptionBT.Country.spriteName = GameCtrl.NationType;

		CallOptionUI();
	}
}
