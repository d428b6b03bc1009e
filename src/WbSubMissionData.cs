/*
 * Describes one sub-mission as read from XML and builds or rebuilds its runtime WbSubMission. init
 * creates a child GameObject of the mission, copies settings, applies parameters and registers it.
 * It then builds the condition trees with ids derived from the sub-mission id. restartSubMission
 * tears down an existing instance and builds a fresh one in the same list slot with the same id,
 * then starts it. The remaining methods read parameters such as headline, profit and required
 * vehicles.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlType("subMission")]
public class WbSubMissionData
{
    [XmlIgnore]
    public bool activateSubMission;
    [XmlAttribute("displaySubMission")]
	public bool displaySubMission = true;
    [XmlElement("condition")] 
    public List<WbMissionConditionData> conditions;
    [XmlElement("parameter")]
    public List<WbMissionParameterData> parameter;

	public void init(WbMission mission, string id)
	{
		var newSubMission = new GameObject("SubMission");
		newSubMission.transform.parent = mission.gameObject.transform;
		var subMission = newSubMission.AddComponent<WbSubMission>();
        subMission.subMissionData = this;
		subMission.displaySubMission = displaySubMission;
        mission.subMissions.Add(subMission);
        subMission.mission = mission;
        subMission.restorableObjectId = id;
        foreach (var p in parameter) {
            p.init(subMission);
        }
        // Sub-missions register even in tutorial missions, unlike conditions and actions.
        subMission.registerObject();
        int conditionCount = 0;
        foreach (var condition in conditions) {
            condition.init(subMission, id + "-condition" + conditionCount++);
        }
    }

    public void restartSubMission(WbSubMission oldSubMission)
    {
        var subMissions = oldSubMission.mission.subMissions;
        int index = subMissions.IndexOf(oldSubMission);
        var mission = oldSubMission.mission;
        var id = oldSubMission.restorableObjectId;

        // Destroy is deferred to the end of the frame, so old objects still exist while the new
        // ones register the same ids below; unregistering and clearing their ids first avoids
        // overlap.
        foreach (var rObject in oldSubMission.GetComponentsInChildren<WbRestorableObject>())
        {
            rObject.unregisterObject();
            rObject.restorableObjectId = string.Empty;
        }
        UnityEngine.Object.Destroy(oldSubMission.gameObject);
        WbProfileManager.saveProfile();

        var newSubMission = new GameObject("SubMission");
        newSubMission.transform.parent = mission.gameObject.transform;
        var subMission = newSubMission.AddComponent<WbSubMission>();
        subMission.subMissionData = this;
		subMission.displaySubMission = displaySubMission;
        // index comes from IndexOf, so oldSubMission must be in the mission's list; otherwise it
        // is -1 and this assignment throws.
        subMissions[index] = subMission;
        subMission.mission = mission;
        subMission.restorableObjectId = id;
        foreach (var p in parameter)
        {
            p.init(subMission);
        }
        subMission.registerObject();
        int conditionCount = 0;
        foreach (var condition in conditions)
        {
            // The preserved id yields the same condition and action ids as before the restart.
            condition.init(subMission, subMission.restorableObjectId + "-condition" + conditionCount++);
        }

        // Unlike init, the rebuilt sub-mission is started immediately.
        subMission.startSubMission();
    }

    /// <summary>
    /// These getters return null, 0 or the enum's zero value when the key is absent.
    /// </summary>
    public string getHeadline()
    {
        return WbMissionParameterData.getParameter<string>(parameter, "headline");
    }

    public WbSubmissionCategory getSubmissionCategory()
    {
        return WbMissionParameterData.getParameter<WbSubmissionCategory>(parameter, "submissionCategory");
    }

    public int getProfit()
    {
        return WbMissionParameterData.getParameter<int>(parameter, "profit");
    }

    /// <summary>
    /// Available when no slot returns a list, that is, when each slot is empty or names at least
    /// one unlocked vehicle.
    /// </summary>
    public bool isSubMissionAvailable()
    {
        return getSubMissionVehicle("requiredVehicleA") == null && getSubMissionVehicle("requiredVehicleB") == null && getSubMissionVehicle("requiredVehicleC") == null;
    }

    public List<List<string>> getRequiredVehicles()
    {
        var list = new List<List<string>>();
        if (getSubMissionVehicle("requiredVehicleA") != null)
        {
            list.Add(getSubMissionVehicle("requiredVehicleA"));
        }
        if (getSubMissionVehicle("requiredVehicleB") != null)
        {
            list.Add(getSubMissionVehicle("requiredVehicleB"));
        }
        if (getSubMissionVehicle("requiredVehicleC") != null)
        {
            list.Add(getSubMissionVehicle("requiredVehicleC"));
        }

        return list;
    }

	/// <summary>
	/// With returnAll false, only slots with no unlocked vehicle contribute, but a contributing
	/// slot always adds all of its names.
	/// </summary>
	public List<string> getRequiredVehicleList(bool returnAll = true)
	{
		var list = new List<string>();
		if (getSubMissionVehicle("requiredVehicleA", returnAll) != null)
		{
			list.AddRange(getSubMissionVehicle("requiredVehicleA", true));
		}
		if (getSubMissionVehicle("requiredVehicleB", returnAll) != null)
		{
			list.AddRange(getSubMissionVehicle("requiredVehicleB", true));
		}
		if (getSubMissionVehicle("requiredVehicleC", returnAll) != null)
		{
			list.AddRange(getSubMissionVehicle("requiredVehicleC", true));
		}
		
		return list;
	}

    /// <summary>
    /// Splits a comma-separated slot and trims it, so "a, b" becomes ["a","b"]. A missing or empty
    /// parameter gives null. Unless returnAll is set, one unlocked vehicle also gives null.
    /// </summary>
    private List<string> getSubMissionVehicle(string vehicle, bool returnAll = false)
    {
        var sub = WbMissionParameterData.getParameter<string>(parameter, vehicle);
        if (sub != null && sub != string.Empty)
        {
            var vehicleArray = sub.Split(',');
            for (int i = 0; i < vehicleArray.Length; i++)
            {
                vehicleArray[i] = vehicleArray[i].Trim();
            }

            foreach (var v in vehicleArray)
            {
                if (WbVehicleManager.isVehicleUnlocked(v) && !returnAll)
                {
                    return null;
                }
            }
            return new List<string>(vehicleArray);
        }

        return null;
    }
}
