// Stand-in for the Android plugin's AndroidUtil: the system locale and the screen size class, from settings.
using System.Globalization;

public class AndroidUtil
{
	/// <summary>Settings: the locale (e.g. "en-US"; null takes the machine's) and the screen size class (1 small, 2 normal, 3 large, 4 xlarge).</summary>
	public static string locale;
	public static int sizeName = 3;

	public string GetSystemLanguage() { return locale ?? CultureInfo.CurrentCulture.Name; }

	public int getSizeName() { return sizeName; }
}
