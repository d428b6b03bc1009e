/// <summary>
/// Anti-roll setting where 0 disables it and 1 and 2 select strict variants.
/// </summary>
public enum WbAntiRollMode
{
	Disabled = 0,
	Strict1 = 1,
	Strict2 = 2
}
