/// <summary>
/// Steering models numbered 0 to 3, from Direct to TrackDrive.
/// </summary>
public enum WbSteeringModel
{
	Direct = 0,
	Exponential = 1,
	HingeSteering = 2,
	TrackDrive = 3
}
