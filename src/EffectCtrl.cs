/*
 * Exposes the scene's EffectCtrl through a static Instance, which is set in Start, and shakes the
 * main camera on request.
 */
using UnityEngine;
using System.Collections;

public class EffectCtrl : MonoBehaviour 
{
	public static EffectCtrl Instance = null;

	// Use this for initialization
	void Start () 
	{
		Instance = FindObjectOfType(typeof(EffectCtrl)) as EffectCtrl;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void CameraShake(float delay, int count = 5, float horizontal = 0f, float vertical = 0f)
	{
		StartCoroutine(CameraShake_(delay, count, horizontal, vertical));
	}

	private IEnumerator CameraShake_(float delay, int count, float horizontal, float vertical)
	{
		Camera cam = Camera.mainCamera;

		int Dir = 1;
		while(count>0)
		{
			// Offsets alternate in camera local space: count 5 with horizontal 10 moves +10, -10,
			// +10, -10, +10, waiting delay seconds after each move.
			cam.transform.Translate(Dir * horizontal, Dir * vertical, 0);
			Dir*= -1;

			yield return new WaitForSeconds(delay);

			count--;
		}

		// Only x snaps back to 0; y and z keep their values.
		cam.transform.position = new Vector3(0, cam.transform.position.y, cam.transform.position.z);
	}
}
