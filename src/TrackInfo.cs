/*
 * Describes one track as an editor asset: day and night scene bundles, map data, names, length,
 * location, attendance range, type, ranking and high-line categories, pit box mirroring and fog
 * settings. Every member except SortByName is an explicit interface implementation, so callers see
 * it only through ITrackInfo or IIdResourceType<TrackId>. Values are returned as stored, apart
 * from spotterTrackType and the overrides list, which are derived on read.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.TrackData;

[System.Serializable]
public class TrackInfo : ScriptableObject, ITrackInfo, IIdResourceType<TrackId> {

    [SerializeField]
    TrackAssetInfo _dayAssets;

    [SerializeField]
    TrackAssetInfo _nightAssets;

    [SerializeField]
    TrackMapData _trackMapData;

    /// <summary>
    /// Separate from the id asset; TrackLoadingScreenProvider builds the loading screen asset name
    /// from this string.
    /// </summary>
    [SerializeField]
    string _resourceId;

    [SerializeField]
    TrackIdAsset _id_asset;

    [SerializeField]
    string _trackName;

    [SerializeField]
    string _fullName;

    [SerializeField]
    float _trackLength;

    [SerializeField]
    string _location;

    [SerializeField]
    Vector2Int _attendanceRange;

    [SerializeField]
    TrackType _trackType;

    [SerializeField]
    CareerTrackUpgradeType _careerTrackUpgradeType;

    [SerializeField]
    TeamChassisType _preferredChassisType;

    [SerializeField]
    TrackTypeNameLeagueOverride[] _trackTypeNameLeagueOverrides;

    [SerializeField]
    DriverRankingCategory _driverRankingCategory;

    [SerializeField]
    HighLineCategory _highlineCategory;

    [SerializeField]
    bool _mirrorPitBoxes;

    [SerializeField]
    Sprite _logoTextureSprite;

    [SerializeField]
    Sprite _mapTextureSprite;

    /// <summary>
    /// Fog settings start at -1 unless set in the asset, and are handed out unchanged.
    /// </summary>
    [SerializeField] int m_day_fog_amt = -1;
    [SerializeField] int m_night_fog_amt = -1;
    [SerializeField] float m_day_fog_density = -1f;
    [SerializeField] float m_night_fog_density = -1f;
    [SerializeField] float m_day_fog_start_distance = -1f;
    [SerializeField] float m_night_fog_start_distance = -1f;
    [SerializeField] float m_day_max_fog_amount = -1f;
    [SerializeField] float m_night_max_fog_amount = -1f;
    /// <summary>
    /// Both fog colours default to the same grey; the three-argument Color constructor sets alpha
    /// to 1.
    /// </summary>
    [SerializeField] Color m_day_fog_color = new Color(0.4431373f, 0.4235294f, 0.4039216f);
    [SerializeField] Color m_night_fog_color = new Color(0.4431373f, 0.4235294f, 0.4039216f);


    public TrackInfo() { }

    string ITrackInfo.resourceId { get { return this._resourceId; } }

    TrackAssetInfo ITrackInfo.dayAssets { get { return this._dayAssets; } }

    TrackAssetInfo ITrackInfo.nightAssets { get { return this._nightAssets; } }

    TrackMapData ITrackInfo.trackMapData { get { return this._trackMapData; } }

    TrackType ITrackInfo.trackType { get { return this._trackType; } }

    /// <summary>
    /// The same type with bit 16 cleared, so two types that differ only in that bit report the same
    /// value here.
    /// </summary>
    TrackType ITrackInfo.spotterTrackType { get { return TrackDataUtil.GetTrackTypeIgnoringDirtBit(this._trackType); } }

    CareerTrackUpgradeType ITrackInfo.careerTrackUpgradeType { get { return this._careerTrackUpgradeType; } }

    TeamChassisType ITrackInfo.preferredChassisType { get { return this._preferredChassisType; } }

    /// <summary>
    /// Wraps the array in a read-only view rather than a copy, so callers cannot replace elements;
    /// a null array stays null, which GetTrackTypeNameForTrackAndLeague treats as having no
    /// overrides.
    /// </summary>
    IList<TrackTypeNameLeagueOverride> ITrackInfo.trackTypeNameLeagueOverrides { get { return this._trackTypeNameLeagueOverrides != null? System.Array.AsReadOnly(this._trackTypeNameLeagueOverrides) : null; } }

    DriverRankingCategory ITrackInfo.driverRankingCategory { get { return this._driverRankingCategory; } }

    HighLineCategory ITrackInfo.highlineCategory { get { return this._highlineCategory; } }

    string ITrackInfo.trackName { get { return this._trackName; } }

    string ITrackInfo.fullName { get { return this._fullName; } }

    string ITrackInfo.location { get { return this._location; } }

    Vector2Int ITrackInfo.attendanceRange { get { return this._attendanceRange; } }

    float ITrackInfo.trackLength { get { return this._trackLength; } }

    Sprite ITrackInfo.logoTexture { get { return this._logoTextureSprite; } }

    Sprite ITrackInfo.mapTexture { get { return this._mapTextureSprite; } }

    bool ITrackInfo.mirrorPitBoxes { get { return _mirrorPitBoxes; } }

    int ITrackInfo.dayFogAmount { get { return this.m_day_fog_amt; } }
    int ITrackInfo.nightFogAmount { get { return this.m_night_fog_amt; } }
    float ITrackInfo.dayFogDensity { get { return this.m_day_fog_density; } }
    float ITrackInfo.nightFogDensity { get { return this.m_night_fog_density; } }
    float ITrackInfo.dayFogStartDistance { get { return this.m_day_fog_start_distance; } }
    float ITrackInfo.nightFogStartDistance { get { return this.m_night_fog_start_distance; } }
    float ITrackInfo.dayMaxFogAmount { get { return this.m_day_max_fog_amount; } }
    float ITrackInfo.nightMaxFogAmount { get { return this.m_night_max_fog_amount; } }
    Color ITrackInfo.dayFogColor { get { return this.m_day_fog_color; } }
    Color ITrackInfo.nightFogColor { get { return this.m_night_fog_color; } }



    /// <summary>
    /// The id comes from the linked TrackIdAsset, not from _resourceId.
    /// </summary>
    TrackId IIdResourceType<TrackId>.id { get { return _id_asset.id; } }

    /// <summary>
    /// Orders tracks by name with every asterisk removed first, using culture-sensitive
    /// string.Compare; for example, "*Beta" sorts after "Alpha" because "Beta" is what gets
    /// compared. It can be used as a Comparison for List.Sort.
    /// </summary>
    public static int SortByName(ITrackInfo a, ITrackInfo b) {
        string name_a = a.trackName.Replace("*", string.Empty);
        string name_b = b.trackName.Replace("*", string.Empty);
        return string.Compare(name_a, name_b);
    }
}
