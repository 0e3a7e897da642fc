/*
 * Holds one AI driver's serialized skill data: a numeric rating for each driver ranking category,
 * a high-line preference for each high-line category, and a chase weight. GetRank and
 * GetHighlinePreference turn a track category enum into the matching field, and both fall back to
 * the short-track value for any category they do not list.
 */
using System;
using UnityEngine;
using DORNEMEX;
using TrackData = DORNEMEX.TrackData;

#region AISkill
[Serializable]
public class AISkill
{
    /// <summary>
    /// Twelve ratings, one for each DriverRankingCategory case handled in GetRank; any rating not
    /// set in the inspector stays 0.
    /// </summary>
    [SerializeField]
    private int _short_rating;
    [SerializeField]
    private int _speedway_rating;
    [SerializeField]
    private int _superspeedway_rating;
    [SerializeField]
    private int _road_rating;
    [SerializeField]
    private int _dirt_short_rating;
    [SerializeField]
    private int _dirt_long_rating;
    [SerializeField]
    private int _dirt_road_rating;
    [SerializeField]
    private int _special_a_rating;
    [SerializeField]
    private int _special_b_rating;
    [SerializeField]
    private int _special_c_rating;
    [SerializeField]
    private int _special_d_rating;
    [SerializeField]
    private int _special_e_rating;

    /// <summary>
    /// Six preferences cover the high-line categories; there is no road field because HLC_DISABLED
    /// is answered with a fixed value instead.
    /// </summary>
    [SerializeField]
    private PhysType.AIHighLinePreference _superspeedway_highline;
    [SerializeField]
    private PhysType.AIHighLinePreference _speedway_highline;
    [SerializeField]
    private PhysType.AIHighLinePreference _short_highline;
    [SerializeField]
    private PhysType.AIHighLinePreference _dirt_highline;
    [SerializeField]
    private PhysType.AIHighLinePreference _special_a_highline;
    [SerializeField]
    private PhysType.AIHighLinePreference _special_b_highline;
    /// <summary>
    /// Only the chaseWeight getter reads this, and only CreateBogus writes it in code; otherwise it
    /// comes from serialized data.
    /// </summary>
    [SerializeField]
    private int _chase_weight;

    public int chaseWeight
    {
        get { return _chase_weight; }
    }

    /// <summary>
    /// A pure lookup with no side effects. For example, HLC_SUPERSPEEDWAY returns
    /// _superspeedway_highline.
    /// </summary>
    public PhysType.AIHighLinePreference GetHighlinePreference(DORNEMEX.TrackData.HighLineCategory hlc)
    {
        switch (hlc)
        {
            case DORNEMEX.TrackData.HighLineCategory.HLC_SPEEDWAY:
                return _speedway_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_SUPERSPEEDWAY:
                return _superspeedway_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_SHORT:
                return _short_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_DIRT:
                return _dirt_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_SPECIAL_A:
                return _special_a_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_SPECIAL_B:
                return _special_b_highline;
            case DORNEMEX.TrackData.HighLineCategory.HLC_DISABLED:    // Cars go best near the center of the road on road courses.
                return PhysType.AIHighLinePreference.HLP_NEVER;
            default:
                // Any category without its own case, including values added to the enum later,
                // uses the short-track preference.
                return _short_highline;
        }
    }

    /// <summary>
    /// Unlisted categories fall back to _short_rating, so a new category silently takes the
    /// short-track rating until a case is added here.
    /// </summary>
    public int GetRank(DORNEMEX.TrackData.DriverRankingCategory drs)
    {
        switch (drs)
        {
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SHORT:
                return _short_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPEEDWAY:
                return _speedway_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SUPERSPEEDWAY:
                return _superspeedway_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_ROAD:
                return _road_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_DIRT_SHORT:
                return _dirt_short_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_DIRT_LONG:
                return _dirt_long_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_DIRT_ROAD:
                return _dirt_road_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPECIAL_A:
                return _special_a_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPECIAL_B:
                return _special_b_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPECIAL_C:
                return _special_c_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPECIAL_D:
                return _special_d_rating;
            case DORNEMEX.TrackData.DriverRankingCategory.DRC_SPECIAL_E:
                return _special_e_rating;
            default:
                return _short_rating;
        }
    }

    /// <summary>
    /// Every rating is 0 and every high-line field holds the enum's zero value; only the chase
    /// weight is set, to 200.
    /// </summary>
    public static AISkill CreateBogus()
    {
        AISkill bogus = new AISkill();
        bogus._chase_weight = 200;
        return bogus;
    }
}
#endregion
