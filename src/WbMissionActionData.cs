/*
 * Turns one action element read from mission XML into a WbMissionAction component on a new
 * GameObject under its condition. It then writes the parameters onto that component and registers
 * it.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlType("action")]
public class WbMissionActionData
{
    [XmlAttribute("type")]
    public string type = string.Empty;
    [XmlElement("parameter")]
    public List<WbMissionParameterData> parameter;

    public void init(WbMissionCondition condition, string id)
    {
        var newAction = new GameObject("Action - " + type);
        newAction.transform.parent = condition.gameObject.transform;
        // type is used as the name of the component class to add; the result is cast to
        // WbMissionAction.
        var action = (WbMissionAction)newAction.AddComponent(type);
        condition.actions.Add(action);
        action.mission = condition.subMission.mission;
        action.subMission = condition.subMission;
        action.restorableObjectId = id;

        foreach (var p in parameter)
        {
            p.init(action);
        }
        // Tutorial missions skip registration for actions, as they do for conditions.
        if (action.mission.type != WbMissionType.Tutorial)
        {
            action.registerObject();
        }
    }
}
