/*
 * A single color swatch for either the roof or the walls. Clicking it reports its sprite color to
 * the picker. Each init shows the selection border only when that color equals the picker's
 * current choice for its element type.
 */
using UnityEngine;

public class WbUIColorPickerElement : MonoBehaviour
{
	public WbColorPickerElementType elementType;
	public UISprite spriteColor;
	public GameObject buttonSelectColor;
	public GameObject selectionBorder;
	private WbUIColorPicker colorPicker;
	private bool initialized;

	public void init(WbUIColorPicker colorPicker)
	{
		if (!initialized) {
			this.colorPicker = colorPicker;
			UIEventListener.Get(buttonSelectColor).onClick += onColorSelect;
			initialized = true;
		}
		// Uses Color's equality operator on all four components, so the swatch tint must match the
		// stored color including alpha.
		if (elementType == WbColorPickerElementType.Roof && this.colorPicker.selectedColorRoof == spriteColor.color) {
			selectionBorder.SetActive(true);
		}
		else if (elementType == WbColorPickerElementType.Walls && this.colorPicker.selectedColorWalls == spriteColor.color) {
			selectionBorder.SetActive(true);
		}
		else {
			selectionBorder.SetActive(false);
		}
	}

	public void onColorSelect(GameObject go)
	{
		colorPicker.selectColor(spriteColor.color, elementType);
	}
}
