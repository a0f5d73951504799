/*
 * Helpers that make the levels' objects in code, as the missing scene files would hold them.
 */
using UnityEngine;

public static class Scene
{
    // An object under parent (none: a scene root) at a local position, with a tag when one is given.
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
            obj.transform.parent = parent.transform;
        obj.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null)
            obj.tag = tag;
        return obj;
    }

    // A template that is not in the scene, as a prefab is.
    public static GameObject Prefab(string name, string tag = null)
    {
        GameObject obj = Host.Prefab(name);
        if (tag != null)
            obj.tag = tag;
        return obj;
    }

    public static UILabel Label(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        UILabel label = Obj(name, parent, x, y).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static T Sprite<T>(string name, GameObject parent, string spriteName, float x = 0, float y = 0) where T : UISprite
    {
        T sprite = Obj(name, parent, x, y).AddComponent<T>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    // A blank sound, known by its name.
    public static AudioClip Audio(string name)
    {
        return new AudioClip { name = name };
    }

    // A sprite clip; its event, when given, comes at its end.
    public static exSpriteAnimClip Clip(string name, float length, string evt = null)
    {
        exSpriteAnimClip clip = new exSpriteAnimClip { name = name, length = length };
        if (evt != null)
            clip.events.Add(new exSpriteAnimClip.Event { time = length, function = evt });
        return clip;
    }

    // A trigger box of the given size, centred on the object.
    public static BoxCollider Box(GameObject obj, float width, float height)
    {
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        return box;
    }
}
