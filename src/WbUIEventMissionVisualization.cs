/*
 * Shows one event or tutorial mission in the event overview list. init sets the headline and
 * optional sub-headline, picks the tutorial or event icon, and binds the item's drag contents to
 * the matching list panel. A click hands the stored mission data back to the overview screen's
 * selectMission.
 */
using UnityEngine;

public class WbUIEventMissionVisualization : MonoBehaviour
{
	public WbUILabel labelEventHeadline;
	public WbUILabel labelEventSubHeadline;
	public UIButton buttonSelectEvent;
	
	public UISprite spriteEventMission;
	public UISprite spriteTutorialMission;
	
	public UIDragPanelContents dragPanelContents;

	// Reference to the overview screen
	private WbEventOverviewScreen eventsOverviewScreen;
	private WbMissionData eventMissionData;
	
	public void init(WbMissionData eventMissionData, WbEventOverviewScreen overviewScreen)
	{
		eventsOverviewScreen = overviewScreen;
		this.eventMissionData = eventMissionData;
		
		labelEventHeadline.setText(WbTextManager.getText(this.eventMissionData.getHeadline()));
		// A null sub-headline gives an empty label instead of a text lookup.
		labelEventSubHeadline.setText(this.eventMissionData.getSubHeadline() != null ? WbTextManager.getText(this.eventMissionData.getSubHeadline()) : string.Empty);
		
		if(eventMissionData.missionType == WbMissionType.Tutorial)
		{
			spriteEventMission.gameObject.SetActive(false);
			spriteTutorialMission.gameObject.SetActive(true);
			
			// Dragging the item scrolls the tutorials panel, so the entry moves with the list it
			// sits in; other missions bind to the events panel.
			dragPanelContents.draggablePanel = overviewScreen.subPanelTutorials.GetComponent<UIDraggablePanel>();
		}
		else
		{
			spriteEventMission.gameObject.SetActive(true);
			spriteTutorialMission.gameObject.SetActive(false);
			
			dragPanelContents.draggablePanel = overviewScreen.subPanelEvents.GetComponent<UIDraggablePanel>();
		}
		
		UIEventListener.Get(buttonSelectEvent.gameObject).onClick += onSelectEventMission;
	}
	
	// Show details screen for selected mission
	private void onSelectEventMission(GameObject go)
	{
		eventsOverviewScreen.selectMission(eventMissionData);
	}
}
