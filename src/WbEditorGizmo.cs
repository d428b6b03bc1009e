/*
 * Shows the gizmo and its three axis handles only while WbVehicleEditor has a selected object, and
 * moves the gizmo onto that object.
 */
using UnityEngine;

public class WbEditorGizmo : MonoBehaviour
{

    public GameObject xGizmoObject;

    public GameObject yGizmoObject;

    public GameObject zGizmoObject;

    public float scaleFactor = 0.1f;

    #region< ser >
    #endregion


    #region< lf >

    public void Update()
    {
        renderer.enabled = WbVehicleEditor.selectedObject != null;

        xGizmoObject.renderer.enabled = WbVehicleEditor.selectedObject != null;
        yGizmoObject.renderer.enabled = WbVehicleEditor.selectedObject != null;
        zGizmoObject.renderer.enabled = WbVehicleEditor.selectedObject != null;

        if (WbVehicleEditor.selectedObject != null)
        {
            this.transform.position = WbVehicleEditor.selectedObject.transform.localPosition;
        }

        // Scale grows with camera distance to keep the on-screen size roughly steady; at distance
        // 50 with scaleFactor 0.1 the gizmo is scaled 5.
        float distanceScale = Vector3.Distance(WbOrbitInspectionCam.instance.transform.position, this.transform.position) * this.scaleFactor;

        this.transform.localScale = new Vector3(distanceScale, distanceScale, distanceScale);
    }

    #endregion


    #region< met >
    #endregion
}
