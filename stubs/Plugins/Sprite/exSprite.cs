// Stand-in for the sprite kit's sprite: a coloured, flippable 2D image of a given width.
using UnityEngine;

public class exSprite : MonoBehaviour
{
    public Color color = Color.white;
    public float width;
    public bool isHFlipped;

    // The animation player on the same object.
    public exSpriteAnimation spanim
    {
        get { return GetComponent<exSpriteAnimation>(); }
    }

    // Mirrors the image horizontally.
    public void HFlip()
    {
        isHFlipped = !isHFlipped;
    }
}
