/*
 * Builds a runtime tree of WbMissionCondition components from condition elements read from mission
 * XML. init attaches a top-level condition to a sub-mission, and initChildCondition attaches a
 * nested condition to a parent condition. Both apply parameters, register the node unless the
 * mission is a tutorial, then build its actions. They end by recursing through nested condition
 * elements, so trees of any depth are built. Ids for actions and child conditions are derived from
 * the node's own id.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlType("condition")]
public class WbMissionConditionData
{
    [XmlAttribute("priority")]
    public WbMissionConditionPriority priority;
    [XmlAttribute("type")]
    public string type = string.Empty;
    [XmlElement("parameter")]
    public List<WbMissionParameterData> parameter;
    [XmlElement("action")]
    public List<WbMissionActionData> actions;
    [XmlElement("condition")]
    public List<WbMissionConditionData> conditions;

    public void init(WbSubMission subMission, string id)
    {
        var newCondition = new GameObject("Condition - " + type);
        newCondition.transform.parent = subMission.gameObject.transform;
        var condition = (WbMissionCondition)newCondition.AddComponent(type);
        condition.priority = priority;
        subMission.conditions.Add(condition);
        condition.mission = subMission.mission;
        condition.subMission = subMission;
        condition.restorableObjectId = id;

        // Parameters are written to the component before registration runs.
        foreach (var p in parameter)
        {
            p.init(condition);
        }
        if (condition.mission.type != WbMissionType.Tutorial)
        {
            condition.registerObject();
        }

        // For a condition with id X, actions get X-action0, X-action1 and so on, and nested
        // conditions get X-condition0, X-condition1, numbered by their order in the XML.
        int actionCount = 0;
        foreach (var a in actions)
        {
            a.init(condition, id + "-action" + actionCount++);
        }

        int conditionCount = 0;
        foreach (var j in conditions)
        {
            j.initChildCondition(condition, id + "-condition" + conditionCount++);
        }
    }

    /// <summary>
    /// Mirrors init, but parents the new object under a condition and adds it to that condition's
    /// childConditions instead of the sub-mission's conditions. Mission and subMission are taken
    /// from the parent condition.
    /// </summary>
    public void initChildCondition(WbMissionCondition condition, string id)
    {
        var newCondition = new GameObject("Condition - " + type);
        newCondition.transform.parent = condition.gameObject.transform;
        var childCondition = (WbMissionCondition)newCondition.AddComponent(type);
        childCondition.priority = priority;
        condition.childConditions.Add(childCondition);
        childCondition.mission = condition.subMission.mission;
        childCondition.subMission = condition.subMission;
        childCondition.restorableObjectId = id;

        foreach (var p in parameter)
        {
            p.init(childCondition);
        }
        if (childCondition.mission.type != WbMissionType.Tutorial)
        {
            childCondition.registerObject();
        }

        int actionCount = 0;
        foreach (var a in actions)
        {
            a.init(childCondition, id + "-action" + actionCount++);
        }

        int conditionCount = 0;
        foreach (var j in conditions)
        {
            j.initChildCondition(childCondition, id + "-condition" + conditionCount++);
        }
    }
}
