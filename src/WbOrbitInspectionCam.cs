using UnityEngine;

/// <summary>
/// Zooms by moving along local Z toward a damped target position. Z stays negative, between minZoom
/// and maxZoom.
/// </summary>
public class WbOrbitInspectionCam : MonoBehaviour
{

    //  The speed that the mouse zooms the camera at.
    public float zoomSpeed = 100.0f;

    //  How smooth the camera movements are.   
    public float dampValue = 5.0f;

    //  Minimum zoom position
    public float minZoom = -10000.0f;

    //  Maximum zoom position
    public float maxZoom = -4.0f;

    //  Target Position this camera is moving to
    public Vector3 targetPosition = new Vector3(0f, 0f, -250f);

    /// <summary>
    /// Button-driven zoom input, used only while mouse zoom is disabled. The difference between in
    /// and out sets the direction.
    /// </summary>
    public float zoomInValue;

    public float zoomOutValue;

    //  Flag indicating if zoom via mouse is enabled
    [HideInInspector]
    public bool enableZoom = true;

    /// <summary>
    /// Last instance to wake wins. The gizmo reads this to size itself.
    /// </summary>
    public static WbOrbitInspectionCam instance;

    public void Awake()
    {
        instance = this;
    }

    public void Update()
    {

        //  Run only if zoom is enabled
        if (this.enableZoom)
        {
            //  Calculate mouse based zoom only if right mouse button has been pressed
            if (Input.GetAxis("MouseY") != 0 && Input.GetMouseButton(1))
            {

                //  Transform camera Position
                this.targetPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, Mathf.Clamp(this.transform.localPosition.z + Input.GetAxis("MouseY") * this.zoomSpeed, this.minZoom, this.maxZoom));
            }

        }
        else
        {
            // The new target is computed from the current position, not the old target, so holding
            // zoom moves the camera by zoomSpeed per frame from wherever it is.
            if (this.zoomInValue != 0 || this.zoomOutValue != 0)
            {

                //  Transform camera Position
                this.targetPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, Mathf.Clamp(this.transform.localPosition.z + (this.zoomInValue - this.zoomOutValue) * this.zoomSpeed, this.minZoom, this.maxZoom));
            }

        }


        // Exponential damping: at 60 fps with dampValue 5, the camera covers about 8% of the
        // remaining gap each frame.
        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, this.targetPosition, Time.deltaTime * this.dampValue);
    }
}
