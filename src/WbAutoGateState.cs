/// <summary>
/// Gate states with two resting states at 0 and 1, then two transitional ones.
/// </summary>
public enum WbAutoGateState
{
	Open = 0,
	Closed = 1,
	Opening = 2,
	Closing = 3
}
