/// <summary>
/// Trailer kinds, with LowLoader at 0 and Halfpipe at 1.
/// </summary>
public enum WbTrailerType
{
	LowLoader,
	Halfpipe
}
