/// <summary>
/// Three quality levels that rise from Low at 0 to High at 2.
/// </summary>
public enum WaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0
}
