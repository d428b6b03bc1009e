/// <summary>
/// Main platform groups with implicit numbers 0 to 6, ending with Unknown.
/// </summary>
public enum WbPlatformMain
{
	EditorWin,
	EditorMac,
	PlayerWin,
	PlayerMac,
	IOS,
	Android,
	Unknown
}
