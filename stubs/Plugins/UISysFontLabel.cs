// Stand-in for the system-font plugin's UISysFontLabel: a UI label drawn with the system font for languages the bitmap font lacks; it only holds its text and sizes.
public class UISysFontLabel : UIWidget
{
	public string Text = string.Empty;
	public int MaxWidthPixels;
	public int FontSize;

	/// <summary>Redraws the text's texture; nothing is drawn here.</summary>
	public void textureUpdate() { }
}
