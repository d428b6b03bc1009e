/// <summary>
/// Slider snap modes numbered 0 to 3, ending with NoSnap.
/// </summary>
public enum WbUISliderSnapType
{
	SnapToDefaultValue = 0,
	SnapToMultipleValues = 1,
	SnapOnlyNearDefaultValue = 2,
	NoSnap = 3
}
