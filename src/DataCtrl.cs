/*
 * Holds run and lifetime statistics, coins, settings and owned items, keeps the in-game and
 * game-over labels current, and persists most values through PlayerPrefs. Start loads saved values
 * and then zeroes SilverCoin, which SaveGameData never stores, so silver counts per run while gold
 * carries over. RenewalDistance folds the run into the best and total distances and, for a
 * logged-in user, posts the score through NetCtrl with CallBackResultUpdate named as the reply
 * handler. Only UseBoostItem saves by itself; other changes persist only when SaveGameData is
 * called.
 */
using UnityEngine;
using System;
using System.Timers;



public class DataCtrl : MonoBehaviour 
{

	public UILabel MoveDistanceLabel;
	
	public UILabel CalmCountLabel;
	
	public UILabel Over_SilverLabel;
	public UILabel Over_GoldLabel;
	public UILabel Over_DistanceLabel;
	public UILabel Over_BestDisLabel;
	
	
	public int TotalMoveDistance;
	public int BestMoveDistance;	
	public int MonsterKilled;
	public int BossMonsterKilled;
	public int TotalGamesPlayedCount;
	
	public int SilverCoin;
	public int GoldCoin;
	
	// Setting
	public bool BGM = true;
	public bool FX = true;
	
	// item
	public int BoostItemIndex = -1;
	
	// review
	public bool IsReview;

	//Skin
	public int PlayerSkinIndex;
	public bool PlayerLife;
	public bool PlayerEnergy;
	public bool PlayerShield;

	/// <summary>
	/// Distance of the current run, summed by UpdateMoveDistance and never saved.
	/// </summary>
	private int MoveDistance;
	/// <summary>
	/// Makes the BestEffect spawn only once per run; nothing in this class clears it.
	/// </summary>
	private bool m_IsBestEffect;
	
	void Start () 
	{
		LoadGameData();
		SilverCoin = 0;
		
	}
	
	
	void Update () 
	{
		
	}
	
	public void RenewalDistance()
	{
		// The best value only grows, while the total adds the whole run distance on each call.
		if(BestMoveDistance < MoveDistance)
			BestMoveDistance = MoveDistance;
		
		TotalMoveDistance += MoveDistance;
		
		Over_DistanceLabel.text = MoveDistance.ToString();
		Over_BestDisLabel.text = BestMoveDistance.ToString();
		
		
		print("nUserSN : "+ GameCtrl.UserSN);
		print("nScore : "+ MoveDistance.ToString());
		
		// Without a positive user serial, or with an empty auth code, no request is sent.
		if(GameCtrl.UserSN < 1)
			return;
		if(GameCtrl.UserAuthCode == string.Empty)
			return;
		
		
		WWWForm wf = new WWWForm();
		wf.AddField("nUserSN", GameCtrl.UserSN.ToString());
		wf.AddField("szUserAuthCode", GameCtrl.UserAuthCode);
		wf.AddField("nScore", MoveDistance.ToString());
		
		NetCtrl.Instance.SendServerMessage("ResultUpdate", wf, "CallBackResultUpdate", gameObject );		
		
	}
	
	
	public void MonsterKill(int cnt = 1)
	{
		MonsterKilled += cnt;
	}
	
	public void BossMonsterKill(int cnt = 1)
	{
		BossMonsterKilled += cnt;
	}

	
	public void UsePlayedGame(int cnt = 1)
	{
		TotalGamesPlayedCount += cnt;
	}
	
	/* Coin */
	
	public void GainSilverCoin(int cnt = 1)
	{
		SilverCoin += cnt;
		CalmCountLabel.text = SilverCoin.ToString();
	}
	public bool UseSilverCoin(int cnt = 1)
	{
		// Refuses without changing anything when the balance would go negative: 5 silver and cnt 7
		// gives -2, so it returns false.
		if(SilverCoin - cnt < 0)
			return false;
		
		SilverCoin -= cnt;
		CalmCountLabel.text = SilverCoin.ToString();
		return true;
	}
	
	public void GainGoldCoin(int cnt = 1)
	{
		GoldCoin += cnt;
	}
	
	public bool UseGoldCoin(int cnt = 1)
	{
		if(GoldCoin - cnt < 0)
			return false;
		
		GoldCoin -= cnt;
		return true;
	}

	/* item */

	public bool UseBoostItem()
	{
		// -1 marks no boost item; using one clears the slot and saves at once.
		if(BoostItemIndex < 0)
			return false;

		BoostItemIndex = -1;
		SaveGameData();

		return true;
	}
	
	
	public void UpdateMoveDistance(int distance)
	{
		this.MoveDistance += distance;
		MoveDistanceLabel.text = MoveDistance.ToString();
		
		// The BestMoveDistance > 0 check stops the effect on a first run with no record; with a
		// best of 120 it fires on the update that takes the run from 118 to 125.
		if(!m_IsBestEffect && BestMoveDistance > 0 && BestMoveDistance < MoveDistance)
		{
			m_IsBestEffect = true;
			
			Instantiate(Resources.Load("BestEffect"));
			
		}
	}
	
