/// <summary>
/// Window types with implicit numbers 0 to 10, ending with Unknown.
/// </summary>
public enum WbUIWindowType
{
	AchievementWindow,
	MessageWindow,
	ConfirmWindow,
	DialogueWindow,
	PopupWindow,
	LevelUpWindow,
	RatingWindow,
	MissionResultsWindow,
	MissionStartWindow,
	RequirementsWindow,
	Unknown
}
