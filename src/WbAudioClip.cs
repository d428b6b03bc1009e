/*
 * Pairs an AudioClip with a lookup name and a category.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class WbAudioClip
{
    public AudioClip audioClip;

    public string name;

    [SerializeField]
    public WbAudioCategory audioCategory;
}
