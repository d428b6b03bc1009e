/*
 * On Awake, sets a shader LOD cap chosen by platform or a test flag. When loadMesh is called, it
 * swaps in a shared mesh loaded from Resources by meshId.
 */
using UnityEngine;

public class WbVehicleMeshReference : MonoBehaviour
{
	public bool ignoreMesh = false;
	
	public string meshId = string.Empty;
	
	private MeshFilter meshFilter;
	
	public void Awake()
	{		
		if ( WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 || WbAdministration.instance.testShaderKeywords )
		{
			// maximumLOD belongs to the shader, so this cap affects every material using that
			// shader.
			renderer.sharedMaterial.shader.maximumLOD = 100;
		}
		else
		{
			renderer.sharedMaterial.shader.maximumLOD = 1000;
		}
		
		meshFilter = GetComponent<MeshFilter>();
	}

	public void loadMesh()
	{
		if ( meshFilter != null && meshId != string.Empty )
		{
			meshFilter.sharedMesh = (Mesh)Resources.Load( "Vehicles/Meshs/" + meshId, typeof( Mesh ) );
		}
	}
}
