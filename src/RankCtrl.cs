/*
 * Displays a paged leaderboard from a pool of 100 pre-instantiated row objects and a matching list
 * of 100 UserData records. SetWeekRanking, SetBestRanking and SetTotalRanking record the ranking
 * type, clear the rows and post the user's serial number and auth code to the server.
 * CallBackRankListAll copies the reply into the records, lays out the first page and fills the
 * player's own row through MyRankSetting. Update watches the scroll bar and, at either end,
 * rebuilds a shifted window through NextPageUpdate or PrevPageUpdate, which share m_index and
 * m_LastIndex. CallWeekTime leads to a per-second countdown shown in WeekTimeLabel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

public class RankCtrl : MonoBehaviour 
{
	// Enumerations
	public enum RANKTYPE
	{
		/// <summary>
		/// Only WEEK changes how rows look, with crowns and blank numbers for ranks below 4; BEST
		/// and TOTAL differ only in the request name sent.
		/// </summary>
		WEEK = 0,
		BEST = 1,
		TOTAL = 2,	
	}
	
	// Time units in seconds
	private const int Day = 86400;
	private const int Hour = 3600;
	private const int Minute = 60;
	
	// public field
	public GameObject Item;
	public GameObject Grid; 
	public UIScrollBar ScrollBar;
	public GameObject MyRank;
	public UILabel WeekTimeLabel;
	public GameObject WeekTimeUI;
	
	// private field	
	private List<GameObject> m_ItemList;	
	/// <summary>
	/// Start fills it with generated entries and CallBackRankListAll overwrites them in place from
	/// index 0, so a response can hold at most 100 entries.
	/// </summary>
	private List<UserData>	 m_UserDataList;
	private UIGrid	m_uiGrid;
	/// <summary>
	/// Serves both as the next pool slot for AddItem, which increments it, and as the data index
	/// where a page window starts; because both advance together, a rebuild leaves m_index equal to
	/// m_LastIndex.
	/// </summary>
	private int 	m_index;
	private int 	m_LastIndex;
	private int		m_CurrPageCnt = 11;
	/// <summary>
	/// Width of the first page and of the window PrevPageUpdate builds; CallBackRankListAll resets
	/// it to 20, or to the entry count when paging is off.
	/// </summary>
	private int		m_PageCnt = 20;
	private int		m_MaxItem;
	private int     m_WeekTime;
	/// <summary>
	/// When m_MaxItem is at or below this, every entry fits on the first page and both page updates
	/// return at once.
	/// </summary>
	private int		m_MinItem = 30;
	
	/// <summary>
	/// Latch allowing one page change per visit to a scroll end.
	/// </summary>
	private bool	m_UpdateItem;
	
	private string	m_myrank;
	
	private RANKTYPE m_type;
	
	void Start () 
	{
		m_ItemList = new List<GameObject>();
		m_UserDataList = new List<UserData>();
		for(int i = 0; i < 100; ++i) 
		{
			GameObject item = Instantiate(Item) as GameObject;
			item.SetActive(false);
			m_ItemList.Add(item);		
			
			UserData userdata = new UserData();
			userdata.Rank = (i + 1).ToString();
			userdata.Country = SystemLanguage.Korean.ToString();
			userdata.Name = "teamcp"+i.ToString();
			userdata.Distance = "10000"+i.ToString();
			m_UserDataList.Add(userdata);
		}
		m_index = 0;
		m_uiGrid = Grid.GetComponent<UIGrid>();
	}
	
	void Update () 
	{
		// Bottom of the bar (1) advances the window; the top (0) goes back only once the window
		// start is past the first page.
		if(ScrollBar.scrollValue >= 1.0f && m_UpdateItem == false && m_LastIndex != m_ItemList.Count)
		{
			m_UpdateItem = true;
			NextPageUpdate();
		}
		else if(ScrollBar.scrollValue <= 0.0f && m_UpdateItem == false && m_index != 0 && m_index > m_PageCnt)
		{
			m_UpdateItem = true;
			PrevPageUpdate();	
		}
		// The latch reopens only while the bar is strictly between its ends.
		if(ScrollBar.scrollValue > 0.0f && ScrollBar.scrollValue < 1.0f)
		{
			m_UpdateItem = false;
		}
	}
	
	/// <summary>
	/// Pooled rows are scene-root objects that Clear detaches from Grid, so they are destroyed here
	/// explicitly.
	/// </summary>
	void OnDestroy()
	{
		if(m_ItemList == null)
			return; 
		foreach(GameObject obj in m_ItemList)
		{
			DestroyObject(obj);
		}
		m_ItemList.Clear();
	}
	
	/// <summary>
	/// Uses the next pool slot and advances m_index; when the pool is used up, the call does
	/// nothing.
	/// </summary>
	void AddItem(string rank, string country, string name, string distance, Color color)
	{
		if(m_ItemList.Count <= m_index)
			return;
		GameObject item = m_ItemList[m_index++];
		item.SetActive(true);		
		int crank = Convert.ToInt32(rank);
		UISprite sprite = null;
		foreach(Transform t in item.transform)
		{
			if(t.gameObject.name == "Number_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();	
				label.color = color;
				// The top three weekly ranks show a crown instead, so their number text is
				// blanked.
				if(crank < 4 && m_type == RANKTYPE.WEEK)
				{
					label.text = string.Empty;
				}
				else
				{
					label.text = rank;
				}
			}
			else if(t.gameObject.name == "Name_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();
				label.text = name;	
				label.color = color;
			}
			else if(t.gameObject.name == "Distance_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();
				label.text = distance;	
				label.color = color;
			}
			else if(t.gameObject.name == "CountryImg")
			{
				sprite = t.gameObject.GetComponent<UISprite>();
			}	
			else if(t.gameObject.name == "Crown_1")
			{			
				if( rank == "1" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
			else if(t.gameObject.name == "Crown_2")
			{
				if( rank == "2" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
			else if(t.gameObject.name == "Crown_3")
			{
				if( rank == "3" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
		}		
		ChangeCountry(sprite, country);	
		// Reparenting keeps world scale, so local scale is reset to 1 to match the grid.
		item.transform.parent = Grid.transform;	
		item.transform.localScale = new Vector3(1f,1f,1f);
	}
	
	/// <summary>
	/// Only three-character codes get a flag: "KOR" becomes "flag_KOR", while "Korean", as written
	/// in Start, becomes "flag_NONE".
	/// </summary>
	void ChangeCountry(UISprite sprite , string country)
	{
		if(country.Length != 3)
		{
			sprite.spriteName = "flag_NONE";
		}
		else
		{
			sprite.spriteName = "flag_" + country;
		}	
	}
	
	/// <summary>
	/// Leaves m_index unchanged, so callers set the window start themselves.
	/// </summary>
	public void Clear()
	{
		if( null == m_ItemList)
			return;
		foreach(GameObject obj in m_ItemList)
		{
			obj.transform.parent = null;
			obj.SetActive(false);
		}
		ScrollBar.scrollValue = 0;
	}	

	/// <summary>
	/// The three Set methods share one flow: set m_type and the week-timer panel even if the guard
	/// then fails; refuse when the user has no serial number or auth code; otherwise clear rows,
	/// post the form and show a loading message that CallBackRankListAll hides.
	/// </summary>
	public void SetBestRanking()
	{
		m_type = RANKTYPE.BEST;
		WeekTimeUI.SetActive(false);
		if(GameCtrl.UserSN  < 1  || GameCtrl.UserAuthCode == string.Empty)
		{
			GameCtrl.ShowMessageBox("RankList",
				"Ranking list can not be imported.",
				false,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty);
			return;	
		}
		Clear();
		WWWForm form = new WWWForm();
		form.AddField("nUserSN", GameCtrl.UserSN);
		form.AddField("szUserAuthCode", GameCtrl.UserAuthCode);	
		NetCtrl.Instance.SendServerMessage("RankingListBest",form,"CallBackRankListAll", gameObject);	
		GameCtrl.LodingMessage(true, "Loding...");
	}
	
	public void SetWeekRanking()
	{
		m_type = RANKTYPE.WEEK;
		WeekTimeUI.SetActive(true);
		if(GameCtrl.UserSN  < 1  || GameCtrl.UserAuthCode == string.Empty)
		{
			GameCtrl.ShowMessageBox("RankList",
				"Ranking list can not be imported.",
				false,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty);
			return;	
		}
		Clear();
		WWWForm form = new WWWForm();
		form.AddField("nUserSN", GameCtrl.UserSN);
		form.AddField("szUserAuthCode", GameCtrl.UserAuthCode);	
		NetCtrl.Instance.SendServerMessage("RankingListWeek",form,"CallBackRankListAll", gameObject);
		GameCtrl.LodingMessage(true, "Loding...");
	}
	
	public void SetTotalRanking()
	{
		m_type = RANKTYPE.TOTAL;
		WeekTimeUI.SetActive(false);
		if(GameCtrl.UserSN  < 1  || GameCtrl.UserAuthCode == string.Empty)
		{
			GameCtrl.ShowMessageBox("RankList",
				"Ranking list can not be imported.",
				false,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty);
			return;	
		}
		Clear();
		WWWForm form = new WWWForm();
		form.AddField("nUserSN", GameCtrl.UserSN);
		form.AddField("szUserAuthCode", GameCtrl.UserAuthCode);	
		NetCtrl.Instance.SendServerMessage("RankingListAll",form,"CallBackRankListAll", gameObject);
		GameCtrl.LodingMessage(true, "Loding...");
	}
	
	/// <summary>
	/// With 50 entries after the first page (m_index 20), the end becomes 31 and the start 9, so
	/// rows 9 to 30 show; the next call shows 20 to 41, then 31 to 49 once the end is capped at
	/// m_MaxItem.
	/// </summary>
	void NextPageUpdate()
	{
		if(m_MaxItem <= m_MinItem)
			return;
		if(m_index + m_CurrPageCnt > m_MaxItem)
		{
			m_LastIndex = m_MaxItem;
		}
		else
		{			
			m_LastIndex = m_index + m_CurrPageCnt;
		}
		m_index -= m_CurrPageCnt;
		Clear();
		for( int i = m_index; i < m_LastIndex; ++i)
		{
			Color color = Color.white;
			if(m_UserDataList[i].Rank == m_myrank)
			{
				color = Color.yellow;
			}
			AddItem(m_UserDataList[i].Rank,
					m_UserDataList[i].Country,
					m_UserDataList[i].Name,
					m_UserDataList[i].Distance, color);
		}	
		m_uiGrid.Reposition();	
		if(m_LastIndex != m_MaxItem)
		{
			ScrollBar.scrollValue = 0;
		}
	}
	
	/// <summary>
	/// From an end of 50, the end drops by 11 to 39 and the start becomes 39 - 20 = 19, so rows 19
	/// to 38 show; a start below 0 snaps back to the first page.
	/// </summary>
	void PrevPageUpdate()
	{
		if(m_MaxItem <= m_MinItem)
			return;
		if(m_index < 0)
		{
			m_index = 0;
			m_LastIndex = m_PageCnt;
		}
		else
		{
			m_LastIndex -= m_CurrPageCnt;
			m_index = m_LastIndex - m_PageCnt;
		}
		// 빼기를 해줬는데 마이너스면 다 돌았으니 리셋.
		if(m_index < 0)
		{
			m_index = 0;
			m_LastIndex = m_PageCnt;
		}
		Clear();
		for( int i = m_index; i < m_LastIndex; ++i)
		{			
			Color color = Color.white;
			if(m_UserDataList[i].Rank == m_myrank)
			{
				color = Color.yellow;
			}
			AddItem(m_UserDataList[i].Rank,
					m_UserDataList[i].Country,
					m_UserDataList[i].Name,
					m_UserDataList[i].Distance, color);
		}
		
		m_uiGrid.Reposition();	
		ScrollBar.scrollValue = 1;
	}
	
	/// <summary>
	/// Fills the fixed MyRank row like AddItem, without tint, and stores the rank for page
	/// rebuilds; a distance of "0" turns the rank into "9999", so no crown shows and the label
	/// reads 9999.
	/// </summary>
	public void MyRankSetting(string rank, string ninkname, string distance, string country)
	{
		if(distance == "0")
			rank = "9999";
		m_myrank = rank;
		UISprite sprite = null;
		int crank = Convert.ToInt32(rank);
		foreach(Transform t in MyRank.transform)
		{
			if(t.gameObject.name == "Number_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();
				if(crank < 4  && m_type == RANKTYPE.WEEK)
				{
					label.text = string.Empty;
				}
				else
				{
					label.text = rank;
				}
			}
			else if(t.gameObject.name == "Name_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();
				label.text = ninkname;	
			}
			else if(t.gameObject.name == "Distance_Label")
			{
				UILabel label = t.gameObject.GetComponent<UILabel>();
				label.text = distance;	
			}
			else if(t.gameObject.name == "CountryImg")
			{
				sprite = t.gameObject.GetComponent<UISprite>();
			}	
			else if(t.gameObject.name == "Crown_1")
			{			
				if( rank == "1" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
			else if(t.gameObject.name == "Crown_2")
			{
				if( rank == "2" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
			else if(t.gameObject.name == "Crown_3")
			{
				if( rank == "3" && m_type == RANKTYPE.WEEK)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);	
				}
			}
		}		
		ChangeCountry(sprite, country);
	}
	
	public void CallWeekTime()
	{
		NetCtrl.Instance.SendServerMessage("GetInitWeekRankTime",null,"CallBackWeekTime", gameObject);
	}
	
	/// <summary>
	/// Redraws the label each second until the timer's parent is inactive; 93784 seconds shows
	/// "Ends in : 1day 2h 3m 4s" (86400 + 7200 + 180 + 4), then the count drops by one, not below
	/// zero.
	/// </summary>
	IEnumerator UpdateWeekTime()
	{
		string msg="Ends In : ";	
		while(true)
		{
			if(WeekTimeUI.transform.parent.gameObject.activeInHierarchy == false)
			{
				break;	
			}
			msg="Ends in : ";	
			int weektime = m_WeekTime;
			if(weektime >= Day)
			{
				string day = "day";
				if(weektime / Day > 1)
				{
					day = "days ";	
				}
				else
				{
					day = "day ";	
				}	
				msg += (weektime / Day) + day;
				weektime %= Day;
			}
			else
			{
				msg += "0day ";	
			}
			
			if(weektime >= Hour)
			{
				msg += (weektime / Hour )+ "h ";
				weektime %= Hour;
			}
			else
			{
				msg += "0h ";	
			}		
			
			if(weektime >= Minute)
			{
				msg += (weektime / Minute )+ "m ";
				weektime %= Minute;
			}
			else
			{
				msg += "0m ";	
			}
			
			WeekTimeLabel.text = msg + weektime + "s";
			
			m_WeekTime--;
			if(m_WeekTime < 0)
			{
				m_WeekTime = 0;	
			}
			yield return new WaitForSeconds(1f);	
		}		
		
	}
	
	/// <summary>
	/// Fields from position 2 onward are read as entries with Rank, NickName, Score and NationType,
	/// so 52 fields give 50 entries. A missing Result shows a connection error, and any Result
	/// other than "0" shows the server's Message; both paths hide the loading message first.
	/// </summary>
	void CallBackRankListAll(string data)
	{
		print (data);	
	
		JSONObject rootJobj = new JSONObject(data);
		
		print (rootJobj.list.Count);
		print (rootJobj.keys.IndexOf("Result"));	
		
		if(rootJobj.keys.IndexOf("Result") == -1)
		{					
			GameCtrl.LodingMessage(false, string.Empty);
			GameCtrl.ShowMessageBox("Error",
				"Server Connection Fail!",
				false,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty);
			return;
		}
		JSONObject result = rootJobj.list[rootJobj.keys.IndexOf("Result")] as JSONObject;

		if(result.str != "0"){
			GameCtrl.LodingMessage(false, string.Empty);	
			JSONObject message = rootJobj.list[rootJobj.keys.IndexOf("Message")] as JSONObject;				
			if(result.type == JSONObject.Type.NULL || result.str != "101")
			{
				GameCtrl.ShowMessageBox("Error",
					message.str,
					false,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty);				
			}
			else if(result.str != "102")
			{
				GameCtrl.ShowMessageBox("Error",
					message.str,
					false,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty);
			}
			return;
		}

		JSONObject RankListObj = rootJobj.list[rootJobj.keys.IndexOf("MyRank")] as JSONObject;
		print (RankListObj.print());

		JSONObject MyRank = RankListObj.list[RankListObj.keys.IndexOf("Rank")] as JSONObject;
		JSONObject MyScore = RankListObj.list[RankListObj.keys.IndexOf("Score")] as JSONObject;
		
		print(rootJobj.list.Count);
		for(int i =0; i < rootJobj.list.Count - 2; ++i)
		{				
			JSONObject jobj = rootJobj.list[i + 2] as JSONObject;
			print (jobj.print());
			
			JSONObject Rank = jobj.list[jobj.keys.IndexOf("Rank")] as JSONObject;
			m_UserDataList[i].Rank = Rank.str;
			
			JSONObject NickName = jobj.list[jobj.keys.IndexOf("NickName")] as JSONObject;	
			m_UserDataList[i].Name = NickName.str;
			
			JSONObject Score = jobj.list[jobj.keys.IndexOf("Score")] as JSONObject;
			m_UserDataList[i].Distance = Score.str;
			
			JSONObject Country = jobj.list[jobj.keys.IndexOf("NationType")] as JSONObject;		
			m_UserDataList[i].Country = Country.str;
			
		}
		
		m_MaxItem = rootJobj.list.Count - 2;
		m_PageCnt = 20;
		// With 25 entries, m_PageCnt becomes 25 and all of them show with paging off; with 50, the
		// first 20 show.
		if(m_MaxItem <= m_MinItem)
		{
			m_PageCnt = m_MaxItem;
		}
		
		m_index = 0;
		for( int i = 0; i < m_PageCnt; ++i)
		{
			Color color = Color.white;
			// Compares against the reply's rank because m_myrank is set only by MyRankSetting
			// below.
			if(m_UserDataList[i].Rank == MyRank.str)
			{
				color = Color.yellow;
			}
			AddItem(m_UserDataList[i].Rank,
					m_UserDataList[i].Country,
					m_UserDataList[i].Name,
					m_UserDataList[i].Distance, color);
		}		
		m_uiGrid.Reposition();
		MyRankSetting(MyRank.str, GameCtrl.NickName, MyScore.str, GameCtrl.NationType);
		GameCtrl.LodingMessage(false, string.Empty);
	}
	
	/// <summary>
	/// Ignores replies with a missing Result or a Result other than "0"; otherwise it truncates the
	/// seconds to an int and starts the countdown.
	/// </summary>
	void CallBackWeekTime(string data)
	{
		print (data);	
	
		JSONObject rootJobj = new JSONObject(data);
		
		print (rootJobj.list.Count);
		print (rootJobj.keys.IndexOf("Result"));		
		
		if(rootJobj.keys.IndexOf("Result") == -1)
		{					
			return;
		}
		JSONObject result = rootJobj.list[rootJobj.keys.IndexOf("Result")] as JSONObject;		

		if(result.str != "0"){
			return;
		}	
		
		JSONObject weektimeObj = rootJobj.list[rootJobj.keys.IndexOf("InitWeekRankTime")] as JSONObject;				
		m_WeekTime = (int) weektimeObj.n;
		print("WeekTime : " + m_WeekTime);
		StartCoroutine(UpdateWeekTime());
		
	}
}
