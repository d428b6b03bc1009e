/// <summary>
/// Serializable options numbered 0 to 3, each pairing error printing or not with hiding or showing
/// all groups.
/// </summary>
[System.Serializable]
public enum CullingCameraOption_OutsideAllAreas_Auto
{
    PrintErrorHideAllGroups = 0,
    PrintErrorShowAllGroups = 1,
    HideAllGroups = 2,
    ShowAllGroups = 3,
}
