using UnityEngine;

/// <summary>
/// Class allowing a slider to snap to a certain value after adjustment. The slider stays at the adjusted position.
/// </summary>
public class WbUISliderSnap : MonoBehaviour
{
	/// <summary>
	/// The slider managed by this class.
	/// </summary>
	public UISlider slider;
	
	/// <summary>
	/// Defines snapping type, i.e. one value, multiple values or a value nearby.
	/// </summary>
	public WbUISliderSnapType snapType;
	
	/// <summary>
	/// Defines the snapping value for when the slider snaps to one value. Also defines the main snapping value for the other snapping types.
	/// </summary>
	public float mainSnapValue = 0.5F;
	
	/// <summary>
	/// The values to snap to when snapping type is set to multiple values.
	/// </summary>
	public float[] snapValues;
	
	/// <summary>
	/// Registers itself to the onPress event listener delegate of the slider and its thumb.
	/// </summary>
	/// <remarks>Registering onValueChange wouldn't be good here, because then every slide would snap to the snapping value.
	/// This would make a slider almost act like a stepping controller.</remarks>
	public void Start()
	{
		//register events
		UIEventListener.Get(slider.gameObject).onPress += snapSlider;
	
		// Same rule as the slider body: the thumb is hooked up only if it has a collider to catch
		// touches.
		if (Application.isPlaying && slider.thumb != null && slider.thumb.collider != null)
			UIEventListener.Get(slider.thumb.gameObject).onPress += snapSlider;
	}
	
	/// <summary>
	/// Snaps the slider to a specific position once released.
	/// </summary>
	/// <param name="go">Relaying the slider's game object further to slider handling.</param>
	/// <param name="pressed">Whether the slider is currently pressed, as delivered by <see cref="UIEventListener#onPress"/>.</param>
	public void snapSlider(GameObject go, bool pressed)
	{
		//only release slider when not pressed
		if (!pressed)
		{
			switch (snapType)
			{
				case WbUISliderSnapType.SnapToDefaultValue:
					slider.sliderValue = mainSnapValue;
					break;
					
				case WbUISliderSnapType.SnapOnlyNearDefaultValue:
					//when near default value but not on it, then snap to it.
					if (slider.sliderValue - mainSnapValue < 0.15F || slider.sliderValue < mainSnapValue) slider.sliderValue = mainSnapValue;
					break;

				case WbUISliderSnapType.SnapToMultipleValues:
					//find closest snap value
					float resultValue = mainSnapValue;
					foreach (float snap in snapValues)
					{
						if (Mathf.Abs(snap - slider.sliderValue) < Mathf.Abs(resultValue - slider.sliderValue))
							resultValue = snap;
					}

					slider.sliderValue = resultValue;
					break;
			}
		}
	}
}
