/*
 * Serializable display data for a scenario: its order, titlebar icon type, name, intro message,
 * and the intro and reward video names.
 */
using System;
using System.Xml.Serialization;
using TMPro;
using GarneVio;

[Serializable]
public struct ScenarioDisplayInfo
{
    public enum SpriteType { None };
    public int displayOrder;
    public SpriteType titlebarIconType;
    public string friendlyName;
    public string introductoryMessage;
    public string introVideoName;
    public string rewardVideoName;
}
