/*
 * Turns a race mode (practice, qualify or race) into the string names of the overlays, menus,
 * panels and sentinels used around an event, and works out the order in which a race day's modes
 * run. Most name builders append a fixed suffix to the mode name from GetModeName. The mode
 * sequence goes from practice to qualify to race, and is_mode_enabled skips modes based on
 * multiplayer, challenge flow and the global options hub. The developer switches at the end return
 * fixed values.
 */
using DORNEMEX;

namespace Overlay
{
    class OverlayPolicy
    {

        // Overlay name helpers

        public static string GetModeName(PhysType.RaceMode rm)
        {
            // Any mode other than the three listed maps to "Practice", so every name builder below
            // yields a practice name for such a mode.
            switch (rm)
            {
                case PhysType.RaceMode.RM_PRACTICE:
                    return "Practice";
                case PhysType.RaceMode.RM_QUALIFY:
                    return "Qualify";
                case PhysType.RaceMode.RM_RACE:
                    return "Race";
                default:
                    return "Practice";
            }
        }

        public static string GetInGameOverlayNameTopLevelEntry(PhysType.RaceMode rm)
        {
            return "InGameEntry" + OverlayPolicy.GetModeName(rm);
        }

        public static string GetInGameOverlayNamePerPlayer(PhysType.RaceMode rm)
        {
            return "PerPlayer_InGame" + OverlayPolicy.GetModeName(rm);
        }

        public static bool IsMoviePlaybackEnabled()
        {
            return DORNEMEX.Globals.AppManager.AppRunModeIsGameProject();
        }

        // Overlay policy rules

        public static string GetEventStartOverlay(PhysType.RaceMode rm, bool wants_intro_movie, bool wants_intro_cutscene)
        {
            // Movie to be played at the start of a race
            if (rm == PhysType.RaceMode.RM_RACE && wants_intro_movie && OverlayPolicy.IsMoviePlaybackEnabled())
            {
                // This is checked before the cutscene, so a race that wants both gets the movie
                // when the app runs as a game project and the cutscene otherwise.
                return "RaceIntro";
            }

            // Cutscene to be played at the start of a race
            if (rm == PhysType.RaceMode.RM_RACE && wants_intro_cutscene && OverlayHelper.ShouldPlayRaceIntro())
            {
                return OverlayHelper.GetCutSceneOverlay(CutSceneOverlay.CutSceneType.RACE_INTRO);
            }

            // Every non-race mode, and any race whose intro is not wanted or cannot play, falls
            // through to the "321Go" overlay.
            return "321Go";
        }

        public static string GetRaceDayMenuOverlay(PhysType.RaceMode rm)
        {
            return "Raceday" + OverlayPolicy.GetModeName(rm) + "Menu";
        }

        public static string GetEventQuitOverlay(PhysType.RaceMode rm)
        {
            switch (rm)
            {
                // Quitting practice stays inside the race day, giving
                // "PracticePostRace_InRaceday". Qualify and race go back to the menu instead, for
                // example "RacedayQualifyMenu".
                case PhysType.RaceMode.RM_PRACTICE: return OverlayPolicy.GetModeName(rm) + "PostRace_InRaceday";
                default: return OverlayPolicy.GetRaceDayMenuOverlay(rm);
            }
        }

        public static string GetEventEndOverlay(PhysType.RaceMode rm)
        {
            // Multiplayer is tested first and overrides splitscreen. Splitscreen only changes the
            // race result, so a splitscreen qualify still gets "QualifyPostRace".
            return OverlayHelper.IsMultiplayer() == true ? "MultiplayerPostRace" : (OverlayHelper.IsSplitscreen() == true && rm == PhysType.RaceMode.RM_RACE ? "Splitscreen_RacePostRace" : OverlayPolicy.GetModeName(rm) + "PostRace");
        }

        public static string GetYFEscMenuName()
        {
            return "YellowFlag_RacePauseMenu";
        }

        public static string GetEscMenuName(PhysType.RaceMode rm)
        {
            // Returns null in multiplayer, so callers must expect no pause menu there.
            return OverlayHelper.IsMultiplayer() == true ? null : OverlayPolicy.GetModeName(rm) + "PauseMenu";
        }

