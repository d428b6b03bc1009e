/// <summary>
/// Submission categories numbered explicitly from 0 to 10, with Unknown at 0.
/// </summary>
public enum WbSubmissionCategory
{
	Unknown = 0,
	DiggingSmall = 1,
	DiggingBig = 2,
	Frontloader = 3,
	Rolling = 4,
	TransportEasy = 5,
	TransportLoading = 6,
	TransportSet = 7,
	ConcreteArea = 8,
	ConcreteWall = 9,
	ConcretePillars = 10
}
