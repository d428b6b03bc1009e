/// <summary>
/// Serializable options numbered 0 to 2; the first member is named only by an underscore.
/// </summary>
[System.Serializable]
public enum CullingOptions_Auto
{
    _,
    Show,
    AlwaysHide,
}
