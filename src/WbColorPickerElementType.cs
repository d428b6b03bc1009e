/// <summary>
/// Two colour-pickable parts, with Roof at 0 and Walls at 1.
/// </summary>
public enum WbColorPickerElementType
{
	Roof = 0,
	Walls = 1
}
