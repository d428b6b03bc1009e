/// <summary>
/// Three axis names with implicit numbers 0 to 2, in X, Y, Z order.
/// </summary>
public enum WbAxis 
{
	AxisX,
	AxisY,
	AxisZ
}
