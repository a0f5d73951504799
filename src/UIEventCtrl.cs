/*
 * Runs the in-game UI: start shows the play controls, fades in from black, reads saved data from
 * the DataManager object, hides icons for missing items and spawns the saved player skin with its
 * booster. Pause and resume switch Time.timeScale and the button set, while menu and replay fade
 * out into a scene load. CallGameOver starts a coroutine chain that fades the level, slides the
 * game-over panel in and may ask once for a review.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ListItem {
	public string Name;
	public GameObject Item;
	public GameObject Effect;
}

public class UIEventCtrl : MonoBehaviour {

	public GameObject PlayUI;
	public GameObject GameOverUI;
	public GameObject PauseBT;
	public GameObject ResumeBT;
	public GameObject MenuBT;
	public GameObject PauseSprite;
	public GameObject CryActor;
	public GameObject GameOverActor;
	public ListItem[] ItemList;
	public GameObject[] PlayerSkins;
	public GameObject[] BoostItem;

	private PlayerCtrl m_playerCtrl;
	private DataCtrl m_Datactrl;
	/// <summary>
	/// Set by CallGameOver; once true, OnApplicationPause no longer opens the pause menu.
	/// </summary>
	private bool m_IsGameOver;

	// Use this for initialization
	void Start () {

		PlayUI.SetActive(true);
		GameOverUI.SetActive(false);
		ResumeBT.SetActive(false);
		MenuBT.SetActive(false);
		PauseSprite.SetActive(false);
		PauseBT.SetActive(true);

		CameraFade.StartAlphaFade( Color.black, true, 2f, 0f);

		GameObject obj = GameObject.Find("DataManager");
		if(obj != null) {
			m_Datactrl = obj.GetComponent<DataCtrl>();
		}

		InitIcon();
		LoadPlayer(m_Datactrl.PlayerSkinIndex);

		// The integer overload of Random.Range excludes its upper bound, so this picks background
		// track 0 or 1 with equal odds.
		if(Random.Range(0, 2) == 1) {
			SoundCtrl.PlayBGSound(true, 0);
		}
		else {
			SoundCtrl.PlayBGSound(true, 1);
		}
	}

	void Update () {

	}

	void OnApplicationPause(bool pause) {
		if(m_IsGameOver == true)  return;

		if(pause) {
			CallPause();
		}
	}
	
	void LoadPlayer( int index ) {

		if(index < 0 || PlayerSkins.Length <= index) return;

		GameObject player = Instantiate(PlayerSkins[index]) as GameObject;
		
		m_playerCtrl = player.GetComponent<PlayerCtrl>();
		LoadBooster(player,m_Datactrl.BoostItemIndex);
	}

	public void LoadBooster( GameObject player, int index ) {

		if(index < 0 || BoostItem.Length <= index) return;

		// The booster spawns only when UseBoostItem returns true; its BoostItem2Ctrl, if present,
		// gets Height 38 and Speed 12.
		if(m_Datactrl.UseBoostItem() == true) {
		
			GameObject obj = Instantiate(BoostItem[index]) as GameObject;
			
			BoostItem2Ctrl script = obj.GetComponent<BoostItem2Ctrl>();
			if(script != null) {
				script.Height = 38;
				script.Speed = 12;
			}

			// After 0.5 s the booster receives OnTriggerEnter with the player's collider, as if
			// picked up; until then it waits at x = 500.
			StartCoroutine(StartBooster(obj, player));
			obj.transform.position = new Vector3(500, 0, 0);
		}
		
	}

	IEnumerator StartBooster(GameObject obj, GameObject player) {
		yield return new WaitForSeconds(0.5f);
		obj.SendMessage("OnTriggerEnter", player.gameObject.collider);
	}

	public void CallPause() {

		m_playerCtrl.IsPlay = false;
		// With timeScale 0, coroutines waiting on WaitForSeconds stall until CallResume sets it
		// back to 1.
		Time.timeScale = 0f;

		PauseBT.SetActive(false);
		ResumeBT.SetActive(true);
		MenuBT.SetActive(true);
		PauseSprite.SetActive(true);
	}

	public void CallResume() {

		m_playerCtrl.IsPlay = true;
		Time.timeScale = 1f;

		PauseBT.SetActive(true);
		ResumeBT.SetActive(false);
		MenuBT.SetActive(false);
		PauseSprite.SetActive(false);
	}

	public void CallMainMenu() {

		Time.timeScale = 1f;
		CameraFade.StartAlphaFade( Color.black, false, 2f, 0f, () => { Application.LoadLevel(0); } );
	}

	public void CallReplay() {

		CameraFade.StartAlphaFade( Color.black, false, 2f, 0f, () => { Application.LoadLevel(1); } );
	}

	public void CallGameOver(float delay) {

		// The flag is set before the delay, so a pause during the game-over sequence is ignored.
		m_IsGameOver = true;
		StartCoroutine(GameOverAnimation(delay));
		CryActor.SetActive(true);

	}

	public void CallBGColorChange() {

		StartCoroutine(BGColorChange());
	}

	/// <summary>
	/// Stops the music, waits delay seconds, plays sound 11 and fades every FootHold, Item and
	/// Enemy object, then stops the player and swaps PlayUI for GameOverUI.
	/// </summary>
	IEnumerator GameOverAnimation(float delay) {

		SoundCtrl.PlayBGSound(false, 0);
		yield return new WaitForSeconds(delay);
		SoundCtrl.PlaySound(11);

		GameObject[] objs= GameObject.FindGameObjectsWithTag("FootHold");
		
		foreach (GameObject obj in objs) {
			StartCoroutine(ObjectFade(obj));
		}
		
		objs= GameObject.FindGameObjectsWithTag("Item");
		
		foreach (GameObject obj in objs) {
			StartCoroutine(ObjectFade(obj));
		}
		
		objs= GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject obj in objs) {
			StartCoroutine(ObjectFade(obj));
		}
		
		
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		PlayerCtrl player = null;
		if(playerObj != null) {
			player = playerObj.GetComponent<PlayerCtrl>();
		}
		player.IsPlay = false;
		
		PlayUI.SetActive(false);
		GameOverUI.SetActive(true);

		bool MovePlayer = false;
		// A player above the top of the screen is pulled down at 1400 units per second while the
		// panel slides.
		Vector3 ScreenPos = Camera.mainCamera.WorldToScreenPoint(player.transform.position);
		if(ScreenPos.y > Screen.height) {
			MovePlayer = true;
		}

		// The panel drops 3 units per second until it has moved 1.8, about 0.6 s; the last step
		// can pass the target, so it is snapped to targetPos afterwards.
		float targetPos = GameOverUI.transform.position.y - 1.8f;
		while(GameOverUI.transform.position.y > targetPos) {
			GameOverUI.transform.Translate(0, Time.deltaTime * -3 , 0);
			
			if(MovePlayer == true) {
				player.transform.Translate(0, Time.deltaTime * -1400 , 0);
			}
			yield return new WaitForSeconds(0.01f);
		}
		
		StartCoroutine(GameOverActorAnimation());

		player.IsPlay = true;
		player.Speed *= 2;
		GameOverUI.transform.position = new Vector3(GameOverUI.transform.position.x, targetPos, GameOverUI.transform.position.z);
		
		ShowReviewMessage();
	}

	/// <summary>
	/// Runs until this component stops, moving the actor at 0.2 units per second and switching
	/// direction every 0.3 s through (-1,-1), (0,1), (1,-1), (0,1); each cycle sums to zero on both
	/// axes, so the actor zigzags around its start.
	/// </summary>
	IEnumerator GameOverActorAnimation() {
		exSprite sprite = GameOverActor.GetComponent<exSprite>();
		sprite.spanim.PlayDefault();

		int index = -1;
		float speed = 0.2f;
		int dirX = 1;
		int dirY = 1;
		float time = Time.time-10f;

		while(true) {
			if(Time.time - time > 0.3) {
				time = Time.time;

				index++;
				if(index > 3) {
					index=0;
				}
				print(index);
				switch(index) {
				case 0:
					dirX = -1;
					dirY = -1;
					break;
				case 1:
					dirX = 0;
					dirY = 1;
					break;
				case 2:
					dirX = 1;
					dirY = -1;
					break;
				case 3:
					dirX = 0;
					dirY = 1;
					break;
				}
			}
			GameOverActor.transform.position = new Vector3(GameOverActor.transform.position.x + Time.deltaTime * speed * dirX
			                                               , GameOverActor.transform.position.y + Time.deltaTime * speed * dirY
			                                               , GameOverActor.transform.position.z);
			yield return new WaitForSeconds(0.01f);
		}
	}

	IEnumerator ObjectFade(GameObject obj) {
		exSprite sprite = obj.GetComponent<exSprite>();
		if(sprite == null) yield break;
		while(sprite.color.a > 0) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Darkens the BG-tagged sprite by 0.1 per channel every 0.1 s while red is above 0.6, keeping
	/// alpha at 1; from white this takes about four steps.
	/// </summary>
	IEnumerator BGColorChange() {
	
		GameObject BGObj = GameObject.FindGameObjectWithTag("BG");
		if(BGObj == null) yield break;
		exSprite sprite = BGObj.GetComponent<exSprite>();
		if(sprite == null) yield break;
		while(sprite.color.r > 0.6f) {
			sprite.color = new Color(sprite.color.r - 0.1f, sprite.color.g - 0.1f, sprite.color.b - 0.1f, 1);
			yield return new WaitForSeconds(0.1f);
		}

	}
		
	void InitIcon() {
		if(m_Datactrl.PlayerLife == false) {
			RemoveIcon("LifeItem", false);
		}
		if(m_Datactrl.PlayerEnergy == false) {
			RemoveIcon("EnergyItem", false);
		}
		if(m_Datactrl.PlayerShield == false) {
			RemoveIcon("ShieldItem", false);
		}
	}

	/// <summary>
	/// Acts only on the first ItemList entry whose Name matches; with no match nothing happens.
	/// </summary>
	public void RemoveIcon(string name, bool show_effect = true) {

		foreach(ListItem item in ItemList) {
			if(item.Name == name) {
				item.Item.SetActive(false);
				if(show_effect == true) {
					Instantiate(item.Effect);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Asks only once, and only after at least 10 games; IsReview is saved before the box opens, so
	/// the question is not repeated whatever the answer.
	/// </summary>
	private void ShowReviewMessage() {
		if(m_Datactrl.IsReview == true) return;
		if(m_Datactrl.TotalGamesPlayedCount < 10) return;

		m_Datactrl.IsReview = true;
		m_Datactrl.SaveGameData();

		GameCtrl.ShowMessageBox("AquaMan Review", "Please Game Review?", true, "UIEvent", "CallBackReviewMessage");
	}
	
	private void CallBackReviewMessage() {
		m_Datactrl.IsReview = true;
		m_Datactrl.SaveGameData();

		GameCtrl.ShowWeb("market://details?id=com.pribenex.aquamanlite");
	}
}
