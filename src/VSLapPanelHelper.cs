/*
 * Static helpers turn the stage configuration and lap counts into laps-to-go numbers and text, and
 * the component shows a lap update through its Animator. StartTransition shows the panel and fires
 * the animation, and NotifyLapUpdateComplete hides it again.
 */
using System.Collections;
using DORNEMEX.Types;
using Overlay;
using DORNEMEX.AudioSystem;

public class VSLapPanelHelper : VisualComponent
{
    public static int GetLapsToGo(DORNEMEXGameMaster gm, PhysType.LCarStats cs)
    {
        VSCurrentLapPanel.CurrentLapInfo lap_info = VSCurrentLapPanel.CalculateCurrentLapInfo(gm, cs.cur_lap);
        int laps = lap_info.num_laps;
        // The current lap counts as remaining: with 10 laps, lap 10 gives 1 and lap 1 gives 10.
        int laps_to_go = laps - lap_info.cur_lap + 1;
        return laps_to_go;
    }

    public static string GetLapsToGoTextForStage(int stage, int laps)
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.StageStatus ss = gm.GetStageStatus();

        // Stages before the last add "in Stage N" with N one-based; the final stage, or a race
        // without stages, omits it.
        if (ss.cfg.IsEnabled() && stage < ss.cfg.stage_cnt - 1)
        {
            return string.Format("<color=#EBEBEBFF>{0} <color=#A0A0A0FF>Lap{1} Remaining in Stage {2}", laps, DORNEMEX.Utility.StringUtil.PluralSuffix(laps), stage + 1);
        }
        else
        {
            return string.Format("<color=#EBEBEBFF>{0} <color=#A0A0A0FF>Lap{1} Remaining", laps, DORNEMEX.Utility.StringUtil.PluralSuffix(laps));
        }
    }

    public static string GetLapsToGoText(int laps)
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.StageStatus ss = gm.GetStageStatus();

        return GetLapsToGoTextForStage(ss.cur_stage, laps);
    }

    public static int GetLapsInStage(int stage)
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.StageStatus ss = gm.GetStageStatus();
        PhysType.StageConfiguration config = ss.cfg;

        // Disabled staging, or a stage past the last, gives the whole race's lap count.
        if (!config.IsEnabled() || stage >= config.stage_cnt)
        {
            return gm.GetNumLaps();
        }
        else
        {
            if (stage < config.stage_cnt - 1)
            {
                int x = 0;
                if (stage > 0)
                {
                    x = config.end_lap[stage - 1];
                }

                // Laps between stage end laps. end_lap 20 then 40: stage 0 gives 20,
                // stage 1 gives 20.
                return config.end_lap[stage] - x;
            }
            else
            {
                // The final stage runs from the second-last end lap to the race's end: 60 laps
                // with end laps 20 and 40 gives 20.
                int x = config.end_lap[config.stage_cnt - 2];
                return gm.GetNumLaps() - x;
            }
        }
    }

    public void SignalPresent()
    {
        OverlayHelper.PlaySound(UISound.InRaceUI);
    }

    public void SignalUnpresent()
    {
        OverlayHelper.PlaySound(UISound.Unpresent);
    }

    public override IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        if (v == Vis.Off)
        {
            gameObject.SetActive(false);
            yield break;
        }

        var holder = gameObject;
        holder.SetActive(true);
        // One frame passes after activation before the ShowLapUpdate trigger is set.
        yield return null;

        var an = GetComponent<UnityEngine.Animator>();

        an.SetTrigger("ShowLapUpdate");

        yield break;
    }

    void NotifyLapUpdateComplete()
    {
        this.gameObject.SetActive(false);
    }
}
