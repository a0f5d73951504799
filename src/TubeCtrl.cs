/*
 * Spawns a ShowEffect copy at its own position on start, then reacts to one trigger contact and
 * fades its exSprite out. A Player below this object whose PlayState is NONE or GOD gets its state
 * reset, a jump push, the JUMP animation and sound 0. An Enemy contact only starts the fade.
 */
using UnityEngine;
using System.Collections;

public class TubeCtrl : MonoBehaviour {

	public GameObject ShowEffect;
	private bool m_isDead = false;

	public bool Action = true;
	// Use this for initialization
	void Start () {
		GameObject effect = Instantiate(ShowEffect) as GameObject;
		effect.transform.position =  transform.position;
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnTriggerEnter(Collider other) {
		if(m_isDead == true) return;
		if(other.tag == "Player") {
			if(other.transform.position.y < transform.position.y) {
				PlayerCtrl player = other.gameObject.GetComponent<PlayerCtrl>();
				if(player.PlayState != PlayerCtrl.STATE.NONE && player.PlayState != PlayerCtrl.STATE.GOD)  return;

				m_isDead = true;
				Action = true;
				SoundCtrl.PlaySound(0);
				player.ResetState();
				player.PushJump();
				player.ChangeAni((int)PlayerCtrl.PLAYER_STATE.JUMP);
				StartCoroutine(Dead());
			}
		}
		else if(other.tag == "Enemy") {
			m_isDead = true;
			StartCoroutine(Dead());
		}
		
	}
	
	void OnTriggerStay(Collider other) {
		
	}
	
	void OnTriggerExit(Collider other) {
		
	}

	/// <summary>
	/// Lowers alpha by 0.1 every 0.1 s, so a fully opaque sprite is gone after about ten steps,
	/// roughly one second.
	/// </summary>
	IEnumerator Dead() {
		exSprite sprite = GetComponent<exSprite>();
		while(sprite.color.a > 0) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
