/*
 * Maps whichever color flag is set to a tag name: roof first, then wall, then cellar. With no flag
 * set it returns an empty string.
 */
using UnityEngine;

public class WbApplyMeshColor : MonoBehaviour
{
	
	public bool setRoofColor;
	
	public Color roofColor;
	
	public bool setWallColor;
	
	public Color wallColor;
	
	public bool setCellarColor;
	
	public Color cellarColor;

	public string getTag()
	{
		if (setRoofColor)
			return "RoofObject";
		if (setWallColor)
			return "WallObject";
		if (setCellarColor)
			return "CellarObject";
		return string.Empty;
	}
}
