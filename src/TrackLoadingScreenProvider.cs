/*
 * Loads the loading-screen sprite for an event's track from an asset bundle in a coroutine, then
 * packages it with the event and the current league. The static entry point runs load_screen on
 * the singleton instance. The bundle is loaded first, one or two sprite requests follow, and the
 * bundle is unloaded before the results are yielded.
 */
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;

public class TrackLoadingScreenResults : ITrackLoadingScreenResults {
    private Sprite m_screenshot;
    private IEventInfo m_event;
    private ILeagueInfo m_league;

    public TrackLoadingScreenResults(Sprite screen, IEventInfo e, ILeagueInfo l) {
        m_screenshot = screen;
        m_event = e;
        m_league = l;
    }

    public Sprite screenshot { get { return this.m_screenshot; } }

    public IEventInfo cur_event { get { return this.m_event; } }

    public ILeagueInfo league { get { return this.m_league; } }

}

public class TrackLoadingScreenProvider : Singleton<TrackLoadingScreenProvider> {
   
    private const string BUNDLE_NAME = "loading_screens.rab";

    public static DORNEMEXCoroutine<TrackLoadingScreenResults> LoadRandomLoadingScreenForTrack(IEventInfo e_info) {
        return DORNEMEXCoroutine<TrackLoadingScreenResults>.Start(TrackLoadingScreenProvider.Instance.ToString(), TrackLoadingScreenProvider.Instance.load_screen(e_info));
    }

    private IEnumerator load_screen(IEventInfo e_info) {
        yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);

        // For a track whose resourceId is "x7", the asset looked up is "Loading_x7".
        string screenshot_name = "Loading_" + e_info.track.resourceId;
        var req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(
            BUNDLE_NAME,
            screenshot_name
        );
        yield return req;

        var screenshot = req.asset as Sprite;
        // A missing asset, or one that is not a Sprite, falls back to "Loading_Missing"; if that
        // is also absent, the result carries a null screenshot.
        if (screenshot == null) {
            req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(
                BUNDLE_NAME,
                "Loading_Missing"
            );
            yield return req;
            screenshot = req.asset as Sprite;
        }

        AssetBundleManager.UnloadBundle(BUNDLE_NAME);

        yield return new TrackLoadingScreenResults(screenshot, e_info, InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo());
    }

}
