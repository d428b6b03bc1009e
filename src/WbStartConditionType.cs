/// <summary>
/// Start condition kinds numbered 0 to 5, with None at 0.
/// </summary>
public enum WbStartConditionType
{
	None = 0,
	StartImmediately = 1,
	IsMissionFinished = 2,
	IsVehicleAvailable = 3,
	ExperiencePoints = 4,
	AreVehiclesAvailable = 5
}
