/*
 * Marker component holding one flag, ignoreMesh, which is true by default.
 */
using UnityEngine;

public class WbVehicleIgnoreMeshForBatching : MonoBehaviour 
{
	public bool ignoreMesh = true;
}
