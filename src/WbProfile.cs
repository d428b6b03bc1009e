/*
 * Keeps a save profile that serializes to XML as a slot, a name and a list of object entries,
 * while live restorable objects are tracked by id outside the XML. Objects register to get back
 * their saved parameters, and storeData rebuilds the XML list from the registered objects before
 * saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute("profile")]
public class WbProfile
{

    [XmlElement("slot")]
    public int profileSlot;


    [XmlElement("name")]
    public string profileName = "#70#114#105#116#122#";

    [XmlElement("object")]
    public List<WbRestorableXmlObject> xmlData = new List<WbRestorableXmlObject>();


    [XmlIgnore]
    public Dictionary<string, WbRestorableObject> restorableObjects = new Dictionary<string, WbRestorableObject>();


    #region< met > 

    public List<WbRestorableXmlParameter> registerRestorableObject(WbRestorableObject obj)
    {
        // Only the first registration of an id returns saved parameters; a repeat, or an id with
        // no XML entry, returns null.
        if (!this.restorableObjects.ContainsKey(obj.restorableObjectId))
        {
            this.restorableObjects.Add(obj.restorableObjectId, obj);

            foreach (WbRestorableXmlObject xmlObj in this.xmlData)
            {
                if (xmlObj.id == obj.restorableObjectId)
                {
                    return xmlObj.parameter;
                }
            }
        }

        return null;

    }

    public void removeRestorableObject(string id)
    {

        if (this.restorableObjects.ContainsKey(id))
        {

            this.restorableObjects.Remove(id);
        }
    }

    public void storeData()
    {
        // Entries whose objects are not registered are dropped here.
        this.xmlData.Clear();

        foreach (KeyValuePair<string, WbRestorableObject> pair in this.restorableObjects)
        {

            if (pair.Value != null)
            {
                this.xmlData.Add(new WbRestorableXmlObject(pair.Key, pair.Value.storeObject()));

            }
        }
    }

    public string getProfileName()
    {
        string profileName = string.Empty;

        foreach (string value in this.profileName.Split('#'))
        {
            if (value.Trim() == string.Empty)
            {
                continue;
            }

            // Each non-empty piece between '#' signs is read as a decimal character code; a
            // non-numeric piece makes Convert.ToInt32 throw.
            profileName += (char)System.Convert.ToInt32(value.Trim());

        }

        return profileName;
    }

    #endregion
}
