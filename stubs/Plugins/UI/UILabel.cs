// Stand-in for the UI kit's label widget: shows a text.
public class UILabel : UIWidget
{
    public string text = "";
}
