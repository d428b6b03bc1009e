using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class WbTutorialSelectionScreen implements the ingame tutorial selection screen
/// </summary>
public class WbTutorialSelectionScreen : WbScreen {

    /// <summary>
    /// Gets or sets the selection grid anchor.
    /// </summary>
    /// <value>The selection grid anchor.</value>
    public UIGrid selectionGridAnchor;

    public UIPanel selectionSubPanel;
    
    public UIDraggablePanel selectionDragPanel;

    /// <summary>
    /// Gets or sets the index frame.
    /// </summary>
    /// <value>The index frame.</value>
    public Transform indexFrame;

    /// <summary>
    /// Gets or sets the index grid anchor.
    /// </summary>
    /// <value>The index grid anchor.</value>
    public UIGrid indexGridAnchor;

    /// <summary>
    /// Gets or sets the index sprite prefab
    /// </summary>
    /// <value>The sprite index point.</value>
    public UISprite spriteIndexPoint;

    /// <summary>
    /// A list with all index sprite
    /// </summary>
    /// <value>The index point list.</value>
    private List<UISprite> indexPointList;

    /// <summary>
    /// Gets or sets the tutorial info prefab.
    /// </summary>
    /// <value>The tutorial info prefab.</value>
    public WbUITutorialInfo tutorialInfoPrefab;

    /// <summary>
    /// A list with all tutorial infos
    /// </summary>
    /// <value>The tutorial info list.</value>
    private List<WbUITutorialInfo> tutorialInfoList;

    /// <summary>
    /// The index of the currently selected tutorial
    /// </summary>
    private int currentSelectionIndex;

    /// <summary>
    /// Initiates the ingame tutorial screen
    /// </summary>
    public override void initScreen() {
        // The index points are refreshed whenever the drag panel moves, so the highlighted point
        // follows the scroll position.
        selectionDragPanel.onPositionUpdated += setIndexPoints;
    }

    /// <summary>
    /// Enables the ingame tutorial screen
    /// </summary>
    public override void enableScreen() {
        updateScreen();
    }

    /// <summary>
    /// Disables the ingame tutorial screen
    /// </summary>
    public override void disableScreen() {
        // The index is read from the clip position before the items are destroyed, so reopening
        // the screen returns to the last page viewed.
        currentSelectionIndex = getSelectedTutorialIndex();
        clearTutorialInfoList();
    }

    /// <summary>
    /// Gets called when the WbTablet is closed again
    /// </summary>
    public override void onTabletClose() {
        // When the screen is still active it is not disabled when the tablet closes, so its items
        // have to be freed here.
        if (gameObject.activeSelf) {
            clearTutorialInfoList();
        }
    }

