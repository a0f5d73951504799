// Stand-in for the UI kit's localization: the available languages and the one in use.
using UnityEngine;

public class Localization : MonoBehaviour
{
    public static Localization instance;
    public TextAsset[] languages;
    string mLanguage;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    // The first language until another is chosen; switches only to one of the languages.
    public string currentLanguage
    {
        get
        {
            if (mLanguage != null || languages == null || languages.Length == 0) return mLanguage;
            return languages[0].name;
        }
        set
        {
            if (languages == null || value == currentLanguage) return;
            foreach (TextAsset asset in languages)
            {
                if (asset != null && asset.name == value)
                {
                    mLanguage = value;
                    Debug.Log("[language] " + value);
                    return;
                }
            }
        }
    }
}
