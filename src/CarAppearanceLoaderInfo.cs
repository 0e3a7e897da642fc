/*
 * Serializable record of one appearance's loader data, exposed through ICarAppearanceLoaderInfo.
 * It holds the appearance id, the league, string names for the bundle, war wagon primary and logo,
 * pit crew uniform, paint job, display name and material map, the car number and its sprite, the
 * car model, the tire color and the spoiler color. Every property is a plain get and set over its
 * serialized field. No validation, defaults or derived values are applied, so whatever the
 * inspector or runtime code assigns is exactly what callers read back.
 */
using System;
using UnityEngine;
using DORNEMEX.CarManager;

/// <summary>
/// This class holds the asset level data for car appearances
/// </summary>
[Serializable]
public class CarAppearanceLoaderInfo : ICarAppearanceLoaderInfo
{
    /// <summary>
    /// The id is a serialized CarAppearanceId, whose value is compared by content when matched
    /// against other ids.
    /// </summary>
    [SerializeField]
    private CarAppearanceId m_id;

    [SerializeField]
    private string m_bundle_name;
    [SerializeField]
    private string m_war_wagon_primary;
    [SerializeField]
    private string m_war_wagon_logo;
    [SerializeField]
    private string m_pit_crew_uniform;
    [SerializeField]
    private string m_paintjob_name;
    [SerializeField]
    private string m_display_name;
    [SerializeField]
    private string m_matmap_name;
    [SerializeField]
    private int m_car_number;

    [SerializeField]
    private string m_car_number_sprite;

    [SerializeField]
    private CarModel m_car_model;

    [SerializeField]
    private string m_tire_color;

    /// <summary>
    /// The spoiler color is a Unity Color value, while the tire color is kept as a string.
    /// </summary>
    [SerializeField]
    private Color m_spoiler_color;

    /// <summary>
    /// The league is stored per appearance, which lets local custom ids that embed a league be
    /// matched to their data.
    /// </summary>
    [SerializeField]
    private DORNEMEX.LeagueType m_league;

    public CarAppearanceId id { get { return m_id; } set { m_id = value; } }
    public DORNEMEX.LeagueType league { get { return m_league; } set { m_league = value; } }
    public string bundleName { get { return m_bundle_name; } set { m_bundle_name = value; } }
    public string warWagonPrimary { get { return m_war_wagon_primary; } set { m_war_wagon_primary = value; } }
    public string warWagonLogo { get { return m_war_wagon_logo; } set { m_war_wagon_logo = value; } }
    public string pitCrewUniform { get { return m_pit_crew_uniform; } set { m_pit_crew_uniform = value; } }
    public string paintjobName { get { return m_paintjob_name; } set { m_paintjob_name = value; } }
    public string displayName { get { return m_display_name; } set { m_display_name = value; } }
    public string matmapName { get { return m_matmap_name; } set { m_matmap_name = value; } }
    public int carNumber { get { return m_car_number; } set { m_car_number = value; } }
    public string carNumberSprite { get { return m_car_number_sprite; } set { m_car_number_sprite = value; } }
    public CarModel carModel { get { return m_car_model; } set { m_car_model = value; } }
    public string tireColor { get { return m_tire_color; } set { m_tire_color = value; } }
    public Color spoilerColor { get { return m_spoiler_color; } set { m_spoiler_color = value; } }
}
