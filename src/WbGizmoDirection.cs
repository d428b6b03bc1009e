/// <summary>
/// Lower-case axis names x, y and z, with implicit numbers 0 to 2.
/// </summary>
public enum WbGizmoDirection
{
	x, 
	y,
	z
}
