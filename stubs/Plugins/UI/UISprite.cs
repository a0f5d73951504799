// Stand-in for the UI kit's sprite widget: shows one sprite of an atlas by name.
public class UISprite : UIWidget
{
    public string spriteName = "";
}