        public static string GetLapPanelVisualName(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "LapPanel";
        }

        public static string GetLapPanelControllerName(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "LapPanelController";
        }

        public static string GetStaticInGameOverlaysNameTopLevel(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "_InGameOverlays";
        }

        public static string GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "_InGameOverlaysPerPlayer";
        }

        public static string GetInfoPanelName(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "InfoPanel";
        }

        public static string GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode rm)
        {
            return OverlayPolicy.GetModeName(rm) + "ReadyForPostRace";
        }

        public static string GetSentinelSubscreenPostStageIsCompleteName()
        {
            return "SubIsReadyForPostStage";
        }

        static bool is_mode_enabled(PhysType.RaceMode rm)
        {
            // In multiplayer, and in the challenge flow below, only race is enabled, so stepping
            // from practice goes straight to race.
            if (OverlayHelper.IsMultiplayer())
            {
                return (rm == PhysType.RaceMode.RM_RACE);
            }

            if (OverlayHelper.ShouldUseChallengeFlow())
            {
                return (rm == PhysType.RaceMode.RM_RACE);
            }

            DORNEMEXOptionsHub oh = DORNEMEXOptionsHub.GetGlobal();

            switch (rm)
            {
                case PhysType.RaceMode.RM_PRACTICE: return oh.IsPracticeEnabled();
                // Qualify counts as enabled for every qualify type except QT_DISABLED.
                case PhysType.RaceMode.RM_QUALIFY: return (oh.GetQualifyType() != PhysType.QualifyType.QT_DISABLED);
                // Race is enabled on this path, and the two branches above also enable it, so race
                // always passes this check.
                default: return true;
            }
        }

        static PhysType.RaceMode get_next_race_mode(PhysType.RaceMode rm)
        {
            switch (rm)
            {
                // Race has no successor in this sequence.
                case PhysType.RaceMode.RM_PRACTICE: return PhysType.RaceMode.RM_QUALIFY;
                case PhysType.RaceMode.RM_QUALIFY: return PhysType.RaceMode.RM_RACE;
            }

            // Asking for the mode after race trips the debug assert and then wraps back to
            // practice.
            DORNEMEXDebug.Assert(false);
            return PhysType.RaceMode.RM_PRACTICE;
        }

        static private PhysType.RaceMode get_next_enabled_race_mode(PhysType.RaceMode rm)
        {
            // The do-while steps at least once, so the mode passed in is never returned. For
            // example, with practice passed in and qualify disabled, the loop goes
            // practice→qualify (rejected)→race. The loop ends at race because race is always
            // enabled.
            do
            {
                rm = get_next_race_mode(rm);
            }
            while (!is_mode_enabled(rm));

            return rm;
        }

        public static PhysType.RaceMode GetRaceDayStartMode()
        {
            // With ProfileEachEvent on, the day starts at race without checking whether practice
            // or qualify is enabled.
            if (DORNEMEX.Policy.ProfileEachEvent() == true)
            {
                return PhysType.RaceMode.RM_RACE;
            }

            PhysType.RaceMode rm = PhysType.RaceMode.RM_PRACTICE;

            // Practice is used if it is enabled. Otherwise the loop picks the next enabled mode.
            return (is_mode_enabled(rm) == true) ? rm : get_next_enabled_race_mode(rm);
        }

        public static PhysType.RaceMode GetNextEnabledRaceMode(PhysType.RaceMode rm)
        {
            return get_next_enabled_race_mode(rm);
        }

        // Developer controls

        public static bool ShouldQuicklyEndRaceOnBackButton()
        {
            // These developer shortcuts are turned off by returning a constant false.
            return false;
        }

        public static bool ShouldQuicklyGoToSeasonStandingsOnDownButton()
        {
            return false;
        }

        public static bool ShouldQuicklyGoToCareerPayoutOnLeftButton()
        {
            return false;
        }

        public static bool ShouldGoToDebugReplayOnBackButton()
        {
            return false;
        }

        public static bool ShouldAllowSpeedRatingForcing()
        {
            // Unlike the switches above, speed rating forcing is turned on.
            return true;
        }
    };
}
