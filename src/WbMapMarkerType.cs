/// <summary>
/// Map marker kinds with implicit numbers, ending with Unknown at 8.
/// </summary>
public enum WbMapMarkerType
{
	Homebase,
	Sandbox,
	IronFoundry,
	Harbour,
	Sawmill,
	MaterialsTrader,
	Mission,
	CurrentMissionTarget,
	Unknown,
}
