/*
 * Shows the details of a builder contract, either an offer not yet accepted (mission data plus
 * construction site) or the mission already running, as a vertical list of task rows with a
 * revenue and bonus summary. Both initBuilderMissionDetails overloads first clear the previous
 * rows and preview texture, store the current data, choose whether accept or abort is visible, add
 * one row per sub-mission and then call updateContractInfo, telling it which kind of contract it
 * holds. Accept hands the data and site to the mission generator. Abort asks for confirmation,
 * then closes the tablet and finishes the running mission. Leaving the screen, or closing the
 * tablet while it is active, unloads the texture and destroys the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbBuilderMissionDetailsScreen : WbScreen
{
    public UIButton buttonTopBarBack;
    
    public WbUILabel labelContractHeadline;
    public WbUILabel labelSubmissionCount;
    public WbUILabel labelRevenues;
    public WbUILabel labelSubmissionBonusAmount;
    public WbUILabel labelTotal;

    public UITexture textureBuildingRendering;
    
    public UIButton buttonAcceptContract;
    public UIButton buttonAbortContract;
	
	public UIDraggablePanel dragPanel;
	
	public Transform taskParent;
    public WbUITaskInfo taskInfoPrefab;

    /// <summary>
    /// Set only by the offer overload and read only when the contract is accepted.
    /// </summary>
    private WbConstructionSite currentConstructionSite = null;
    private WbMissionData currentMissionData = null;
    /// <summary>
    /// Set only by the running-mission overload. Only the active branch of updateContractInfo reads
    /// it.
    /// </summary>
    private WbMission currentMission = null;
    /// <summary>
    /// Rows added by either init overload. clearSubMissionList destroys their game objects and
    /// empties the list.
    /// </summary>
    private List<WbUITaskInfo> taskInfoList = new List<WbUITaskInfo>();

	public override void initScreen()
    {
		UIEventListener.Get(buttonAcceptContract.gameObject).onClick += new UIEventListener.VoidDelegate(this.onAcceptContract);
        UIEventListener.Get(buttonAbortContract.gameObject).onClick += new UIEventListener.VoidDelegate(this.onAbortContract);
        UIEventListener.Get(buttonTopBarBack.gameObject).onClick += new UIEventListener.VoidDelegate(this.onBackButtonClicked);
    }
    
    public override void enableScreen()
	{
		// empty
	}
	
	public override void disableScreen()
	{
		clearScreen();
    }
	
	public override void onTabletClose()
	{
		// Only an active screen holds rows and a loaded texture, so an inactive one is left alone.
		if(this.gameObject.activeSelf)
		{
			clearScreen();
		}
	}

    public void initBuilderMissionDetails(WbMissionData missionData, WbConstructionSite constructionSite)
    {
		// Clearing first removes the rows of an earlier call, so they don't stack, and unloads the
		// old preview texture.
		clearScreen();

        currentConstructionSite = constructionSite;
        currentMissionData = missionData;

        // button state
        buttonAbortContract.gameObject.SetActive(false);
        buttonAcceptContract.gameObject.SetActive(true);

        WbUITaskInfo taskInfo;
        int index = 0;
        
        // fill the task entry list
        foreach (WbSubMissionData subMission in currentMissionData.subMissions)
        {
            taskInfo = UnityEngine.Object.Instantiate(taskInfoPrefab) as WbUITaskInfo;
            taskInfo.transform.parent = taskParent;
            taskInfo.transform.localScale = Vector3.one;
            // Each row sits 60 units below the previous one. Index 0 is at y 0 and index 2 at y
            // -120.
            taskInfo.transform.localPosition = new Vector3(0 ,index * -60, 0);
            taskInfo.gameObject.SetActive(true);
            
            // The row gets its sub-mission, its position in the list and this screen.
            taskInfo.init (subMission, index, this);
            taskInfoList.Add(taskInfo);
            
            index++;
        }

        updateContractInfo(false);
    }
    
    public void initBuilderMissionDetails(WbMission mission)
    { 
        clearScreen();

        currentMission = mission;
        currentMissionData = mission.missionData;

        // button state
        buttonAbortContract.gameObject.SetActive(true);
        buttonAcceptContract.gameObject.SetActive(false);

        WbUITaskInfo taskInfo;
        int index = 0;
        
        // fill the task entry list
        foreach(WbSubMission subMission in currentMission.subMissions)
        {
            // Sub-missions the player did not choose get no row. index only advances for shown
            // rows, so the list has no gaps.
            if(subMission.state == WbMissionState.NotChoosen)
            {
                continue;
            }
            taskInfo = UnityEngine.Object.Instantiate(taskInfoPrefab) as WbUITaskInfo;
            taskInfo.transform.parent = taskParent;
            taskInfo.transform.localScale = Vector3.one;
            taskInfo.transform.localPosition = new Vector3(0 ,index * -60, 0);
            taskInfo.gameObject.SetActive(true);
            
            taskInfo.init (subMission, index, this);
            taskInfoList.Add(taskInfo);
            
            index++;
        }

        updateContractInfo(true);
    }
    
    /// <summary>
    /// isActive true reads every figure from currentMission. isActive false works them out from
    /// currentMissionData, which needs no running mission.
    /// </summary>
    private void updateContractInfo(bool isActive)
    {
		dragPanel.ResetPosition();
		// Resets the scroll position and swaps in the preview image before any labels are filled.
		changeBuildingTexture(currentMissionData.getPreviewImagePath());

        if (isActive)
        {
            labelContractHeadline.setText(currentMission.getMissionHeadline());
            labelSubmissionCount.setText(currentMission.getCompletedSubMissions(false).ToString());


            labelRevenues.setText(WbUtility.getMoneyString(currentMission.getRevenueAmount()));
            labelSubmissionBonusAmount.setText("X " + currentMission.getBonusMultiplier().ToString("F2"));
            // Total is revenue times the multiplier shown on the line above.
            labelTotal.setText(WbUtility.getMoneyString(currentMission.getRevenueAmount() * currentMission.getBonusMultiplier()));
        }
        else
        {
            int subCount = 0;
            int profit = 0;
            float bonus = 1.0f;

            foreach (WbSubMissionData subMission in currentMissionData.subMissions)
            {
                // Every sub-mission of an offer is flagged active, so accepting starts all of
                // them. The loop also sums their profit.
                subMission.activateSubMission = true;
                subCount++;
                profit += subMission.getProfit();
            }

            labelContractHeadline.setText(WbTextManager.getText(currentMissionData.getHeadline(), false));
            labelSubmissionCount.setText(subCount.ToString());
            labelRevenues.setText(WbUtility.getMoneyString(profit));

            // Event and tutorial contracts keep a multiplier of 1. Other types get 2 when every
            // sub-mission is counted. For example, 4 of 4 with a profit of 1000 shows 2000.
            if (currentMissionData.missionType == WbMissionType.Event ||
                currentMissionData.missionType == WbMissionType.Tutorial)
            {
                bonus = 1.0f;
            }
            else if (subCount == currentMissionData.subMissions.Count)
            {
                bonus = 2.0f;
            }
            else
            {
                // Half or more counted gives 1.75, so 2 of 4 qualifies. Fewer gives 1.5, so 1 of 4
                // falls here.
                if (subCount >= currentMissionData.subMissions.Count * 0.5f)
                {
                    bonus = 1.75f;
                }
                else
                {
                    bonus = 1.5f;
                }
            }

            // profit is multiplied by the float bonus before it is formatted as money.
            labelTotal.setText(WbUtility.getMoneyString(profit * bonus));
            labelSubmissionBonusAmount.setText("x " + bonus.ToString("F2"));
        }
    }
    
    private void clearScreen() 
	{
		clearBuildingTexture();
        clearSubMissionList();
    }
    
    private void changeBuildingTexture(string texturePath)
    {   
	    // Unloads the texture currently shown before loading the next one.
	    clearBuildingTexture();
		
        textureBuildingRendering.mainTexture = Resources.Load(texturePath) as Texture2D;
        // Sizes the widget to the loaded texture. The 0.4 shrink below is applied afterwards, so
        // it scales the pixel-perfect size.
        textureBuildingRendering.MakePixelPerfect();
		
		textureBuildingRendering.transform.localScale *= 0.4f;
    }
	
	private void clearBuildingTexture()
	{
		if(textureBuildingRendering.mainTexture != null)
        {
            // Textures come from Resources.Load, so they are released with Resources.UnloadAsset
            // and the reference is dropped.
            Resources.UnloadAsset(textureBuildingRendering.mainTexture);
            textureBuildingRendering.mainTexture = null;
        }
	}
    
    private void clearSubMissionList()
    {
        if (taskInfoList != null)
        {
            foreach (WbUITaskInfo taskInfo in taskInfoList)
            {
                UnityEngine.Object.Destroy(taskInfo.gameObject);
            }

            taskInfoList.Clear();    

			// reset position
			dragPanel.ResetPosition();
		}
    }

    public void skipSubMission(WbSubMission subMission)
    {
		// close tablet
		WbGUIManager.instance.closeTablet(subMission.abortSubMission);
    }
    
    public void restartSubMission(WbSubMission subMission)
    {
		// close tablet
		WbGUIManager.instance.closeTablet(subMission.restartSubMission);
    }

    private void initAbortMission()
    {
		// close tablet
		WbGUIManager.instance.closeTablet(abortMission);
    }
    
    private void abortMission()
    {
		// Finishes the mission held by the generator, not the currentMission field.
		WbMissionGenerator.instance.currentMission.finishMission(true, true);
    }
	
    private void onAcceptContract(GameObject go)
    {
        // accept contract
        currentMissionData.constructionSite = currentConstructionSite;
        WbMissionGenerator.instance.startMission(currentMissionData, null);

		// close tablet 
		WbGUIManager.instance.showTablet(null);
    }
    
    private void onAbortContract(GameObject go)
    {
        // check
        if (WbMissionGenerator.instance.currentMission != null){
            string abortOrderHeader = "abortMission";
            string abortOrderText = "abortMissionConfirmText";

            WbDialogueManager.showConfirmWindow(abortOrderHeader, abortOrderText, initAbortMission, null, false, 0.5f, false, null, null);
        }
    }

	private void onBackButtonClicked(GameObject go)
	{
		// Back returns to the mission selection screen, passing no construction site.
		WbUITabletController.openBuilderMissionSelectionScreen(null);
	}
}
