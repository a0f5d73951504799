/*
 * Makes a spawned item pop out and drift. It moves toward negative y with a shrinking step until
 * the step reaches zero, then toward positive y with a growing step, while sliding sideways and
 * turning back at the screen edges. Touching the player removes only this component, which stops
 * the motion.
 */
using UnityEngine;

public class RandomItemMove : MonoBehaviour
{
    private float m_CurrHeight;

    public float Speed = 3;
    public float Height = 8;

    public float Right = 50;

    private int m_Dir = -1;
    private int m_right = -1;

    // Use this for initialization
    void Start()
    {
        m_CurrHeight = Height;

        // Picks a random sideways direction; this int Range never returns 2.
        if (Random.Range(0, 2) == 0)
        {
            m_right = 1;
        }
        else
        {
            m_right = -1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Dir == -1)
        {
            if (m_CurrHeight <= 0)
            {
                m_Dir = 1;
            }
            m_CurrHeight -= Time.deltaTime * Speed;
        }
        else
        {
            m_CurrHeight += Time.deltaTime * Speed;
        }

        // Sideways speed is redrawn every frame between 20 and Right.
        float right = Random.Range(20, Right);

        // The direction flips when the item's screen position passes the left or right edge.
        Vector3 objPos = Camera.mainCamera.WorldToScreenPoint(transform.position);
        if (0 > objPos.x)
        {
            m_right = 1;
        }
        else if (objPos.x > Screen.width)
        {
            m_right = -1;
        }

        transform.Translate(Time.deltaTime * m_right * right, (m_Dir * m_CurrHeight), 0);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            return;
        }
        Destroy(this);
    }

    void OnTriggerStay(Collider other)
    {

    }

    void OnTriggerExit(Collider other)
    {
    }
}
