/// <summary>
/// Vehicle kinds numbered 0 to 4, ending with Static.
/// </summary>
public enum WbVehicleType
{
	Truck = 0,
	Roller = 1,
	Forklift = 2,
	TrackDrive = 3,
	Static = 4
}
