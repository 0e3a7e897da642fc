using DORNEMEX;
using DORNEMEX.GameState;
using NHostData;

/// <summary>
/// The setups a player can race with at this track: RECOMMENDED_SETUP_COUNT recommended setups,
/// running from the track's default setup (index 0) to its advanced setup, then the player's custom
/// race and custom qualify setups, which are the only adjustable ones and are kept in the game
/// state's GarageSetupWarehouse. The selection per player is saved in the player state.
/// </summary>
public class GarageSetupManager
{
    public struct EditorInfo
    {
        public GarageSetup setup;
        public bool adjustable;
        public string name;
        public GarageSetupWarehouse.Slot slot;
    }

    private const int RECOMMENDED_SETUP_COUNT = 9;
    private const string CUSTOM_PREFIX = "Custom";

    private readonly TrackId m_track;
    private readonly LeagueType m_league;
    private readonly int[] m_selected;
    private readonly bool m_is_forced;

    public GarageSetupManager(TrackId track, int player_count, LeagueType league)
    {
        m_track = track;
        m_league = league;
        m_selected = new int[player_count];
        m_is_forced = GarageSetupForcer.IsSetupForced();

        for (int p = 0; p < player_count; ++p)
        {
            m_selected[p] = m_is_forced ? GarageSetupForcer.GetForcedSetup() : GetSavedSetupIndex(p, track, league);
        }
    }

    public static int GetNumberOfSetups()
    {
        return RECOMMENDED_SETUP_COUNT + 2;
    }

    public static bool IsSetupAdjustable(int setup_idx)
    {
        return setup_idx >= RECOMMENDED_SETUP_COUNT;
    }

    public static string GetSetupName(int setup_idx)
    {
        if (!IsSetupAdjustable(setup_idx))
        {
            return "Recommended";
        }
        return string.Format("{0} {1}", CUSTOM_PREFIX, get_slot(setup_idx) == GarageSetupWarehouse.Slot.Race ? "Race" : "Qualify");
    }

    public static int GetSavedSetupIndex(int player_idx, TrackId track, LeagueType league)
    {
        return GSProxy.playerState.GetTrackSetupSelection(league, track, player_idx);
    }

    private static GarageSetupWarehouse.Slot get_slot(int setup_idx)
    {
        if (!IsSetupAdjustable(setup_idx))
        {
            return GarageSetupWarehouse.Slot.Invalid;
        }
        return setup_idx == RECOMMENDED_SETUP_COUNT ? GarageSetupWarehouse.Slot.Race : GarageSetupWarehouse.Slot.Qualify;
    }

    private GarageSetupWarehouse.Key make_key(int player_idx, GarageSetupWarehouse.Slot slot)
    {
        return new GarageSetupWarehouse.Key(m_track, m_league, player_idx, slot);
    }

    public int GetRecommendedSetupCount()
    {
        return RECOMMENDED_SETUP_COUNT;
    }

    public int GetNumSetups(int player_idx)
    {
        return GetNumberOfSetups();
    }

    public bool AreMultipleSetupsAvailable()
    {
        return !m_is_forced;
    }

    public int GetSelectedSetupIdx(int player_idx)
    {
        return m_selected[player_idx];
    }

    public void SetSelectedSetupIdx(int player_idx, int setup_idx)
    {
        DORNEMEXDebug.Assert(setup_idx >= 0 && setup_idx < GetNumberOfSetups());
        m_selected[player_idx] = setup_idx;
        if (!m_is_forced)
        {
            GSProxy.playerState.SetTrackSetupSelection(m_league, m_track, player_idx, setup_idx);
        }
    }

    /// <summary>
    /// Recommended setups are interpolated between the track's default (ratio 0) and advanced
    /// (ratio 1) setups; custom ones start from the default and are then what the player saved.
    /// </summary>
    public EditorInfo GetCurrentSetupInfo(int player_idx)
    {
        int idx = m_selected[player_idx];
        CarDataProvider cdp = CarDataProvider.GetGlobal();

        EditorInfo ei = new EditorInfo();
        ei.slot = get_slot(idx);
        ei.adjustable = IsSetupAdjustable(idx);
        ei.name = GetSetupName(idx);
        if (!ei.adjustable)
        {
            ei.setup = cdp.GetDefaultPlayerSetup((float)idx / (RECOMMENDED_SETUP_COUNT - 1));
        }
        else
        {
            var dflt = new GarageSetupWarehouse.Value(cdp.GetDefaultPlayerSetup(0.0f));
            ei.setup = get_warehouse().GetSetup(dflt, make_key(player_idx, ei.slot)).setup;
        }
        return ei;
    }

    /// <summary>
    /// Saves the setup into the selected custom slot. On a recommended setup the player moves to
    /// the custom race setup, which then holds it.
    /// </summary>
    public void SetCurrentSetup(int player_idx, GarageSetup setup)
    {
        if (!IsSetupAdjustable(m_selected[player_idx]))
        {
            SetSelectedSetupIdx(player_idx, RECOMMENDED_SETUP_COUNT);
        }
        GarageSetupWarehouse.Slot slot = get_slot(m_selected[player_idx]);
        get_warehouse().SetSetup(make_key(player_idx, slot), new GarageSetupWarehouse.Value(setup));
    }

    private static GarageSetupWarehouse get_warehouse()
    {
        return GSProxy.gameState.GetGarageSetupWarehouse();
    }
}
