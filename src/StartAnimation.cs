/*
 * Runs the title intro when AniStart is called. It hides the start button and runs five coroutines
 * side by side: they drop the monsters and player, raise the logo and first actor, grow the title
 * and frame, and finally fade to black and load scene 1 asynchronously. The coroutines are timed
 * only by their fixed start delays of 0, 1.5, 2, 2.5 and 3.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class StartAnimation : MonoBehaviour {
	
	public GameObject BG;
	public GameObject Logo;
	public GameObject StartBT;
	public GameObject Frame;
	public GameObject MainTitle;
	public GameObject Actor1;
	public GameObject Actor2;
	public GameObject LodingActor;
	public GameObject HelpMessage;
	public GameObject Monster1;
	public GameObject Monster2;
	public GameObject Player;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AniStart()
	{
		StartBT.SetActive(false);
		StartCoroutine(MoveLogo());
		StartCoroutine(MoveMonster());
		StartCoroutine(MovePlayer());
		StartCoroutine(ScaleTitle());
		StartCoroutine(GameStart());
	}
	
	IEnumerator GameStart()
	{
		yield return new WaitForSeconds(3.5f);
		// The fade starts at 3.5 s, and the scene load begins 1.5 s into it, after the loading
		// actor is shown.
		CameraFade.StartAlphaFade(Color.black, false, 3.0f);
		yield return new WaitForSeconds(1.5f);
		Player.SetActive(false);
		BG.SetActive(false);
		LodingActor.SetActive(true);
		Application.LoadLevelAsync(1);		
	}
	
	IEnumerator MoveLogo()
	{
		Logo.transform.parent =null;
		Actor1.transform.parent =null;
		yield return new WaitForSeconds(1.5f);
		// Rising at 300 units per second, the logo covers 1000 units in about 3.3 seconds and is
		// then hidden.
		float end = Logo.transform.position.y + 1000f;
		while(Logo.transform.position.y < end)
		{
			Logo.transform.Translate(0, Time.deltaTime * 300f, 0);
			Actor1.transform.Translate(0, Time.deltaTime * 300f, 0);
			yield return new WaitForSeconds(0.01f);		
		}
		Logo.SetActive(false);
	}
	
	IEnumerator ScaleTitle()
	{	
		yield return new WaitForSeconds(2);
		float end = MainTitle.transform.localScale.x + 2f;
		float value = 0.05f;
		while(MainTitle.transform.localScale.x < end)
		{
			// Growth runs at 1 scale unit per second, so the 2-unit increase takes about 2
			// seconds.
			value = Time.deltaTime * 1f;
			MainTitle.transform.localScale = new Vector3(MainTitle.transform.localScale.x + value, MainTitle.transform.localScale.y + value, MainTitle.transform.localScale.z + value);
			Frame.transform.localScale = new Vector3(Frame.transform.localScale.x + value, Frame.transform.localScale.y + value, Frame.transform.localScale.z + value);
			yield return new WaitForSeconds(0.01f);		
		}		
	}
	
	IEnumerator MovePlayer()
	{
		yield return new WaitForSeconds(2.5f);
		Player.SetActive(true);
		float end = Player.transform.position.y - 1000f;
		while(Player.transform.position.y > end)
		{
			Player.transform.Translate(0, Time.deltaTime * -300f, 0);
			yield return new WaitForSeconds(0.01f);		
		}
	}
	
	IEnumerator MoveMonster()
	{
		Monster1.SetActive(true);
		Monster2.SetActive(true);
		Actor2.transform.parent = null;
		float end = Monster1.transform.position.y - 1500f;
		bool IsChange = false;
		while(Monster1.transform.position.y > end)
		{
			Monster1.transform.Translate(0, Time.deltaTime * -300f, 0);
			Monster2.transform.Translate(0, Time.deltaTime * -300f, 0);
			// Once the first monster passes below y = 90, the second actor plays the crying
			// animation and shows the help message a single time, then falls with the monsters.
			if(Monster1.transform.position.y < 90)
			{
				if(IsChange == false)
				{
					IsChange = true;
					exSprite aniSprite = Actor2.GetComponent<exSprite>();
					aniSprite.spanim.Play("ch_female_cry");
					HelpMessage.SetActive(true);
				}
				Actor2.transform.Translate(0, Time.deltaTime * -300f, 0);
			}
			yield return new WaitForSeconds(0.01f);		
		}
	}
	
}
