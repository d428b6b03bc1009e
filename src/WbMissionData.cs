/*
 * Holds one mission as read from a mission XML file and builds a runtime WbMission from it. init
 * settles the mission's availability; for an Unavailable mission that has a start condition, it
 * links that condition back to this data and starts it. createMission creates a GameObject under
 * the manager, applies the parameters, registers the mission, resolves the construction site by
 * id, and has each sub-mission's data build its part with ids of the form missionId-subN. The
 * remaining getters read named parameters or filter the sub-mission data by availability.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

//===============================================
// missionData
// used to dynamicly create missions from xml files
//===============================================
[XmlType("mission")]
public class WbMissionData {

    /// <summary>
    /// Set outside the XML; missionId also becomes the runtime mission's restorableObjectId.
    /// </summary>
    [XmlIgnore]
    public string missionId = string.Empty;
    [XmlIgnore]
    public string missionName = string.Empty;

    [XmlAttribute("missionType")]
    public WbMissionType missionType;

    [XmlAttribute("siteType")]
    public WbSiteType siteType = WbSiteType.ResidentialBuilding;

    [XmlElement("connectedSiteId")]
    public string connectedSiteId = string.Empty;
    [XmlIgnore]
    public WbConstructionSite constructionSite;

    [XmlIgnore]
    public WbMissionAvailability availability;

    [XmlElement("startCondition")]
    public WbStartConditionData startCondition;

    [XmlElement("subMission")]
    public List<WbSubMissionData> subMissions;

    [XmlElement("parameter")]
    public List<WbMissionParameterData> parameter;

    public void init() {

        // A mission that is not Available and has no start condition becomes New. An Unavailable
        // mission with a condition starts tracking it. Every other case drops the start condition.
        if (availability != WbMissionAvailability.Available && startCondition == null) {
            availability = WbMissionAvailability.New;
        }
        else if (availability == WbMissionAvailability.Unavailable) {
            startCondition.missionData = this;
            startCondition.initStartCondition();
        }
        else {
            startCondition = null;
        }

    }

    //============================================================
    // creates a mission wiht all subMissions, conditions and actions
    // from the loaded file
    //============================================================
    public WbMission createMission(WbMissionManager missionManager, WbGeneratedMission generatedMission = null) {

        GameObject missionObject = new GameObject("Mission");
        WbMission mission = missionObject.AddComponent<WbMission>();

        mission.missionManager = missionManager;
        mission.missionData = this;

        if (generatedMission != null) {
            // Both branches use missionId as the restorable id; a generated mission is also linked
            // both ways with the new mission.
            mission.restorableObjectId = missionId;

            mission.generatedMission = generatedMission;
            generatedMission.mission = mission;
            generatedMission.missionData = this;
        }
        else {
            mission.restorableObjectId = missionId;
        }

        mission.type = missionType;
        missionObject.transform.parent = missionManager.gameObject.transform;

        // Parameters are applied before registerObject, and the site is resolved before the
        // sub-missions are built.
        foreach (WbMissionParameterData para in parameter) {
            para.init(mission);
        }

        mission.registerObject();

        // connect site
        if (WbConstructionSite.constructionSites.ContainsKey(connectedSiteId)) {
            // The site is stored on this data object, and an unknown id leaves the earlier value
            // unchanged.
            constructionSite = WbConstructionSite.constructionSites[connectedSiteId];
        }

        int subMissionIndex = 0;
        foreach (WbSubMissionData subMissionData in subMissions) {
            // Sub-mission ids follow list order, so a mission id M1 gives M1-sub0, M1-sub1 and so
            // on.
            subMissionData.init(mission, missionId + "-sub" + subMissionIndex++);
        }

        // For a Tutorial whose current index is no longer -1 once built, the sub-mission at that
        // index is restarted.
        if (mission.type == WbMissionType.Tutorial && mission.currentSubMissionIndex != -1) {
            mission.subMissions[mission.currentSubMissionIndex].restartSubMission();
        }

        return mission;
    }

    public string getHeadline() {
        return WbMissionParameterData.getParameter<string>(parameter, "headline");
    }

    public string getSubHeadline() {
        return WbMissionParameterData.getParameter<string>(parameter, "subHeadline");
    }

    public string getDescription() {
        return WbMissionParameterData.getParameter<string>(parameter, "description");
    }

    public string getRequiredVehicle() {
        return WbMissionParameterData.getParameter<string>(parameter, "requiredVehicle");
    }

    /// <summary>
    /// Defaults to true when no parameter has the key repeatabale; only when one does is its bool
    /// value read.
    /// </summary>
    public bool isRepeatable() {

        foreach (WbMissionParameterData parameterData in parameter) {
            if(parameterData.key == "repeatabale") {
                return WbMissionParameterData.getParameter<bool>(parameter, "repeatabale");
            }
        }

        return true;
    }

    /// <summary>
    /// Merges each sub-mission's vehicle list without duplicates and keeps the order in which
    /// vehicles are first seen.
    /// </summary>
    public List<string> getRequiredVehicles(bool returnAll = false) {
        List<string> requiredVehicles = new List<string>();

        foreach (WbSubMissionData subMissionData in subMissions) {
            foreach (string vehicle in subMissionData.getRequiredVehicleList( returnAll )) {
                if (requiredVehicles.Contains(vehicle) == false) {
                    requiredVehicles.Add(vehicle);
                }
            }
        }

        return requiredVehicles;
    }

    public int getLevelRequirement() {
        return WbMissionParameterData.getParameter<int>(parameter, "levelRequirement");
    }

    public int getUnlockCost() {
        return WbMissionParameterData.getParameter<int>(parameter, "unlockCost");
    }

    /// <summary>
    /// Built from missionName in the same Missions folder that onShowMissionResult uses for the
    /// final stage.
    /// </summary>
    public string getPreviewImagePath() {
        return ("Missions/" + missionName + "/missionPreview");
    }

    public Vector3 getMissionPosition() {
        return (constructionSite == null ? Vector3.zero : constructionSite.transform.position);
    }

    //Gibt die Anzahl der verfügbaren Sub-Missions zurück.
    public int getAvailableSubMissionCount() {
        int count = 0;

        foreach (WbSubMissionData subMissionData in subMissions) {
            count += (subMissionData.isSubMissionAvailable() ? 1 : 0);
        }

        return count;
    }

    public List<WbSubMissionData> getAvailableSubMissions() {

        List<WbSubMissionData> availableSubMissions = new List<WbSubMissionData>();

        foreach (WbSubMissionData subMissionData in subMissions) {
            if (subMissionData.isSubMissionAvailable()) {
                availableSubMissions.Add(subMissionData);
            }
        }

        return availableSubMissions;
    }

    public List<WbSubMissionData> getAllSubMissions() {

        List<WbSubMissionData> allMissions = new List<WbSubMissionData>();

        foreach (WbSubMissionData subMissionData in subMissions) {
            allMissions.Add(subMissionData);
        }

        return allMissions;
    }

    public List<WbSubMissionData> getNotAvailableSubMissions() {

        List<WbSubMissionData> blockedSubMissions = new List<WbSubMissionData>();

        foreach (WbSubMissionData subMissionData in subMissions) {
            if (subMissionData.isSubMissionAvailable() == false) {
                blockedSubMissions.Add(subMissionData);
            }
        }

        return blockedSubMissions;
    }
}
