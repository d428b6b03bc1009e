// Stand-in for NGUI's UITooltip: the tooltip window; nothing is drawn, so it shows nothing.
public static class UITooltip
{
	public static void ShowText(string tooltipText) { }
}
