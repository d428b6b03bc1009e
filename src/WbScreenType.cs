/// <summary>
/// Screen identifiers with implicit numbers 0 to 20, ending with Unknown; numbers come from
/// position, so inserting a member renumbers every member after it.
/// </summary>
public enum WbScreenType
{
	Home,
	MissionOverview,
	TutorialSelection,
	ContractSelection,
	ContractDetails,
	BuilderMissionMap,
	BuilderMissionSelection,
	BuilderMissionDetails,
	VehicleOverview,
	VehicleDetails,
	Map,
	Profile,
	Options,
	Support,
	Shop,
	OldContractOverview,
	OldContractDetails,
	OldEventOverview,
	OldEventDetails,
	BuilderMissionLicense,
	Unknown
}
