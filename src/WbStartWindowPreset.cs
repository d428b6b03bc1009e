/// <summary>
/// Start window presets with implicit numbers 0 to 28, starting with None. Numbers come from
/// position, so inserting a member anywhere but the end renumbers every member after it.
/// </summary>
public enum WbStartWindowPreset
{
	None,
	Digging,
	ConcreteCeiling,
	ConcreteWall,
	DeliverCargo,
	DeliverGravel,
	DeliverRoofElements,
	SetRoofElements,
	DeliverWallElements,
	DeliverToilette,
	Rolling,
	DeliverCompressor,
	DeliverGarage,
	Ceiling,
	DeliverRoofCargo,
	DeliverContainerHarbour,
	DeliverContainerGravelPit,
	RemoveDigging,
	DeliverLittleCargo,
	DeliverContainerConstructionSite,
	DeliverWindgenerator,
	DeliverWindgenerator02,
	DeliverPool,
	DeliverTerraces,
	UnloadCargoInArea,
	DeliverLittleCargoInArea,
	DeliverLittleCargoOnConstructionArea,
	DeliverToilettes,
	DeliverTwoContainerHarbour
}
