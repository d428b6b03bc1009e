/*
 * Shows one sub-mission row with a numbered index and the translated headline, set once by init.
 */
using UnityEngine;

public class WbUIEventSubMissionVisualization : MonoBehaviour
{
	public WbUILabel labelSubMissionIndex;
	public WbUILabel labelSubMissionName;
	
	private WbSubMissionData subMissionData;
	private int subMissionIndex = -1;
	
	public void init(WbSubMissionData subMissionData, int subMissionIndex)
	{
		this.subMissionData = subMissionData;
		this.subMissionIndex = subMissionIndex;

		// The index is zero-based and shown one-based with two digits, so 0 becomes "01." and 11
		// becomes "12.".
		labelSubMissionIndex.setText(string.Format("{0:00}", this.subMissionIndex+1) + ".");
		labelSubMissionName.setText(WbTextManager.getText(this.subMissionData.getHeadline()));
	}
}
