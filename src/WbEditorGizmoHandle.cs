/*
 * Drags the selected object along one axis while its handle is held. OnMouseDown stores the
 * object's position and the mouse hit on a plane through the world origin. Each Update then adds
 * only the chosen axis of the hit's offset to that start position. gizmoActive tells
 * WbOrbitInspectionController to stop rotating the view during a drag.
 */
using UnityEngine;

public class WbEditorGizmoHandle : MonoBehaviour
{

    public static bool gizmoActive = false;

    public Camera cam;

    public WbGizmoDirection direction;

    private bool isHandleActive;

    private Vector3 startHitPosition;

    private Vector3 startObjectPosition;

    #region< ser >
    #endregion


    #region< lf >

    public void Update()
    {
        if (this.isHandleActive)
        {

            Vector3 hit = this.hitAreaPlane();

            // Vector3.zero marks a miss, so a hit exactly at the origin is also ignored. Example:
            // start hit x 2, current hit x 5 and object start x 1 give x 4.
            if (hit != Vector3.zero && this.startHitPosition != Vector3.zero)
            {
                Vector3 dir = Vector3.zero;

                if (this.direction == WbGizmoDirection.x)
                {
                    dir = new Vector3(hit.x - this.startHitPosition.x, 0, 0);
                }
                else if (this.direction == WbGizmoDirection.y)
                {
                    dir = new Vector3(0, hit.y - this.startHitPosition.y, 0);
                }
                else if (this.direction == WbGizmoDirection.z)
                {
                    dir = new Vector3(0, 0, hit.z - this.startHitPosition.z);
                }

                WbVehicleEditor.selectedObject.transform.localPosition = this.startObjectPosition + dir;
            }
        }
    }

    public void OnMouseDown()
    {

        if (WbVehicleEditor.selectedObject != null)
        {
            this.isHandleActive = true;

            gizmoActive = this.isHandleActive;

            this.startObjectPosition = WbVehicleEditor.selectedObject.transform.localPosition;
            this.startHitPosition = this.hitAreaPlane();
        }
    }

    public void OnMouseUp()
    {
        this.isHandleActive = false;

        gizmoActive = false;
    }

    #endregion


    #region< met >

    private Vector3 hitAreaPlane()
    {

        if (WbVehicleEditor.selectedObject != null)
        {

            Plane hitPlane;

            // x and z drags use the ground plane y = 0; y drags use the plane x = 0, which
            // contains the y axis.
            if (this.direction == WbGizmoDirection.x || this.direction == WbGizmoDirection.z)
            {
                hitPlane = new Plane(Vector3.up, Vector3.zero);
            }
            else
            {
                hitPlane = new Plane(Vector3.right, Vector3.zero);
            }

            Ray camRay = this.cam.ScreenPointToRay(Input.mousePosition);

            float distance = 0;
            if (hitPlane.Raycast(camRay, out distance))
            {
                return camRay.origin + camRay.direction * distance;
            }
        }

        // Returned when nothing is selected or the ray misses the plane.
        return Vector3.zero;
    }
    #endregion
}
