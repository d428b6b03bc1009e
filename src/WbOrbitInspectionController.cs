using UnityEngine;

/// <summary>
/// Orbits by damped yaw and pitch applied on top of the start rotation, and pans on the middle
/// mouse button.
/// </summary>
public class WbOrbitInspectionController : MonoBehaviour
{

    //  The speed that the mouse drags the camera around at.
    public float sensitivityX = 15.0f;

    //  The speed that the mouse drags the camera around at.
    public float sensitivityY = 15.0f;

    //  How smooth the camera movements are.
    public float dampValue = 5.0f;

    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public float dampPositionValue = 5.0f;

    //  Minimum Y Axis rotation angle
    public float minYRotation = -85.0f;

    //  Maximum Y Axis rotation angle
    public float maxYRotation = -3.0f;

    //  The current camera X rotation angle.
    public float rotationX = 0F;

    //  The current camera Y rotation angle.
    public float rotationY = 0F;

    //  The target camera X rotation angle.
    public float targetRotationX = 0F;

    //  The target camera Y rotation angle.
    public float targetRotationY = 0F;

    //  Target Position this camera is moving to
    public Vector3 targetPosition = new Vector3(0f, 0f, 0f);

    //  Flag indicating if rotation via mouse is enabled
    [HideInInspector]
    public bool enableRotation = true;

    //  This camera's initial Quaternion rotation.
    Quaternion originalRotation;

    public static WbOrbitInspectionController instance;

    #region< serialize >
    #endregion

    #region< base >

    public void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        //  Capture this camera's current rotation as a Quaternion.
        this.originalRotation = this.transform.localRotation;
        // This target position is stored but never used in this class.
        this.targetPosition = this.transform.position;
    }

    public void Update()
    {
        //  Run only if rotation is enabled
        if (this.enableRotation && !WbEditorGizmoHandle.gizmoActive)
        {
            //  Calculate Mouse based rotation only if left mouse button has been pressed
            if (Input.GetAxis("MouseX") != 0 && Input.GetMouseButton(0))
            {
                //  Modify target X rotation
                this.targetRotationX = this.rotationX + Input.GetAxis("MouseX") * this.sensitivityX;
            }

            //  Calculate mouse based rotation only if left mouse button has been pressed
            if (Input.GetAxis("MouseY") != 0 && Input.GetMouseButton(0))
            {
                //  Modify target Y rotation
                this.targetRotationY = this.rotationY + Input.GetAxis("MouseY") * this.sensitivityY;
            }
        }

        //  Update actual X Rotation
        this.rotationX = Mathf.Lerp(this.rotationX, this.targetRotationX, Time.deltaTime * this.dampValue);

        //  Update actual Y Rotation
        this.rotationY = Mathf.Lerp(this.rotationY, this.targetRotationY, Time.deltaTime * this.dampValue);

        //  Clamp it..
        this.rotationY = Mathf.Clamp(this.rotationY, this.minYRotation, this.maxYRotation);

        //Calculate a rotation based on the delta for X
        Quaternion xQuaternion = Quaternion.AngleAxis(this.rotationX, Vector3.up);

        //Calculate a rotation based on the delta for Y
        Quaternion yQuaternion = Quaternion.AngleAxis(this.rotationY, Vector3.left);

        //Apply the % rotation with our "original rotation" which is where the object is now
        this.transform.localRotation = this.originalRotation * xQuaternion * yQuaternion;

        //  mouse slide
        if (Input.GetMouseButton(2))
        {
            // Mouse X pans sideways and mouse Y pans along local Z. Both are negated so the view
            // follows the drag.
            this.transform.Translate(new Vector3(-Input.GetAxis("MouseX"), 0, -Input.GetAxis("MouseY")), Space.Self);
            // Height is forced to 0 after the move, so panning along a pitched local Z cannot lift
            // or sink the pivot.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0f, this.transform.localPosition.z);
        }


    }

    #endregion

    #region< methods >
    #endregion
}
