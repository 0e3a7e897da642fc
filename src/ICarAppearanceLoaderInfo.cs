using UnityEngine;
using DORNEMEX.CarManager;

/// <summary>
/// Where a livery's parts are found (bundle and asset names), read before loading it.
/// </summary>
public interface ICarAppearanceLoaderInfo
{
    CarAppearanceId id { get; }
    DORNEMEX.LeagueType league { get; }
    string bundleName { get; }
    string warWagonPrimary { get; }
    string warWagonLogo { get; }
    string pitCrewUniform { get; }
    string paintjobName { get; }
    string displayName { get; }
    string matmapName { get; }
    int carNumber { get; }
    string carNumberSprite { get; }
    CarModel carModel { get; }
    string tireColor { get; }
    Color spoilerColor { get; }
}
