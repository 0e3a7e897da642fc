/*
 * Loads the trophy prefabs for one event, and for its season when one is given, plus a shared
 * rotation animator controller, all from a single asset bundle inside a coroutine, then calls
 * UnloadBundle. GetTrophy later clones the stored prefab for the requested type and applies a
 * scale chosen by the trophy's size. LoadTrophies must have completed before GetTrophy or
 * GetAnimatorController is used, and a season trophy exists only when LoadTrophies received a
 * non-null season_info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.TrophyManager
{
public class TrophyLoader
{
    /// <summary>
    /// Stored prefabs, never placed in the scene themselves; GetTrophy returns clones of them.
    /// </summary>
    GameObject m_event_trophy = null;
    GameObject m_season_trophy = null;
    RuntimeAnimatorController m_trophy_animator_controller = null;

    /// <summary>
    /// The trophy info is kept beside each prefab so its size can be read when a clone is made.
    /// </summary>
    ITrophyInfo m_event_trophy_info = null;
    ITrophyInfo m_season_trophy_info = null;

    // Some silly consts
    const string LOADER_NAME = "TrophyLoader";
    const string BUNDLE_NAME = "victory_sequence_trophies.rab";
    const string TROPHY_ANIMATOR_CONTROLLER = "TrophyRotate_anim";

    // Trophy Scales
    const float X_SMALL_TROPHY_SCALE = 1.0f;
    const float SMALL_TROPHY_SCALE = 1.0f;
    const float MEDIUM_TROPHY_SCALE = 1.0f;
    const float LARGE_TROPHY_SCALE = 1.0f;
    
    private GameObject get_scaled_trophy(GameObject trophy, DORNEMEX.TrophyData.TrophySize trophy_size)
    {
        float trophy_scale = 1.0f;

        // All four size constants are 1.0, as is the default, so every size currently gives unit
        // scale.
        switch (trophy_size)
        {
            case DORNEMEX.TrophyData.TrophySize.TS_X_SMALL:
            trophy_scale = X_SMALL_TROPHY_SCALE;
            break;
            case DORNEMEX.TrophyData.TrophySize.TS_SMALL:
            trophy_scale = SMALL_TROPHY_SCALE;
            break;
            case DORNEMEX.TrophyData.TrophySize.TS_MEDIUM:
            trophy_scale = MEDIUM_TROPHY_SCALE;
            break;
            case DORNEMEX.TrophyData.TrophySize.TS_LARGE:
            trophy_scale = LARGE_TROPHY_SCALE;
            break;
            default:
            break;
        }

        // The scale is set on the object passed in, which is returned as is, not copied.
        trophy.transform.localScale = new Vector3(trophy_scale, trophy_scale, trophy_scale);

        return trophy;
    }

    //== Public Functions
    public GameObject GetTrophy(TrophyType trophy_type) 
    {
        switch (trophy_type)
        {
            case TrophyType.TT_EVENT_TROPHY:
            {
                // Each call instantiates a fresh copy, so callers own and must destroy the
                // returned object.
                return get_scaled_trophy(UnityEngine.Object.Instantiate(m_event_trophy),
                                         m_event_trophy_info.size);
            }
            case TrophyType.TT_SEASON_TROPHY:
            {
                return get_scaled_trophy(UnityEngine.Object.Instantiate(m_season_trophy),
                                         m_season_trophy_info.size);
            }
            case TrophyType.TT_INVALID:
            {
                return null;
            }
        } //end switch (trophy_type)
        // Trophy types not listed in the switch also yield null.
        return null;
    }
    public RuntimeAnimatorController GetAnimatorController()
    {
        return m_trophy_animator_controller;
    }

    //== Loader Functions
    public IEnumerator LoadTrophies(IEventInfo evt_info, ISeasonInfo season_info)
    {
        LoadingIndicator.PushLoad(LOADER_NAME);
        //load all of the possible trophies.
        yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);

        // The event trophy is requested by the name stored in its trophy info.
        AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, evt_info.trophy.trophyName);
        yield return ab_req;
        m_event_trophy = ab_req.asset as GameObject;
        m_event_trophy_info = evt_info.trophy;

        if (season_info != null)
        {
            ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, season_info.trophy.trophyName);
            yield return ab_req;
            m_season_trophy = ab_req.asset as GameObject;
            m_season_trophy_info = season_info.trophy;
        }

        ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(BUNDLE_NAME, TROPHY_ANIMATOR_CONTROLLER);
        yield return ab_req;
        m_trophy_animator_controller = ab_req.asset as RuntimeAnimatorController;

        // Called only after all requests have been awaited and their assets stored in fields.
        AssetBundleManager.UnloadBundle(BUNDLE_NAME);
        LoadingIndicator.PopLoad(LOADER_NAME);
    }
} //end class TrophyLoader
} //end namespace DORNEMEX.TrophyManager
