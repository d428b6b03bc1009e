/// <summary>
/// Site phases Pre, Construction and Final, with implicit numbers 0 to 2.
/// </summary>
public enum WbSiteState
{
	Pre,
	Construction,
	Final
}
