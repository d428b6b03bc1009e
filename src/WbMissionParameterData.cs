/*
 * Holds one key/value parameter from mission XML and applies it by reflection. init writes the
 * value into the public instance field named by the key, converting the text through
 * WbUtility.getValue. getParameter finds a key in a list and converts its value. Both first call
 * setDataFromMarkerId, which can replace a map marker name with that marker's position, rotation
 * or scale as text.
 */
using UnityEngine;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlType("parameter")]
public class WbMissionParameterData
{
    [XmlAttribute("key")]
    public string key = string.Empty;
    [XmlText]
    public string value = string.Empty;

    public void init(object obj)
    {
        setDataFromMarkerId();
        var field = obj.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
        // A key with no matching public instance field is ignored.
        if (field != null)
        {
            field.SetValue(obj, WbUtility.getValue(value, field.FieldType));
        }
    }

    public static T getParameter<T>(List<WbMissionParameterData> parameter, string parameterName)
    {
        foreach (var p in parameter)
        {
            p.setDataFromMarkerId();
            if (p.key == parameterName)
            {
                return (T)WbUtility.getValue(p.value, typeof(T));
            }
        }

        return default(T);
    }

    /// <summary>
    /// value is overwritten in place, so later calls see the converted text rather than the marker
    /// name.
    /// </summary>
    public void setDataFromMarkerId()
    {
        if (WbMapManager.instance.getMapMarker(value) != null)
        {
            if (key == "position")
            {
                value = WbUtility.convertFromVector3(WbMapManager.instance.getMapMarker(value).transform.position);
            }
            else if (key == "rotation")
            {
                value = WbUtility.convertFromVector3(WbMapManager.instance.getMapMarker(value).transform.eulerAngles);
            }
            else if (key == "scale")
            {
                value = WbUtility.convertFromVector3(WbMapManager.instance.getMapMarker(value).transform.lossyScale);
            }
        }
    }
}
