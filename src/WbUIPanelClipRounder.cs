/*
 * Each frame, rounds the panel's local position to whole units and sets the clip centre to the
 * negated rounded offset, keeping the clip size, so clipped content stays pixel-aligned. If no
 * panel is assigned, Start uses the UIPanel on the same object.
 */
using UnityEngine;

public class WbUIPanelClipRounder : MonoBehaviour {

	public UIPanel panel;

	private int xValue;
	private int yValue;

	public void Start () {
		if (panel == null) {
			panel = this.gameObject.GetComponent<UIPanel> ();
		}
	}

	public void Update () {
		xValue = Mathf.RoundToInt (panel.transform.localPosition.x);
		yValue = Mathf.RoundToInt (panel.transform.localPosition.y);
		panel.clipRange = new Vector4 (-xValue, -yValue, panel.clipRange.z, panel.clipRange.w);
		panel.transform.localPosition = new Vector3 (xValue, yValue, panel.transform.localPosition.z);
	}

}
