/// <summary>
/// One video option. WbQualityManager finds each subclass through its public fields: initSetting
/// applies the kept choice at start, saveSetting keeps the current one for the next start.
/// </summary>
public abstract class WbQualitySetting
{
	public abstract void initSetting();

	public abstract void saveSetting();
}
