/// <summary>
/// Loading screen states Off, FadeIn, On and FadeOut, numbered 0 to 3.
/// </summary>
public enum WbLoadingScreenState
{
	Off = 0,
	FadeIn = 1,
	On = 2,
	FadeOut = 3
}