    /// <summary>
    /// Updates all tutorial infos
    /// </summary>
    public override void updateScreen() {

        // Clearing first also creates both lists on the first call, which the loop below relies
        // on.
        clearTutorialInfoList();

        // get all tutorials
        List<WbMissionData> tutorialList = WbMissionGenerator.instance.getAllMissions(WbMissionType.Tutorial);

        // select the currently running tutorial
        if (WbMissionGenerator.instance.currentMission != null && WbMissionGenerator.instance.currentMission.type == WbMissionType.Tutorial) {
            // A tutorial that is running takes priority over the remembered index, but the first
            // tutorial marked New found in the loop overrides both. IndexOf returns -1 when the
            // mission data is not in the list.
            currentSelectionIndex = tutorialList.IndexOf(WbMissionGenerator.instance.currentMission.missionData);
        }

        // loop all tutorials
        UISprite tmpSprite;
        WbUITutorialInfo tutorialInfo;
        int index = 0;
        bool setSelection = false;

        foreach (WbMissionData data in tutorialList) {

            // add sprite index point
            tmpSprite = Instantiate(spriteIndexPoint) as UISprite;
            tmpSprite.gameObject.SetActive(true);
            tmpSprite.transform.parent = indexGridAnchor.transform;
            tmpSprite.transform.localScale = new Vector2(10, 10);
            tmpSprite.transform.localPosition = new Vector3(index * indexGridAnchor.cellWidth, 0, 0);
            indexPointList.Add(tmpSprite);


            // add WbUITutorialInfo
            tutorialInfo = Instantiate(tutorialInfoPrefab) as WbUITutorialInfo;
            tutorialInfo.gameObject.SetActive(true);
            tutorialInfo.transform.parent = selectionGridAnchor.transform;
            tutorialInfo.transform.localScale = Vector3.one;
            tutorialInfo.transform.localPosition = new Vector3(index * selectionGridAnchor.cellWidth, 0, 0);

            // set last avaiable tutorial on entry
            if (data.availability == WbMissionAvailability.New && !setSelection) {
                currentSelectionIndex = index;
                setSelection = true;
            }

            tutorialInfo.initTutorialInfo(data);
            tutorialInfoList.Add(tutorialInfo);
            index++;
        }

        if (currentSelectionIndex < 0 || currentSelectionIndex >= indexPointList.Count) {
            currentSelectionIndex = 0;
        }

        // highlight the selected index point
        if (indexPointList.Count > 0) {
            indexPointList[currentSelectionIndex].transform.localScale = new Vector2(14, 14);
            indexPointList[currentSelectionIndex].color = WbGUIManager.getColorYellow();
        }

        // set initial position of index point
        indexFrame.localPosition = new Vector3(-((index - 1) * indexGridAnchor.cellWidth) * 0.5f, 0, 0);

        // correct panel clip position
        selectionSubPanel.transform.localPosition = new Vector3(-currentSelectionIndex * selectionGridAnchor.cellWidth, 0, selectionSubPanel.transform.localPosition.z);
        selectionSubPanel.clipRange = new Vector4(currentSelectionIndex * selectionGridAnchor.cellWidth, selectionSubPanel.clipRange.y, selectionSubPanel.clipRange.z, selectionSubPanel.clipRange.w);
    }

    /// <summary>
    /// Removes all existing tutorial infos
    /// </summary>
    public void clearTutorialInfoList() {

        // The null check lets clear double as lazy creation, so callers do not need to create the
        // list first.
        if (tutorialInfoList != null) {
            foreach (WbUITutorialInfo tutorialInfo in tutorialInfoList) {
                if (tutorialInfo != null) {
                    Destroy(tutorialInfo.gameObject);
                }
            }

            tutorialInfoList.Clear();
        }
        else {
            tutorialInfoList = new List<WbUITutorialInfo>();
        }

        clearIndexPoints();
    }

    /// <summary>
    /// Removes all existing index points
    /// </summary>
    private void clearIndexPoints() {

        if (indexPointList != null) {
            foreach (UISprite indexPoint in indexPointList) {
                if (indexPoint != null) {
                    Destroy(indexPoint.gameObject);
                }
            }

            indexPointList.Clear();
        }
        else {
            indexPointList = new List<UISprite>();
        }
    }

    /// <summary>
    /// Refreshs the indexpoint scaling in dependency of the sroll position
    /// </summary>
    private void setIndexPoints() { 

        int currentVisibleTutorial = getSelectedTutorialIndex();

        foreach (UISprite indexPoint in indexPointList) {
            // IndexOf scans the list for every point, which makes this quadratic in the number of
            // tutorials.
            if (currentVisibleTutorial == indexPointList.IndexOf(indexPoint)) {

                indexPoint.color = WbGUIManager.getColorYellow();
                indexPoint.transform.localScale = new Vector2(14, 14);
            }
            else {
                indexPoint.color = new Color(0, 0, 0, 0.5f);
                indexPoint.transform.localScale = new Vector2(10, 10);
            }
        }
    }

    /// <summary>
    /// Gets the index of the currently selected tutorial.
    /// </summary>
    /// <returns>The selected tutorial index.</returns>
    public int getSelectedTutorialIndex() {

        // Adding half a cell rounds to the nearest page: with cellWidth 400, clip x = 650 gives
        // (650+200)/400 = 2. The casts truncate toward zero, so a negative x past the first page
        // rounds up instead of down.
        return ((int)selectionSubPanel.clipRange.x + (int)(selectionGridAnchor.cellWidth * 0.5f)) / (int)selectionGridAnchor.cellWidth;
    }
}
