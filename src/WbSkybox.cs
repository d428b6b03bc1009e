/*
 * Keeps the skybox centred on the camera by copying the camera's local position every frame. On
 * iPhone 4 and 4S it starts at the smaller iPhoneScale.
 */
using UnityEngine;

public class WbSkybox : MonoBehaviour
{
	private Transform selfTransform;
	public Transform mainCamera;
	public Vector3 iPhoneScale = new Vector3(0.3f, 0.3f, 0.3f);

	public void Start()
	{
		selfTransform = transform;
		
		if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 || WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4S)
		{
			selfTransform.localScale = iPhoneScale;
		}
	}

	public void Update()
	{
		// Copies localPosition, not world position, so this relies on both transforms sharing a
		// parent space.
		selfTransform.localPosition = mainCamera.localPosition;
	}
}
