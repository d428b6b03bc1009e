using UnityEngine;

/// <summary>
/// Builds the editor's scenes, started with --scene NAME: "VehicleEditor" (the inspection camera
/// with its controller, one vehicle template whose parts a click selects, and the move gizmo with
/// its three handles) and "RoadEditor" (the road network with the edit handles createEditNodes
/// makes). The inspector's values are the builder's own choices.
/// </summary>
public static class EditorScenes
{
	public static void buildVehicleEditor()
	{
		// The controller turns the pivot at the origin; the camera zooms along the pivot's local z
		// and looks down on the template from behind and aside, off the plane x = 0 that the y
		// handle drags on.
		GameObject pivot = new GameObject("InspectionPivot");
		WbOrbitInspectionController controller = pivot.AddComponent<WbOrbitInspectionController>();
		controller.rotationY = controller.targetRotationY = -30f;
		controller.rotationX = controller.targetRotationX = 45f;
		GameObject cameraObject = new GameObject("InspectionCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.parent = pivot.transform;
		cameraObject.transform.localPosition = new Vector3(0f, 0f, -20f);
		Camera cam = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<WbOrbitInspectionCam>().targetPosition = cameraObject.transform.localPosition;

		// The template stands at the origin; each of its parts selects itself on a click.
		GameObject template = (GameObject)Object.Instantiate(TerrainScene.vehicle("miniExcavator_IOS", WbVehicleType.TrackDrive, 0, "miniExcavator", Vector3.zero).gameObject);
		template.name = "miniExcavator_IOS";
		// The inspected template stands where it is put: the editor's scene has no ground to hold it.
		template.GetComponent<Rigidbody>().isKinematic = true;
		foreach (Transform part in template.GetComponentsInChildren<Transform>()) if (part != template.transform) part.gameObject.AddComponent<WbVehicleEditor>();

		GameObject gizmo = new GameObject("Gizmo");
		gizmo.AddComponent<MeshRenderer>();
		WbEditorGizmo move = gizmo.AddComponent<WbEditorGizmo>();
		move.xGizmoObject = handle("xHandle", gizmo, cam, WbGizmoDirection.x, Vector3.right);
		move.yGizmoObject = handle("yHandle", gizmo, cam, WbGizmoDirection.y, Vector3.up);
		move.zGizmoObject = handle("zHandle", gizmo, cam, WbGizmoDirection.z, Vector3.forward);
	}

	public static void buildRoadEditor()
	{
		TerrainScene.roadNetwork().createEditNodes();
	}

	/// <summary>An arrow of the gizmo along one axis: drawn, clickable, dragging along its axis.</summary>
	static GameObject handle(string name, GameObject gizmo, Camera cam, WbGizmoDirection direction, Vector3 localPosition)
	{
		GameObject go = TerrainScene.child(name, gizmo.transform, localPosition);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f) + localPosition;
		WbEditorGizmoHandle h = go.AddComponent<WbEditorGizmoHandle>();
		h.cam = cam;
		h.direction = direction;
		return go;
	}
}
