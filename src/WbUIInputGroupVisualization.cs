using UnityEngine;

//! \brief Component for showing input groups in the pause menu key def screens
public class WbUIInputGroupVisualization : MonoBehaviour
{
	public WbUILabel groupLabel;
	private WbInputGroup inputGroup;

	private bool initialized;

	private void Update()
	{
		if(initialized)
		{
			// Text is reapplied every frame from the group's name ID, which shows as it is when it
			// has no text.
			groupLabel.setText(WbTextManager.getText(inputGroup.groupNameId, true));
		}
	}

	/// <summary>
	/// A null group is ignored, and the label then never updates.
	/// </summary>
	public void setGroupDefinition(WbInputGroup inputGroup)
	{
		if(inputGroup != null)
		{
			this.inputGroup = inputGroup;
			initialized = true;
		}
	}
}
