// Stand-in for the UI kit's grid: lays its active children out in a column.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    public void Reposition()
    {
        float y = 0f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(0f, y, child.localPosition.z);
            y -= cellHeight;
        }
    }
}
