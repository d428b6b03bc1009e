/// <summary>
/// Two mesh kinds, with Wall at 0 and Roof at 1.
/// </summary>
public enum WbMeshType
{
	Wall,
	Roof
}
