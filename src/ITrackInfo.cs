/*
 * Describes a track by its id: day and night asset sets, map data, track types for general and
 * spotter use, career upgrade and preferred chassis types, and track type name overrides for each
 * league. It also gives ranking and high line categories, names, location, attendance range,
 * length, logo and map sprites, and a flag for mirroring pit boxes.
 */
using DORNEMEX.GameState;
using DORNEMEX.TrackData;
using System.Collections.Generic;
using UnityEngine;

public interface ITrackInfo : IIdResourceType<TrackId>
{
    string resourceId { get; }
    TrackAssetInfo dayAssets { get; }
    TrackAssetInfo nightAssets { get; }
    TrackMapData trackMapData { get; }
    TrackType trackType { get; }
    TrackType spotterTrackType { get; }
    CareerTrackUpgradeType careerTrackUpgradeType { get; }
    TeamChassisType preferredChassisType { get; }
    IList<TrackTypeNameLeagueOverride> trackTypeNameLeagueOverrides { get; }
    DriverRankingCategory driverRankingCategory { get; }
    HighLineCategory highlineCategory { get; }
    string trackName { get; }
    string fullName { get; }
    string location { get; }
    Vector2Int attendanceRange { get; }
    float trackLength { get; }
    Sprite logoTexture { get; }
    Sprite mapTexture { get; }

    bool mirrorPitBoxes { get; }

    // Fog
    int dayFogAmount { get; }
    int nightFogAmount { get; }

    /// <summary>
    /// Fog values come in day and night pairs: amount, density, start distance, maximum amount and
    /// color.
    /// </summary>
    float dayFogDensity { get; }
    float nightFogDensity { get; }

    float dayFogStartDistance { get; }
    float nightFogStartDistance { get; }

    float dayMaxFogAmount { get; }
    float nightMaxFogAmount { get; }

    Color dayFogColor { get; }
    Color nightFogColor { get; }
}
