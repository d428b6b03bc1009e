/*
 * Runs one mission at runtime as a sequence of sub-missions. startMission makes it Active and
 * places a map marker, Update drives the current sub-mission each frame, and startNextSubmission
 * moves past skipped entries until the list runs out. finishMission then unregisters child
 * restorable objects, saves the profile, updates achievements and counters, and hands off to
 * onShowMissionResult, either at once or behind a loading screen. onShowMissionResult removes the
 * stage objects, sets the connected site's state, pays revenue scaled by getBonusMultiplier and
 * fires the finished events, and onDeleteMission destroys the object and asks the generator for
 * new missions. onStore and onRestore keep the state, the sub-mission index and the connected site
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbMission : WbRestorableObject {

    [HideInInspector]
    public WbConstructionSite connectedSite;
    public WbMissionType type;
    public string headline = string.Empty;
    public string description = string.Empty;
    public string endStatement = string.Empty;

    public WbMissionStartWindowData missionInfoData;
    public WbMissionManager missionManager;

    public WbMissionData missionData;
    public bool showMissionResultsWindow = true;

    public GameObject currentStage;
    public GameObject persistentStage;

    public WbMapMarker currentMarker;
    public WbGeneratedMission generatedMission;
    
    public WbMissionState state = WbMissionState.Inactive;

    public List<WbSubMission> subMissions = new List<WbSubMission>();
    /// <summary>
    /// -1 means no sub-mission has started yet; startNextSubmission pre-increments, so its first
    /// call selects index 0.
    /// </summary>
    public int currentSubMissionIndex = -1;

    void OnDestroy() {
        unregisterObject();
    }

    void Update() {

        // Sub-missions only advance while the game has started, is not paused and the tablet UI is
        // closed; in Active state currentSubMissionIndex is read directly as a list index.
        if (state == WbMissionState.Active && WbAdministration.gameStarted && !WbGUIManager.instance.isTabletActive() && !WbAdministration.gamePaused) {

            subMissions[currentSubMissionIndex].updateSubMission();

            // Done and Aborted both end the current sub-mission; its vehicles are reset before
            // moving on, and startNextSubmission finishes the whole mission when none remain.
            if (subMissions[currentSubMissionIndex].state == WbMissionState.Done || subMissions[currentSubMissionIndex].state == WbMissionState.Aborted) {
                subMissions[currentSubMissionIndex].resetVehicles();
                startNextSubmission();
            }
        }

    }

    public void startMission() {
        // The marker call runs before the state check, so it happens in any state;
        // setConstructionSiteMarker itself does nothing once currentMarker is set.
        setConstructionSiteMarker(type);
        // Only Inactive or NotAvailable missions become Active and begin their first sub-mission;
        // calling this on an Active mission does not advance it.
        if (state == WbMissionState.Inactive || state == WbMissionState.NotAvailable) {
            state = WbMissionState.Active;
            startNextSubmission();
        }

        // Ambient site sound is registered, with the argument 30, only when a site is connected
        // and not placed at the world origin.
        if (getSitePosition() != Vector3.zero && getSiteTransform() != null) {
            WbAudioManager.registerAmbientSound(getSitePosition(), 30);
        }
    }

    public void finishMission(bool abortMission, bool showResultWindow = true) {

        if (state == WbMissionState.Aborted || state == WbMissionState.Done) {
            // mission aborted event is triggerd twice, avoid start the mission finished sequenze twice
            return;
        }

        // Setting the final state before any other work is what makes the guard above stop a
        // second run.
        state = (abortMission ? WbMissionState.Aborted : WbMissionState.Done);

        // Unregisters the restorable objects in this hierarchy, including this component, since
        // GetComponentsInChildren also returns the object's own components, before the profile is
        // saved below.
        unregisterMission();

        if (generatedMission != null) {
            // destroy generated mission datas
            generatedMission.unregisterObject();

            if (WbMissionGenerator.instance.currentMissions.Contains(generatedMission)) {
                WbMissionGenerator.instance.currentMissions.Remove(generatedMission);
            }
        }

        WbProfileManager.saveProfile();

        // The bounds check covers the -1 start index and an index already past the end after the
        // last sub-mission.
        if (abortMission && currentSubMissionIndex < subMissions.Count && currentSubMissionIndex >= 0) {
            subMissions[currentSubMissionIndex].abortSubMission();
        }

        if (currentMarker != null) {
            WbMapManager.instance.removeMapMarker(this.restorableObjectId, true);
        }

        WbAudioManager.unregisterAmbientSound();

        // update all achievements
        WbAchievementManager.updateMissionAchievements(restorableObjectId, type, abortMission, (getCompletedSubMissions() == getChosenSubMissions()));

        // With the results window, the result step runs as the loading screen's callback; without
        // it, onShowMissionResult runs at once and goes on to delete the mission.
        if (showMissionResultsWindow) {

            // A mission that ends without abort has its id added once to the played-tutorials
            // list, whatever its type.
            if ( ! abortMission && !WbPlayerManager.getTutorialsPlayed().Contains(restorableObjectId)) {
                WbPlayerManager.addTutorialPlayed(restorableObjectId);
            }

            WbLoadingScreen.showLoadingScreen(true, onShowMissionResult);

        } else {
            onShowMissionResult();
        }

        // update achievements

        // count completed missions by type
        if (!abortMission && getCompletedSubMissions() == getChosenSubMissions()) {

            // Counted only when not aborted and every chosen sub-mission is Done: 3 chosen with 3
            // Done counts, 3 chosen with 2 Done does not. Hero missions count both as a contract
            // and as a public contract.
            if (type == WbMissionType.Tutorial) {
                WbPlayerManager.addCompletedTutorial();
            }
            else if (type == WbMissionType.Builder) {
                WbPlayerManager.addCompletedBuilderMission();
            }
            else {
                WbPlayerManager.addCompletedContract();

                if (type == WbMissionType.Hero) {
                    WbPlayerManager.addCompletedPublicContract();
                }
            }
        }

    }

    /// <summary>
    /// Runs after finishMission, either as a loading-screen callback or directly, and hides the
    /// loading screen when it is done.
    /// </summary>
    public void onShowMissionResult() {

        if (currentStage != null) {
            Destroy(currentStage);
        }

        if (persistentStage != null) {
            Destroy(persistentStage);
        }

        // Missions other than Event and Tutorial leave the site in its Final state, using the
        // mission's 99-StageFinal resource path; Event and Tutorial missions return the site to
        // Pre with an empty path.
        if (connectedSite != null && type != WbMissionType.Event && type != WbMissionType.Tutorial) {
            connectedSite.setState(WbSiteState.Final, "Missions/" + missionData.missionName + "/99-StageFinal", true);
        }
        else if (connectedSite != null) {

            if(type == WbMissionType.Event || type == WbMissionType.Tutorial) {
                connectedSite.setState(WbSiteState.Pre, "", true);
            }
        }


        if( showMissionResultsWindow ) {
            // The one-shot subscription is made before the window opens, so closing it leads to
            // onMissionResultClosed and then to onDeleteMission.
            WbEventManager.subscribeOneShotEvent("missionResultsWindowClosed", onMissionResultClosed);

            WbDialogueManager.showMissionResultsWindow( this );

            if (connectedSite != null && type != WbMissionType.Event && type != WbMissionType.Tutorial) {
                // A site whose camera position and rotation are both zero has no view of its own,
                // so the camera is placed 15 units out on each axis from the site.
                if (connectedSite.cameraPosition == Vector3.zero && connectedSite.cameraRotation == Vector3.zero) {
                    WbCameraManager.setCutsceneCamera(getSitePosition() + new Vector3(15, 15, 15), new Vector3(30, 220, 0), false);
                }
                else {
                    WbCameraManager.setCutsceneCamera(connectedSite.cameraPosition, connectedSite.cameraRotation, false);
                }
            }
            else {
                // Event and Tutorial missions, and missions without a site, frame the current
                // vehicle instead.
                WbCameraManager.setCutsceneCamera(WbVehicleManager.getCurrentVehicle().transform.position + new Vector3(15, 15, 15), new Vector3(30, 220, 0), false);
            }
        }
        else {
            // Unity defers Destroy to the end of the frame, so the payout and events below still
            // run after this call.
            onDeleteMission();
        }

        // add mission profit
        if (getRevenueAmount() > 0) {
            // Payout is revenue times bonus, rounded to an int: 1000 revenue on a Builder mission
            // with every sub-mission Done pays 2000, and 700 at 1.25 pays 875.
            WbPlayerManager.addPlayerMoney( Mathf.RoundToInt(getRevenueAmount() * getBonusMultiplier()), true);  
        }

        // The manager's reference is cleared only while it still points to this mission.
        if( missionManager.currentMission == this) {
            missionManager.currentMission = null;
        }

        // fire mission finished event
        WbEventParameter eventData = new WbEventParameter();
        eventData.addParameter("missionId", restorableObjectId);
        WbEventManager.fireEvent("missionFinished", eventData);

        // missionFinished fires for every end and missionFinishedSucessfully only in Done state,
        // both carrying the same missionId parameter.
        if (state == WbMissionState.Done) {
            WbEventManager.fireEvent("missionFinishedSucessfully", eventData);
        }

        WbProfileManager.saveProfile();
        WbLoadingScreen.showLoadingScreen(false);

    }

    public void onMissionResultClosed(WbEventParameter parameter) {
        // Deletion runs as the loading-screen callback, and onDeleteMission hides the screen again
        // at its end.
        WbLoadingScreen.showLoadingScreen(true, onDeleteMission);
    }

    public void onDeleteMission() {

        WbCameraManager.stopCutsceneCamera();

        if (generatedMission != null) {
            WbMissionGenerator.instance.removeGeneratedMission(generatedMission);
        }

        // The destroy is deferred, so the data cleanup and mission generation below still run in
        // this call.
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();

        // Non-repeatable missions are removed from the generator's tutorialData and completeData
        // dictionaries, keyed by mission id, before new missions are generated.
        if (!missionData.isRepeatable()) {

            if (WbMissionGenerator.instance.tutorialData.ContainsKey(missionData.missionId)) {
                WbMissionGenerator.instance.tutorialData.Remove(missionData.missionId);
            }

            if (WbMissionGenerator.instance.completeData.ContainsKey(missionData.missionId)) {
                WbMissionGenerator.instance.completeData.Remove(missionData.missionId);
            }
        }

        // create new generated missions
        WbMissionGenerator.instance.generateMissions();


        WbLoadingScreen.showLoadingScreen(false);
    }

    public void unregisterMission() {
        WbRestorableObject[] actions = this.GetComponentsInChildren<WbRestorableObject>();
        foreach (WbRestorableObject action in actions) {
            action.unregisterObject();
        }
    }

    public void startNextSubmission() {

        currentSubMissionIndex++;

        // NotChoosen and skipped (Aborted) sub-missions are passed over, so the index may go past
        // several entries at once.
        while(currentSubMissionIndex < subMissions.Count && (subMissions[currentSubMissionIndex].state == WbMissionState.NotChoosen || subMissions[currentSubMissionIndex].state == WbMissionState.Aborted)) {
            currentSubMissionIndex++;
        }

        // Reaching exactly Count means every sub-mission is past, so the mission finishes as Done;
        // finishMission returns early if it has already finished.
        if (currentSubMissionIndex == subMissions.Count) {
            finishMission(false);
        }
        else if (currentSubMissionIndex < subMissions.Count) {
            // Saving after each start stores the new current sub-mission index.
            subMissions[currentSubMissionIndex].startSubMission();
            WbProfileManager.saveProfile();
        }
    }

    /// <summary>
    /// Done sub-missions pay full profit and Aborted ones pay profit times progress, rounded up;
    /// profits of 100 (Done) and 200 (Aborted at 0.3 progress) give 100 + 60 = 160. Other states
    /// add nothing.
    /// </summary>
    public int getRevenueAmount() {
        int revenue = 0;

        foreach (WbSubMission subMission in subMissions) {
            if (subMission.state == WbMissionState.Done) {
                revenue += subMission.profit;
            }
            else if (subMission.state == WbMissionState.Aborted) {
                revenue += Mathf.CeilToInt(subMission.profit * subMission.subMissionProgress);
            }
        }

        return revenue;
    }

    public int getMaxRevenue() {
        int revenue = 0;

        foreach (WbSubMission subMission in subMissions) {
            revenue += subMission.profit;
        }

        return revenue;
    }

    /// <summary>
    /// Event and Tutorial missions get no bonus. Otherwise the tier depends on how many of all
    /// listed sub-missions are Done, not-chosen ones included: with 4 listed, 4 Done gives 2 for
    /// Builder and 1.5 for others, 2 or 3 Done gives 1.75 or 1.25, and fewer gives 1.5 or 1.
    /// </summary>
    public float getBonusMultiplier() {

        if (missionData.missionType == WbMissionType.Event || missionData.missionType == WbMissionType.Tutorial) {
            return 1f;
        }

        int subMissionsCompleted = 0;

        foreach (WbSubMission subMission in subMissions) {
            if (subMission.state == WbMissionState.Done) {
                subMissionsCompleted++;
            }
        }

        if (subMissionsCompleted == subMissions.Count) {
            return (missionData.missionType == WbMissionType.Builder ? 2f : 1.5f);
        }
        else if (subMissionsCompleted * 2 >= subMissions.Count) {
            return (missionData.missionType == WbMissionType.Builder ? 1.75f : 1.25f);
        }
        else {
            return (missionData.missionType == WbMissionType.Builder ? 1.5f : 1f);
        }
    }

    /// <summary>
    /// With includeAborted, Aborted sub-missions count as completed too.
    /// </summary>
    public int getCompletedSubMissions(bool includeAborted = false) {
        int completedSubMissions = 0;

        foreach (WbSubMission subMission in subMissions) {
            if (subMission.state == WbMissionState.Done) {
                completedSubMissions++;
            }

            if (includeAborted && subMission.state == WbMissionState.Aborted) {
                completedSubMissions++;
            }
        }

        return completedSubMissions;
    }

    /// <summary>
    /// Counts only the sub-missions flagged for display, whatever their state.
    /// </summary>
    public int getSubMissionsCount() {
        int count = 0;

        foreach (WbSubMission subMission in subMissions) {
            if (subMission.displaySubMission) {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A sub-mission counts as chosen when it is neither NotAvailable nor NotChoosen.
    /// </summary>
    public int getChosenSubMissions() {
        int count = 0;

        foreach (WbSubMission subMission in subMissions) {
            if (subMission.state != WbMissionState.NotAvailable && subMission.state != WbMissionState.NotChoosen) {
                count++;
            }
        }

        return count;
    }

    public float getCurrentMissionProgress() {
        if (subMissions != null && subMissions[currentSubMissionIndex] != null) {
            return subMissions[currentSubMissionIndex].subMissionProgress;
        }

        return 0f;
    }

    public Transform getSiteTransform() {
        return (connectedSite != null ? connectedSite.transform : null);
    }

    public Vector3 getSitePosition() {
        return (connectedSite != null ? connectedSite.transform.position : Vector3.zero);
    }

    public Vector3 getSiteRotation() {
        return (connectedSite != null ? connectedSite.transform.eulerAngles : Vector3.zero);
    }

    public List<string> getVehiclesOnSite() {
        return (connectedSite != null ? connectedSite.getVehiclesOnSite() : new List<string>());
    }

    public string getMissionHeadline() {

        if (generatedMission != null) {
            return generatedMission.getGeneratedMissionHeadline();
        }

        return WbTextManager.getText(missionData.getHeadline());
    }

    /// <summary>
    /// Creates the map marker once, and only when a site is connected. The marker id is the mission
    /// id, which lets finishMission remove it by restorableObjectId. The type argument is not read.
    /// </summary>
    private void setConstructionSiteMarker(WbMissionType type = WbMissionType.Construction) {

        if (connectedSite != null && currentMarker == null) {
            currentMarker = WbMapManager.instance.createMapMarker(connectedSite.mapMarkerObject);
            currentMarker.markerType = WbMapMarkerType.Mission;
            currentMarker.markerId = restorableObjectId;
            currentMarker.markerName = getMissionHeadline();
            currentMarker.markerText = description;
            currentMarker.isJumpable = true;
            currentMarker.isUnlocked = true;
            currentMarker.setToActive(true);
        }
    }

    /// <summary>
    /// Restores the state and index written by onStore and looks the site up by id in the static
    /// constructionSites map, then sets up the marker and ambient sound again as startMission does,
    /// without restarting a sub-mission.
    /// </summary>
    public override void onRestore() {
        state = getParameter<WbMissionState>("state");
        currentSubMissionIndex = getParameter<int>("subMissionIndex");

        if (hasParameter("connectedSiteId")) {
            connectedSite = WbConstructionSite.constructionSites[getParameter<string>("connectedSiteId")];
        }

        setConstructionSiteMarker(type);

        if (getSitePosition() != Vector3.zero && getSiteTransform() != null) {
            WbAudioManager.registerAmbientSound(getSitePosition(), 30);
        }
    }

    public override void onStore() {
        addParameter("state", state);
        addParameter("subMissionIndex", currentSubMissionIndex);

        // The site id is written only when a site is connected, which matches the hasParameter
        // check in onRestore.
        if (connectedSite != null) {
            addParameter("connectedSiteId", connectedSite.restorableObjectId);
        }
    }
}
