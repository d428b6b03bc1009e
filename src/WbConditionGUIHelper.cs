/*
 * Maps string ids to GameObjects set in the inspector: getScreen and getButton scan the lists of
 * the instance stored in Awake and return the first object with a matching id, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable so id and button pairs can be edited in the inspector list.
/// </summary>
[Serializable]
public class WbConditionGUIButton
{
    public GameObject button;
    public string id;
}

public class WbConditionGUIHelper : MonoBehaviour 
{
    public static WbConditionGUIHelper instance;
    public List<WbConditionGUIScreen> screens = new List<WbConditionGUIScreen>();
    public List<WbConditionGUIButton> buttons = new List<WbConditionGUIButton>();
    public bool showIds;

    public static GameObject getScreen(string id)
    {
        foreach (WbConditionGUIScreen s in instance.screens)
        {
            if (id == s.id)
            {
                return s.screen;
            }
        }
        return null;
    }

    public static GameObject getButton(string id)
    {
        foreach (WbConditionGUIButton b in instance.buttons)
        {
            if (id == b.id)
            {
                return b.button;
            }
        }
        return null;
    }

    public void Awake()
    {
        instance = this;
    }
}
