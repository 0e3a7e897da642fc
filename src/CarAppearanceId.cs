/*
 * Strongly typed string id for car appearances. It provides three fixed ids and helpers that build
 * and recognize custom appearance ids by their prefix. A local custom id is the player prefix, a
 * dash and the league, while a net custom id is the net prefix, a dash and an index; for example,
 * CreateNetCustomAppearanceId(3) gives "CUSTOM_NET-3". The two prefixes do not start with each
 * other, so each Is check matches only its own kind.
 */
using System;

/// <summary>
/// strongly typed car appearance id
/// </summary>
[Serializable]
public class CarAppearanceId : BaseIdType<string, CarAppearanceId>
{
    private const string CUSTOM_PLAYER_APPEARANCE_PREFIX = "CUSTOM_PLAYER";
    private const string NET_CUSTOM_APPEARANCE_PREFIX = "CUSTOM_NET";

    public static readonly CarAppearanceId CAREER_ID = new CarAppearanceId("CAREER_CAR_APPEARANCE");
    public static readonly CarAppearanceId PACE_CAR_ID = new CarAppearanceId("PACE_CAR_APPEARANCE");
    public static readonly CarAppearanceId INVALID_ID = new CarAppearanceId("INVALID_APPEARANCE");

    public CarAppearanceId()
    { }

    private CarAppearanceId(string val) : base(val)
    {
    }

    /// <summary>
    /// Only the leading prefix is tested, so anything after it, including the league part, is
    /// ignored.
    /// </summary>
    public static bool IsLocalCustomAppearanceId(CarAppearanceId id)
    {
        return id.ToString().StartsWith(CUSTOM_PLAYER_APPEARANCE_PREFIX);
    }

    public static CarAppearanceId GetLocalCustomAppearanceId(DORNEMEX.LeagueType l)
    {
        return new CarAppearanceId(string.Format("{0}-{1}", CUSTOM_PLAYER_APPEARANCE_PREFIX, l));
    }

    public static CarAppearanceId CreateNetCustomAppearanceId(int idx)
    {
        return new CarAppearanceId(string.Format("{0}-{1}", NET_CUSTOM_APPEARANCE_PREFIX, idx));
    }

    public static bool IsNetCustomAppearanceId(CarAppearanceId id)
    {
        return id.ToString().StartsWith(NET_CUSTOM_APPEARANCE_PREFIX);
    }
}
