// Stand-in for the UI kit's sliced sprite widget (a sprite stretched by its borders).
public class UISlicedSprite : UISprite
{
}