	public void UpdateCoinCount()
	{
		Over_SilverLabel.text = SilverCoin.ToString();
		
		// Every ten silver becomes one gold by integer division, so 37 silver gives 3 gold; silver
		// is left unchanged, and the gold label shows only the gold just added.
		int t = SilverCoin / 10;
		GainGoldCoin(t);
		
		Over_GoldLabel.text = t.ToString();
	}

	public void LoadGameData()
	{
		// Keys must match the SaveGameData strings exactly, spelling included, or the defaults
		// given here are loaded.
		TotalMoveDistance 		= 	PlayerPrefs.GetInt("TotalMoveDistance",0);
		BestMoveDistance 		= 	PlayerPrefs.GetInt("BestMoveDistance",0);
		
		MonsterKilled 			= 	PlayerPrefs.GetInt("MonsterKilled",0);
		BossMonsterKilled 		= 	PlayerPrefs.GetInt("BossMonsterKilled",0);
		
		TotalGamesPlayedCount 	= 	PlayerPrefs.GetInt("TotalGamesPalyedCount",0);
		
		GoldCoin				=	PlayerPrefs.GetInt("GoldCoin",0);

		// Booleans are stored as 1 or 0; BGM and FX default to on, the other flags to off.
		BGM						=   PlayerPrefs.GetInt("BGM", 1) == 1? true : false;
		FX						=	PlayerPrefs.GetInt("FX", 1) == 1? true : false;

		BoostItemIndex			= 	PlayerPrefs.GetInt("BoostItemIndex", -1);
		PlayerSkinIndex		= 	PlayerPrefs.GetInt("PlayerSkinIndex", 0);
		
		PlayerLife 				= 	PlayerPrefs.GetInt("PlayerLife", 0)==1? true : false;
		PlayerEnergy 			=	PlayerPrefs.GetInt("PlayerEnergy", 0)==1? true : false;
		PlayerShield 			= 	PlayerPrefs.GetInt("PlayerShield", 0)==1? true : false;

		IsReview				= 	PlayerPrefs.GetInt("IsReview", 0)==1? true : false;
	}

	public void SaveGameData()
	{
		PlayerPrefs.SetInt("TotalMoveDistance", TotalMoveDistance);
		PlayerPrefs.SetInt("BestMoveDistance", BestMoveDistance);
		
		PlayerPrefs.SetInt("MonsterKilled", MonsterKilled);
		PlayerPrefs.SetInt("BossMonsterKilled", BossMonsterKilled);
		
		PlayerPrefs.SetInt("TotalGamesPalyedCount", TotalGamesPlayedCount);
		
		PlayerPrefs.SetInt("GoldCoin",GoldCoin);

		PlayerPrefs.SetInt("BGM", BGM?1:0);
		PlayerPrefs.SetInt("FX", FX?1:0);

		PlayerPrefs.SetInt("BoostItemIndex", BoostItemIndex);
		PlayerPrefs.SetInt("PlayerSkinIndex", PlayerSkinIndex);
		
		PlayerPrefs.SetInt("PlayerLife", PlayerLife?1:0);
		PlayerPrefs.SetInt("PlayerEnergy", PlayerEnergy?1:0);
		PlayerPrefs.SetInt("PlayerShield", PlayerShield?1:0);

		PlayerPrefs.SetInt("IsReview", IsReview?1:0);
	}

	/* callback */
	private void CallBackResultUpdate(string data)
	{			
		print(data);
		JSONObject jobj = new JSONObject(data);
		print(jobj.list.Count);
		
		// A reply without a Result key is reported as a connection failure.
		if(jobj.keys.IndexOf("Result") == -1)
		{
			GameCtrl.ShowMessageBox("Error", "Server Connection Fail!");
			return;
		}
		
		JSONObject jResult = (JSONObject)jobj.list[jobj.keys.IndexOf("Result")];
		// Any Result other than the string 0 shows the server's Message and stops; on 0 the UserSN
		// and Score fields are read and printed.
		if(jResult.str != "0")
		{
			JSONObject jMessage = (JSONObject)jobj.list[jobj.keys.IndexOf("Message")];
			if(jResult.type == JSONObject.Type.NULL || jResult.str != "99")
			{
				GameCtrl.ShowMessageBox("Error", jMessage.str);
			}
			else if(jResult.str != "101")
			{
				GameCtrl.ShowMessageBox("Error", jMessage.str);
			}
			else if(jResult.str != "102")
			{
				GameCtrl.ShowMessageBox("Error", jMessage.str);
			}
			return;
		}
		
		JSONObject jUserSN = (JSONObject)jobj.list[jobj.keys.IndexOf("UserSN")];
		JSONObject jScore = (JSONObject)jobj.list[jobj.keys.IndexOf("Score")];
		
		print(jUserSN.str);
		print(jScore.str);
		
	}
}
