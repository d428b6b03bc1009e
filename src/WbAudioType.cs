/// <summary>
/// Three audio types with implicit numbers, from Music at 0 to Speech at 2.
/// </summary>
public enum WbAudioType
{
	Music,
	SFX,
	Speech,
}
