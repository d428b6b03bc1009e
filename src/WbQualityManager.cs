/*
 * Collects the quality settings by reflection, initialises them in Start and saves them when the
 * application quits. Awake first recreates the static resolution and fullscreen settings. It then
 * adds each public field whose type derives directly from WbQualitySetting to the settings list.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

public class WbQualityManager : MonoBehaviour
{
    public List<WbQualitySetting> settings = new List<WbQualitySetting>();

    public static WbQualityManager instance = null;
    public static WbQualityResolutionSetting resolutionSetting = new WbQualityResolutionSetting();
    public static WbQualityFullscreenSetting fullscreenSetting = new WbQualityFullscreenSetting();

    public void Awake()
    {
        DontDestroyOnLoad(this);

        instance = this;

        resolutionSetting = new WbQualityResolutionSetting();
        fullscreenSetting = new WbQualityFullscreenSetting();

        foreach (FieldInfo f in GetType().GetFields())
        {
            // Only direct subclasses match, so a type two levels below WbQualitySetting is
            // skipped. The settings list itself does not match.
            if (f.FieldType.BaseType == typeof(WbQualitySetting))
            {
                settings.Add((WbQualitySetting)f.GetValue(this));
            }

        }
    }

    public void Start()
    {
        initSettings();
    }

    public void OnApplicationQuit()
    {
        saveSettings();
    }

    public static void saveSettings()
    {
        foreach (WbQualitySetting setting in instance.settings)
        {
            setting.saveSetting();
        }
    }

    public static void initSettings()
    {
        foreach (WbQualitySetting setting in instance.settings)
        {
            setting.initSetting();
        }
    }
}
