/*
 * A component that holds one settings object with three volume values, each starting at 100.
 */
using System;
using UnityEngine;

public class SettingsScript : MonoBehaviour
{
    public SettingsData settingsData = new SettingsData();
}

[Serializable]
public class SettingsData
{
    public float masterVolume = 100;
    public float musicVolume = 100;
    public float soundVolume = 100;
}
