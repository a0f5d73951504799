// Stand-in for the UI kit's base widget: a coloured element of a menu.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
