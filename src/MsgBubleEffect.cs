using UnityEngine;
using System.Collections;

public class MsgBubleEffect : MonoBehaviour {
	public float AngleValue = 15.0f;
	public float DelayTime = 0.1f;

	// Use this for initialization
	void Start () {
		StartCoroutine( AniMation() );
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator AniMation() {
		float dir = 1.0f;

		while( true ) {
			transform.rotation = Quaternion.AngleAxis( AngleValue, new Vector3( 0, 0, dir ) );
			dir *= -1;
			yield return new WaitForSeconds( DelayTime );
		}
	}
}
