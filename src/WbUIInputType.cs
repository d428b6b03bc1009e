/// <summary>
/// UI input kinds numbered 0 to 3, ending with Unknown.
/// </summary>
public enum WbUIInputType
{
	Button = 0,
	Checkbox = 1,
	Slider = 2,
	Unknown = 3
}
