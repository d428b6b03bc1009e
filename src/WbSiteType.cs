/// <summary>
/// Site kinds with None at 0 and nine other kinds numbered after it.
/// </summary>
public enum WbSiteType
{
	None,
	ResidentialBuilding,
	BigResidentialBuilding,
	IndustryBig,
	IndustryLittle,
	TownHall,
	WindGenerator,
	SportsField,
	School,
	SwimmingPool

}
