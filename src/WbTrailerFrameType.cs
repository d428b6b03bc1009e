/// <summary>
/// Trailer frame kinds, with None at 0 and Walls at 1.
/// </summary>
public enum WbTrailerFrameType
{
	None,
	Walls
}
