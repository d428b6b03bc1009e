/// <summary>
/// Shadow quality levels numbered from Off at 0 up to VeryHigh at 4.
/// </summary>
public enum WbShadowQualityLevel
{
	Off = 0,
	Low = 1,
	Medium = 2,
	High = 3,
	VeryHigh = 4
}
