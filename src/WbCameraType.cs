/// <summary>
/// Five camera kinds numbered explicitly, from OrbitCamera at 0 to TopCamera at 4.
/// </summary>
public enum WbCameraType
{
	OrbitCamera = 0,
	CockpitCamera = 1,
	StaticCamera = 2,
	CutsceneCamera = 3,
	TopCamera = 4
}
