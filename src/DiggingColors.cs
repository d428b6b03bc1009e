/*
 * Shared color constants that the digging code writes into terrain vertex colors.
 */
using UnityEngine;

public struct DiggingColors
{
	public static Color earth = new Color(0, 0, 0, 1);
	public static Color grass = new Color(1, 0, 0, 0);
	public static Color stone = new Color(0, 0, 1, 0);	
}
