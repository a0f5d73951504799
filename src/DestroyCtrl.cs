using UnityEngine;

public class DestroyCtrl : MonoBehaviour
{
	public bool IsDestroy;
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
