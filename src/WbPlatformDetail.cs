/// <summary>
/// Detailed platform values where the last member sits at 11, after Unknown at 10.
/// </summary>
public enum WbPlatformDetail
{
	IPad2,
	IPad3,
	IPad4,
	IPadMini,
	IPhone4,
	IPhone4S,
	IPhone5,
	IPhoneUnknown,
	IPadUnknown,
	Android,
	Unknown,
	IPhone5S
}
