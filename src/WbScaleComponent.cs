using UnityEngine;

/// <summary>
/// WbScaleComponent that scales and moves the applied gameobject depending on the fill state of the vehicle and animation curves.
/// </summary>
public class WbScaleComponent : WbVehicleComponent
{
    public AnimationCurve scaleXCurve;
    public AnimationCurve scaleYCurve;
    public AnimationCurve scaleZCurve;
    public Vector2 yPosBorders; //local position borders
    public Vector2 zPosBorders;

    private Vector3 scale;

    public override void updateComponent()
    {
        fillBody();
    }

    public override void initComponent()
    {
        fillBody();
    }

    /// <summary>
    /// Fill state is expected in 0..1; the curves map it to scale and remap maps it to the local Y
    /// and Z positions, while X is always 0.
    /// </summary>
    private void fillBody()
    {
        scale.x =  scaleXCurve.Evaluate(vehicle.getFillState());
        scale.y =  scaleYCurve.Evaluate(vehicle.getFillState());
        scale.z =  scaleZCurve.Evaluate(vehicle.getFillState());

        transform.localScale = new Vector3(scale.x, scale.y, scale.z);
        transform.localPosition = new Vector3(0, remap(vehicle.getFillState(),0f, 1f, yPosBorders.x, yPosBorders.y), remap(vehicle.getFillState(), 0f, 1f, zPosBorders.x, zPosBorders.y));
    }

    /// <summary>
    /// Linear remap, e.g. value 0.5 from 0..1 to 2..4 gives 3; from1 and to1 must differ.
    /// </summary>
    private float remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
