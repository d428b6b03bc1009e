// Stand-in for the Android plugin's AndroidUtil: the system locale (the machine's) and the screen size class (3, large).
using System.Globalization;

public class AndroidUtil
{
	public string GetSystemLanguage() { return CultureInfo.CurrentCulture.Name; }

	public int getSizeName() { return 3; }
}
