/// <summary>
/// Option kinds numbered 1 to 5, so the default value 0 matches no member.
/// </summary>
public enum WbVehicleDetailsScreenOptionType
{
	buyFullVersion = 1,
	buyCoins = 2,
	purchaseVehicle = 3,
	ownVehicle = 4,
	unknown = 5
}
