/*
 * Builds the list of input bindings on the input screen. initScreen walks every enabled input
 * group from WbInputManager and instantiates one header per group followed by one row per input
 * definition, stacking them downwards under inputAnchor. Awake stores the instance in a static
 * field.
 */
using UnityEngine;

public class WbInputScreen : WbScreen {

	public static WbInputScreen instance = null;

	public Transform inputAnchor;
	public WbUIInputGroupVisualization inputGroupVisualization;
	public WbUIInputVisualization inputVisualization;

	/// <summary>
	/// Running y offset: it drops by rowDistance before each header and after each row, so the
	/// first header sits at -100, its first input at -150, the next at -200, and the following
	/// group leaves a gap.
	/// </summary>
	int rowCount = -50;
	int rowDistance = 50;

	public override void initScreen () {
		// creating list with input visualizations
		if(WbInputManager.instance != null) {
			foreach (WbInputGroup group in WbInputManager.instance.inputGroups) {
				if(group.enabled) {
					rowCount -= rowDistance;
					WbUIInputGroupVisualization inputGroupVisual = Instantiate(inputGroupVisualization) as WbUIInputGroupVisualization;
					inputGroupVisual.setGroupDefinition(group);
					inputGroupVisual.transform.parent = inputAnchor.transform;
					inputGroupVisual.transform.localScale = Vector3.one;
					inputGroupVisual.transform.localPosition = new Vector3(0f, rowCount, 0f);

					rowCount -= rowDistance;
					foreach (WbInputDefinition input in group.inputDefinitions) {
						WbUIInputVisualization inputVisual = Instantiate(inputVisualization) as WbUIInputVisualization;
						inputVisual.setInputDefinition(input, group);
						inputVisual.transform.parent = inputAnchor.transform;
						inputVisual.transform.localScale = Vector3.one;
						inputVisual.transform.localPosition = new Vector3(0f, rowCount, 0f);
						rowCount -= rowDistance;
					}
				}
			}
		}

	}

	public override void enableScreen () {
	}
	public override void disableScreen () {
	}

	public override void onTabletClose () {
	}

	public void Awake () {
		instance = this;
	}
}
