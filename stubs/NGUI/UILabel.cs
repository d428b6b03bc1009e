// Stand-in for NGUI's UILabel: a bitmap-font text widget; it only holds its text and line width.
public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int lineWidth;
}
