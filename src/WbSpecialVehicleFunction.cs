/// <summary>
/// Special vehicle functions numbered 0 to 4, with None placed last at 5.
/// </summary>
public enum WbSpecialVehicleFunction
{
	Trailer = 0,
	Hook = 1,
	Pump = 2,
	Roller = 3,
	Tailboard = 4,
	None = 5
}
