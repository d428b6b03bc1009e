/*
 * Shows cargo fill by scaling a fill plane with three curves at the fill level, and moving it
 * along y and z between the given borders. The fill level is clamped to 0–1 first. It is
 * recomputed in Start, every Update and whenever updateFillLevel is called.
 */
using UnityEngine;

public class WbCargoFillTrigger : MonoBehaviour
{
	
	public WbCargoObject cargoObject;
	
	public GameObject fillplane;
	
	public AnimationCurve scaleXCurve;
	
	public AnimationCurve scaleYCurve;
	
	public AnimationCurve scaleZCurve;
	
	public Vector2 yPosBorders;
	
	public Vector2 zPosBorders;
	private Vector3 scale;

	public void Start()
	{
		this.fillBody();
	}

	public void updateFillLevel()
	{
		this.fillBody();
	}

	public void Update()
	{
		this.fillBody();
	}

	private void fillBody()
	{
		this.scale.x = this.scaleXCurve.Evaluate(Mathf.Clamp(this.cargoObject.fillLevel, 0.0f, 1f));
		this.scale.y = this.scaleYCurve.Evaluate(Mathf.Clamp(this.cargoObject.fillLevel, 0.0f, 1f));
		this.scale.z = this.scaleZCurve.Evaluate(Mathf.Clamp(this.cargoObject.fillLevel, 0.0f, 1f));
		this.fillplane.transform.localScale = new Vector3(this.scale.x, this.scale.y, this.scale.z);
		// x stays 0. With fill 0.5 and yPosBorders (0, 2), y becomes 1.
		this.fillplane.transform.localPosition = new Vector3(0.0f, this.remap(Mathf.Clamp(this.cargoObject.fillLevel, 0.0f, 1f), 0.0f, 1f, this.yPosBorders.x, this.yPosBorders.y), this.remap(Mathf.Clamp(this.cargoObject.fillLevel, 0.0f, 1f), 0.0f, 1f, this.zPosBorders.x, this.zPosBorders.y));
	}

	private float remap(float value, float from1, float to1, float from2, float to2)
	{
		// Linear mapping from one range to another. Here the source range is always 0 to 1, so the
		// divisor is never zero.
		return (float)(((double)value - (double)from1) / ((double)to1 - (double)from1) * ((double)to2 - (double)from2)) + from2;
	}
}
