// Stand-in for the UI kit's filled sprite widget (a sprite drawn in part, as a gauge).
public class UIFilledSprite : UISprite
{
}
