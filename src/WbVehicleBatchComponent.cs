/*
 * Static-batches the meshes of this vehicle's children, with this object as the batch root.
 * initComponent must run first, because every other method works on the lists it fills. Enabling
 * the component reloads each mesh and clears the batched flag. Disabling combines the objects and
 * sets the flag. resetComponent repeats the reload and combine only while the objects are batched,
 * and forceReset repeats them unconditionally.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbVehicleBatchComponent : WbVehicleComponent {
	/// <summary>
	/// Kept in step with goReferences: entry i in both lists comes from the same child. Children
	/// whose ignoreMesh is set are left out.
	/// </summary>
	private List<WbVehicleMeshReference> meshReferences = new List<WbVehicleMeshReference>();
	private List<GameObject> goReferences = new List<GameObject>();
	private bool isBatched = false;

	public override void initComponent() {
		foreach(WbVehicleMeshReference vehMesh in GetComponentsInChildren<WbVehicleMeshReference>()) {
			if(!vehMesh.ignoreMesh) {
				meshReferences.Add(vehMesh);
				goReferences.Add(vehMesh.gameObject);
			}
		}
	}

	public override void enableComponent(bool enabled) {
		if(enabled) {
			foreach(WbVehicleMeshReference mesh in meshReferences) {
				mesh.loadMesh();
			}
		}
		else {
			StaticBatchingUtility.Combine(goReferences.ToArray(), gameObject);

			foreach(GameObject go in goReferences) {
				go.renderer.enabled = false;
				go.renderer.enabled = true;
			}
		}
		// The flag is true only after a disable, which is the branch that combined the meshes.
		isBatched = !enabled;
	}

	public override void resetComponent() {
		if(isBatched) {
			foreach(WbVehicleMeshReference mesh in meshReferences) {
				mesh.loadMesh();
			}

			StaticBatchingUtility.Combine(goReferences.ToArray(), gameObject);

			foreach(GameObject go in goReferences) {
				go.renderer.enabled = false;
				go.renderer.enabled = true;
			}
		}
	}

	public void forceReset() {
		foreach(WbVehicleMeshReference mesh in meshReferences) {
			mesh.loadMesh();
		}

		StaticBatchingUtility.Combine(goReferences.ToArray(), gameObject);

		foreach(GameObject go in goReferences) {
			go.renderer.enabled = false;
			go.renderer.enabled = true;
		}
	}
}
