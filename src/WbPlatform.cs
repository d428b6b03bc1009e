/*
 * Describes the running platform; every field starts as Unknown or false.
 */
using UnityEngine;

public class WbPlatform
{
    public WbPlatformMain platformMain = WbPlatformMain.Unknown;
    public WbPlatformDetail platformDetail = WbPlatformDetail.Unknown;
	public bool isMobile = false;
    public bool isPhone = false;
}
