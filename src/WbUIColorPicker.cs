/*
 * Holds the roof and wall colors chosen in a color picker and refreshes its child swatches
 * whenever a color changes. On accept it passes both colors to the builder mission selection
 * screen and asks that screen to close the picker.
 */
using UnityEngine;

public class WbUIColorPicker : MonoBehaviour
{
	public UIButton buttonAcceptColors;
	private WbBuilderMissionSelectionScreen builderSelectionScreen;
	private WbUIColorPickerElement[] colorElements;
	public Color selectedColorRoof;
	public Color selectedColorWalls;
	private bool initialized;

	/// <summary>
	/// Child swatches are collected and the accept listener subscribed only on the first call;
	/// every call refreshes the swatches' selection borders.
	/// </summary>
	public void init(WbBuilderMissionSelectionScreen selectionScreen)
	{
		if (!initialized) {
			builderSelectionScreen = selectionScreen;
			colorElements = GetComponentsInChildren<WbUIColorPickerElement>();
			UIEventListener.Get(buttonAcceptColors.gameObject).onClick += onAcceptColors;
			initialized = true;
		}
		updateColorPickerElements();
	}

	public void selectColor(Color selectedColor, WbColorPickerElementType elementType)
	{
		// An element type other than Roof or Walls changes no color, but the swatches are still
		// refreshed.
		if (elementType == WbColorPickerElementType.Roof) {
			selectedColorRoof = selectedColor;
		}
		else if (elementType == WbColorPickerElementType.Walls) {
			selectedColorWalls = selectedColor;
		}
		updateColorPickerElements();
	}

	public void updateColorPickerElements()
	{
		// Each swatch re-checks whether its color matches the current choice for its element type.
		foreach (WbUIColorPickerElement colorElement in colorElements) {
			colorElement.init(this);
		}
	}

	public void onAcceptColors(GameObject go)
	{
		builderSelectionScreen.setBuildingColor(WbColorPickerElementType.Roof, selectedColorRoof);
		builderSelectionScreen.setBuildingColor(WbColorPickerElementType.Walls, selectedColorWalls);
		builderSelectionScreen.closeColorPicker();
	}
}
