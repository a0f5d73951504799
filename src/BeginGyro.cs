using UnityEngine;
using System.Collections;

/// <summary>
/// Rocks the object about z between about +TargetAngle and -TargetAngle at Speed degrees per
/// second, and destroys it after DelayTime seconds.
/// </summary>
public class BeginGyro : MonoBehaviour {

    public float DelayTime = 3.0f;
    public float Speed = 45.0f;
    public float TargetAngle = 25.0f;

    private int m_dir = 1;

	// Use this for initialization
	void Start () {
        StartCoroutine(Dead());
	}
	
	// Update is called once per frame
	void Update () {

        transform.Rotate(0.0f, 0.0f, m_dir * Speed * Time.deltaTime);

        // eulerAngles.z runs from 0 to 360, so -25 reads as 335. With TargetAngle 25, the
        // direction flips once z passes 25 going up and once it drops below 335 going down; the
        // checks against 180 tell the two sides apart.
        if (m_dir == 1)
        {
            if (transform.eulerAngles.z < 180.0f)
            {
                if (transform.eulerAngles.z > TargetAngle)
                {
                    m_dir *= -1;
                }
            }

        }
        else if (m_dir == -1)
        {
            if (transform.eulerAngles.z > 180.0f)
            {
                if (transform.eulerAngles.z < (360.0f - TargetAngle))
                {
                    m_dir *= -1;
                }
            }
        }
	}

    IEnumerator Dead()
    {
        yield return new WaitForSeconds(DelayTime);
        Destroy(this.gameObject);
    }
}
