/*
 * Attaches to the first child of the main camera, rises from StartPos to EndPos relative to it and
 * pauses for DealytTime seconds. It then falls back and destroys itself once below StartPos. If
 * the camera has no child it does nothing.
 */
using UnityEngine;
using System.Collections;

public class BestEffect : MonoBehaviour {
    public float StartPos;
    public float EndPos;
    public float Speed;
    public float DealytTime;

    private GameObject BG;
    private int m_Dir = 1;

    private bool m_Action = true;

	// Use this for initialization
	void Start () {
        if (Camera.mainCamera.transform.GetChildCount() > 0)
        {
            BG = Camera.mainCamera.transform.GetChild(0).gameObject;
            transform.parent = BG.transform;
            transform.position = new Vector3(transform.position.x, BG.transform.position.y + StartPos, transform.position.z);

            SoundCtrl.PlaySound(21);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (BG == null ) return;

        // m_Action holds the effect still at the top until Delay finishes.
        if (!m_Action) return;

        transform.Translate(0.0f, Time.deltaTime * m_Dir * Speed, 0.0f);

        if (m_Dir == 1) UpMove();
        else DownMove();
    }

    void UpMove()
    {
        if (transform.position.y > BG.transform.position.y + EndPos)
        {
            m_Action = false;
            // Flipping the direction here makes the next Update call DownMove instead of UpMove.
            m_Dir *= -1;
            StartCoroutine(Delay());
        }
    }

    void DownMove()
    {
        if (transform.position.y < BG.transform.position.y + StartPos)
        {
            DestroyObject(this.gameObject);
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(DealytTime);
        m_Action = true;
    }
}
