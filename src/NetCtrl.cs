/*
 * Keeps one persistent object that sends requests to named server endpoints and returns each
 * response text to a callback by message name. Callers pass a key from the table built in Init,
 * and SendMsg runs as a coroutine that delivers the reply only on success.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class NetCtrl : MonoBehaviour {
	public static NetCtrl Instance = null;

	Dictionary< string, string > ServerAddressList;

	/// <summary>
	/// Instance is set only in Start, so a second copy is destroyed here only once the first one
	/// has started.
	/// </summary>
	void Awake() {
		if( Instance != null ) {
			Destroy( gameObject );
		}
	}

	void Start () {
		DontDestroyOnLoad( gameObject );
		Instance = this;
		Init();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so this table must be built once; Start is its only
	/// caller.
	/// </summary>
	void Init() {
		ServerAddressList = new Dictionary<string, string>();

		ServerAddressList.Add( "Login", "http://game.example/game-server/Login/loginUser.php" );
		ServerAddressList.Add( "ResultUpdate", "http://game.example/game-server/Game/saveGameResult.php" );
		ServerAddressList.Add( "RankingListBest", "http://game.example/game-server/Game/getRankListAll.php" );
		ServerAddressList.Add( "RankingListWeek", "http://game.example/game-server/Game/getRankListWeek.php" );
		ServerAddressList.Add( "RankingListAll", "http://game.example/game-server/Game/getRankListDay.php" );
		ServerAddressList.Add( "UpdateNickName", "http://game.example/game-server/Game/updateNickName.php" );
		ServerAddressList.Add( "UpdateNationType", "http://game.example/game-server/Game/updateNationType.php" );
		ServerAddressList.Add( "GetInitWeekRankTime", "http://game.example/game-server/Game/getInitWeekRankTime.php" );
		ServerAddressList.Add( "CompletePrevReward", "http://game.example/game-server/Game/completePrevReward.php" );
		ServerAddressList.Add( "SetItemBuyLog", "http://game.example/game-server/Log/setItemBuyLog.php" );
	}

	/// <summary>
	/// Returns false for an unknown key without sending anything. True only means the request was
	/// started, not that it succeeded.
	/// </summary>
	public bool SendServerMessage( string Address, WWWForm form, string callbackFunName, GameObject obj = null ) {
		if( !ServerAddressList.ContainsKey( Address ) ) {
			return false;
		}

		string Url = ServerAddressList[ Address ];

		StartCoroutine( SendMsg( Url, form, callbackFunName, obj ) );
		return true;
	}

	IEnumerator SendMsg( string Address, WWWForm form, string callbackFunName, GameObject obj ) {
		WWW data = null;

		// With a form the request is a POST, otherwise a GET.
		if( form != null ) {
			data = new WWW( Address, form );
		}
		else {
			data = new WWW( Address );
		}

		yield return data;

		// On a network error the coroutine ends silently and no callback is sent.
		if( data.error != null ) {
			yield break;
		}

		print( data.text );

		// The reply goes to obj if one is given, else to this object when a callback name is set.
		if( obj != null ) {
			obj.SendMessage( callbackFunName, data.text );
		}
		else if( callbackFunName.Length > 0 ) {
			gameObject.SendMessage( callbackFunName, data.text );
		}
	}
}
