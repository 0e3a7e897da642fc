using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.TrophyManager
{
public class TrophyManager : Singleton<TrophyManager>
{
    public TrophyManager() 
    {
        m_loader = new TrophyLoader();
    }
    
    private TrophyLoader m_loader;

    const string LOAD_TROPHIES_COROUTINE = "TrophyLoader.LoadTrophies";
    
    public static GameObject GetTrophy(TrophyType trophy_type, bool is_animated)
    {
        // The trophy is parented under a new holder object, so the holder is what callers place
        // and destroy, and the animator rotates the trophy inside it.
        GameObject trophy_holder = new GameObject("Trophy");
        GameObject trophy = TrophyManager.Instance.m_loader.GetTrophy(trophy_type);
        trophy.transform.SetParent(trophy_holder.transform);
        
        if (is_animated)
        {    
            Animator animator = trophy.AddComponent<Animator>();
            animator.runtimeAnimatorController = TrophyManager.Instance.m_loader.GetAnimatorController();
        }

        return trophy_holder;
    }

    //== Common Public Functions
    // Load the trophies and bundle manager will take care of the rest when the trophy is requested
    public static IEnumerator LoadTrophies(IEventInfo event_info, ISeasonInfo season_info)
    {
        // Runs the load on the shared coroutine runner and waits for it, so trophies are ready
        // once this yields back.
        yield return DORNEMEXCoroutine.StartCoroutine(TrophyManager.Instance.m_loader.LoadTrophies(event_info, season_info));
    }
} //end class TrophyManager
} //end namespace DORNEMEX.TrophyManager
