/// <summary>
/// Parameterless void delegate type, so any method with that signature can be assigned.
/// </summary>
public delegate void WbLoadingScreenCallback();
