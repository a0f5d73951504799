using UnityEngine;

public class FemaleCryMove : MonoBehaviour 
{
	public float StartPos;
	public float EndPos;
	public float Speed;
	
	// Use this for initialization
	void Start () 
	{
		transform.position = new Vector3(transform.position.x, transform.parent.position.y + StartPos, transform.position.z);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(transform.position.y > transform.parent.position.y + EndPos)
		{
			return;
		}
		
		transform.Translate(Vector3.up * Time.deltaTime * Speed);
	}
}
