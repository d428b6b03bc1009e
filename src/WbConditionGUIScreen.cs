/*
 * Pairs a screen object with the id used by getScreen.
 */
using UnityEngine;
using System;

[Serializable]
public class WbConditionGUIScreen
{
    public GameObject screen;
    public string id;
}
