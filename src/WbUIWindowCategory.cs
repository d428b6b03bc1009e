/// <summary>
/// Window sizes, with Small at 0 and Big at 1.
/// </summary>
public enum WbUIWindowCategory
{
	Small = 0,
	Big = 1
}
