/// <summary>
/// Audio categories with None at 0 and three numbered categories after it.
/// </summary>
public enum WbAudioCategory
{
	None = 0,
	Vehicle = 1,
	Component = 2,
	Ambient = 3
}
