/*
 * Turns a screen type name into a scene name, loads that scene additively, and hands back the
 * IMachScreen that the scene registers once it has loaded. CheckOutScreen drives do_get_screen,
 * which starts the load and then polls a one-slot hand-off field. NotifyScreenLoaded fills that
 * field when MachUIWindowManager.RegisterScreen forwards the new screen. It also applies any popup
 * override and parents the screen under the attach point given to SetUIAttachPoint. CheckInScreen
 * reverses a checkout by destroying the screen object and unloading its scene, and it records the
 * unload so LastUnloadOpIsStillInProgress can report on it.
 */
using System;
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DORNEMEX.UI.MachUI
{
    /// <summary>
    /// A plain class rather than a component; MachUIWindowManager creates one in its constructor
    /// and routes every checkout, registration and check-in through it.
    /// </summary>
    public class MachUIScreenLibrary
    {
        /// <summary>
        /// Fallback scene name that get_path_for_screen returns for any type name missing from
        /// m_screen_map.
        /// </summary>
        private const string TEST_SCREEN_PATH = "TestScreen";
        /// <summary>
        /// Map key under which the fallback scene is also listed explicitly.
        /// </summary>
        private const string TEST_SCREEN_TYPE = "DORNEMEX.UI.TestScreen";

        /// <summary>
        /// Dereferenced in NotifyScreenLoaded even when an attach override is given, so
        /// SetUIAttachPoint must run before any screen registers.
        /// </summary>
        private IUIAttachPoint m_ui_attach_point;

        /// <summary>
        /// Static, so it is shared by every library instance; each CheckInScreen that starts an
        /// unload replaces it, and only the most recent unload is tracked.
        /// </summary>
        private static AsyncOperation s_last_unload_op;

        /// <summary>
        /// One-slot hand-off between NotifyScreenLoaded, which writes it, and do_get_screen, which
        /// polls it, takes the screen and clears it back to null.
        /// </summary>
        private IMachScreen m_newly_loaded_screen;
        /// <summary>
        /// Null means the current load carries no popup override; true or false is copied from the
        /// handler's OverrideAsPopup for the duration of one load.
        /// </summary>
        private bool? m_new_screen_is_popup;

        /// <summary>
        /// Keys are the full type names that handlers return from GetScreenName; values are scene
        /// names passed to SceneManager.LoadSceneAsync, so each must name a scene Unity can load.
        /// Most values are the last segment of the key, but the tutorial entries do not follow that
        /// pattern, for example BaseTutorialScreen_Workplan2 maps to Career_Tutorial_WorkplanPt2.
        /// </summary>
        private Dictionary<string, string> m_screen_map = new Dictionary<string, string>()
        {
            { TEST_SCREEN_TYPE, TEST_SCREEN_PATH },
            { "DORNEMEX.UI.Screens.Career_AboutMe.Career_AboutMe", "Career_AboutMe" },
            { "DORNEMEX.UI.Screens.Career_Agent.Career_Agent", "Career_Agent" },
            { "DORNEMEX.UI.Screens.Career_CarPreview.Career_CarPreview", "Career_CarPreview" },
            { "DORNEMEX.UI.Screens.Career_ChassisSelection.Career_ChassisSelection", "Career_ChassisSelection" },
            { "DORNEMEX.UI.Screens.Career_ContractCommitment.Career_ContractCommitment", "Career_ContractCommitment" },
            { "DORNEMEX.UI.Screens.Career_CustomStartSelect.Career_CustomStartSelect", "Career_CustomStartSelect" },
            { "DORNEMEX.UI.Screens.Career_DepartmentManagement.Career_DepartmentManagement", "Career_DepartmentManagement" },
            { "DORNEMEX.UI.Screens.Career_EmployeeHire.Career_EmployeeHire", "Career_EmployeeHire" },
            { "DORNEMEX.UI.Screens.Career_TeamManagementOwner.Career_TeamManagementOwner", "Career_TeamManagementOwner" },
            { "DORNEMEX.UI.Screens.Career_Event.Career_Event", "Career_Event" },
            { "DORNEMEX.UI.Screens.Career_FuturePlans.Career_FuturePlans", "Career_FuturePlans" },
            { "DORNEMEX.UI.Screens.Career_IntroHub.Career_IntroHub", "Career_IntroHub" },
            { "DORNEMEX.UI.Screens.Career_JoinOrOwn.Career_JoinOrOwn", "Career_JoinOrOwn" },
            { "DORNEMEX.UI.Screens.Career_LogoSelection.Career_LogoSelection", "Career_LogoSelection" },
            { "DORNEMEX.UI.Screens.Career_NewsHeadlines.Career_NewsHeadlines", "Career_NewsHeadlines" },
            { "DORNEMEX.UI.Screens.Career_PostSeasonSplash.Career_PostSeasonSplash", "Career_PostSeasonSplash" },
            { "DORNEMEX.UI.Screens.Career_PostSeasonConfirm.Career_PostSeasonConfirm", "Career_PostSeasonConfirm" },
            { "DORNEMEX.UI.Screens.Career_PurchaseChassis.Career_PurchaseChassis", "Career_PurchaseChassis" },
            { "DORNEMEX.UI.Screens.Career_Reputation.Career_Reputation", "Career_Reputation" },
            { "DORNEMEX.UI.Screens.Career_SeriesInvolvementSelection.Career_SeriesInvolvementSelection", "Career_SeriesInvolvementSelection" },
            { "DORNEMEX.UI.Screens.Career_SponsorInterest.Career_SponsorInterest", "Career_SponsorInterest" },
            { "DORNEMEX.UI.Screens.Career_SponsorSelection.Career_SponsorSelection", "Career_SponsorSelection" },
            { "DORNEMEX.UI.Screens.Career_Stats.Career_Stats", "Career_Stats" },
            { "DORNEMEX.UI.Screens.Career_TabRoot.Career_TabRoot", "Career_TabRoot" },
            { "DORNEMEX.UI.Screens.Career_TeamInterest.Career_TeamInterest", "Career_TeamInterest" },
            { "DORNEMEX.UI.Screens.Career_TeamMemberReplacementSelection.Career_TeamMemberReplacementSelection", "Career_TeamMemberReplacementSelection" },
            { "DORNEMEX.UI.Screens.Career_Team_Driver.Career_Team_Driver", "Career_Team_Driver" },
            { "DORNEMEX.UI.Screens.Career_WorkPlanAssignment.Career_WorkPlanAssignment", "Career_WorkPlanAssignment" },
            { "DORNEMEX.UI.Screens.Challenge_MachSelection.Challenge_MachSelection", "Challenge_MachSelection" },
            { "DORNEMEX.UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelection","Challenge_MachSourceSelection" },
            { "DORNEMEX.UI.Screens.Championship_MachSeasonHome.Championship_MachSeasonHome", "Championship_MachSeasonHome" },
            { "DORNEMEX.UI.Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelection", "Championship_MachChampionshipSelection" },
            { "DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate.Championship_SeasonScheduleUpdate", "Championship_SeasonScheduleUpdate" },
            { "DORNEMEX.UI.Screens.Championship_SeriesSelectionPopup.Championship_SeriesSelectionPopup", "Championship_SeriesSelectionPopup" },
            { "DORNEMEX.UI.Screens.Championship_TypePopup.Championship_TypePopup", "Championship_TypePopup" },
            { "DORNEMEX.UI.Screens.Common_CharacterCreator.Common_CharacterCreator", "Common_CharacterCreator" },
            { "DORNEMEX.UI.Screens.Common_LoadingAssets.Common_LoadingAssets", "Common_LoadingAssets" },
            { "DORNEMEX.UI.Screens.Common_GridMainMenu.Common_GridMainMenu", "Common_GridMainMenu" },
            { "DORNEMEX.UI.Screens.Common_MachBasicScreen.Common_MachBasicScreen", "Common_MachBasicScreen" },
            { "DORNEMEX.UI.Screens.Common_MachDemo.Common_MachDemo", "Common_MachDemo" },
            { "DORNEMEX.UI.Screens.Common_MachDriverSelection.Common_MachDriverSelection", "Common_MachDriverSelection" },
            { "DORNEMEX.UI.Screens.Common_MachLeagueSelection.Common_MachLeagueSelection", "Common_MachLeagueSelection" },
            { "DORNEMEX.UI.Screens.Common_MachTitle.Common_MachTitle", "Common_MachTitle" },
            { "DORNEMEX.UI.Screens.Common_MachTrackSelection.Common_MachTrackSelection", "Common_MachTrackSelection" },
            { "DORNEMEX.UI.Screens.Common_News.Common_News", "Common_News" },
            { "DORNEMEX.UI.Screens.Common_Store.Common_Store", "Common_Store" },
            { "DORNEMEX.UI.Screens.Common_SeasonStandings.Common_SeasonStandings", "Common_SeasonStandings" },
            { "DORNEMEX.UI.Screens.Common_PaintKit.Common_PaintKit", "Common_PaintKit" },
            { "DORNEMEX.UI.Screens.Common_MachWinJingle.Common_MachWinJingle", "Common_MachWinJingle" },
            { "DORNEMEX.UI.Screens.Intro_ChooseSeason.Intro_ChooseSeason", "Intro_ChooseSeason" },
            { "DORNEMEX.UI.Screens.Intro_InputSelection.Intro_InputSelection", "Intro_InputSelection" },
            { "DORNEMEX.UI.Screens.Intro_MachDifficultySelection.Intro_MachDifficultySelection", "Intro_MachDifficultySelection" },
            { "DORNEMEX.UI.Screens.Intro_MachWelcome.Intro_MachWelcome", "Intro_MachWelcome" },
            { "DORNEMEX.UI.Screens.Multiplayer_CompetitionStats.Multiplayer_CompetitionStats", "Multiplayer_CompetitionStats" },
            { "DORNEMEX.UI.Screens.Multiplayer_Home.Multiplayer_Home", "Multiplayer_Home" },
            { "DORNEMEX.UI.Screens.Multiplayer_ESports.Multiplayer_ESports", "Multiplayer_ESports" },
            { "DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards", "Multiplayer_Leaderboards" },
            { "DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect.Multiplayer_MachLobbySelect", "Multiplayer_MachLobbySelect" },
            { "DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer.Multiplayer_MachLobbyViewer", "Multiplayer_MachLobbyViewer" },
            { "DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate.Multiplayer_RollingSeasonUpdate", "Multiplayer_RollingSeasonUpdate" },
            { "DORNEMEX.UI.Screens.Multiplayer_TabRoot.Multiplayer_TabRoot", "Multiplayer_TabRoot" },
            { "DORNEMEX.UI.Screens.Options_AgeVerification.Options_AgeVerification", "Options_AgeVerification" },
            { "DORNEMEX.UI.Screens.Options_AgeVerificationQuestion.Options_AgeVerificationQuestion", "Options_AgeVerificationQuestion" },
            { "DORNEMEX.UI.Screens.Options_ControllerMapping.Options_ControllerMapping", "Options_ControllerMapping" },
            { "DORNEMEX.UI.Screens.Options_ControllerSettings.Options_ControllerSettings", "Options_ControllerSettings" },
            { "DORNEMEX.UI.Screens.Options_MachAdjustSettings.Options_MachAdjustSettings", "Options_MachAdjustSettings" },
            { "DORNEMEX.UI.Screens.Options_DrivingSettings.Options_DrivingSettings", "Options_DrivingSettings" },
            { "DORNEMEX.UI.Screens.Options_MachSoundSettings.Options_MachSoundSettings", "Options_MachSoundSettings" },
            { "DORNEMEX.UI.Screens.Options_MachVisualSettings.Options_MachVisualSettings", "Options_MachVisualSettings" },
            { "DORNEMEX.UI.Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPC", "Options_MachVisualSettingsPC" },
            { "DORNEMEX.UI.Screens.Options_MachLegal.Options_MachLegal", "Options_MachLegal" },
            { "DORNEMEX.UI.Screens.Options_TabRoot.Options_TabRoot", "Options_TabRoot" },
            { "DORNEMEX.UI.Screens.Options_MachDifficultySelection.Options_MachDifficultySelection", "Options_MachDifficultySelection" },
            { "DORNEMEX.UI.Screens.Popups.Career_BKMessage.Career_BKMessage", "Career_BKMessage" },
            { "DORNEMEX.UI.Screens.Popups.Career_Calendar_Popup.Career_Calendar_Popup", "Career_Calendar_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup.Career_CheckingOffer_Popup", "Career_CheckingOffer_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_ContractConfirmation.Career_ContractConfirmation", "Career_ContractConfirmation" },
            { "DORNEMEX.UI.Screens.Popups.Career_ContractSlotExplanation.Career_ContractSlotExplanation", "Career_ContractSlotExplanation" },
            { "DORNEMEX.UI.Screens.Popups.Career_EmployeeAssignmentSelection_Popup.Career_EmployeeAssignmentSelection_Popup", "Career_EmployeeAssignmentSelection_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_EmployeeTraining_Popup.Career_EmployeeTraining_Popup", "Career_EmployeeTraining_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup.Career_HotSeatInfo_Popup", "Career_HotSeatInfo_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_HotSeatSummary_Popup.Career_HotSeatSummary_Popup", "Career_HotSeatSummary_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup.Career_IncentiveComplete_Popup", "Career_IncentiveComplete_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup.Career_IncentiveSelection_Popup", "Career_IncentiveSelection_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_NewContract.Career_NewContract", "Career_NewContract" },
            { "DORNEMEX.UI.Screens.Popups.Career_RaceSummary_Popup.Career_RaceSummary_Popup", "Career_RaceSummary_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup.Career_RivalExplanation_Popup", "Career_RivalExplanation_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Career_SpecialOffer.Career_SpecialOffer", "Career_SpecialOffer" },
            { "DORNEMEX.UI.Screens.Popups.Career_TweetFeed_Popup.Career_TweetFeed_Popup", "Career_TweetFeed_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Intro_WheelSetup.Intro_WheelSetup", "Intro_WheelSetup" },
            { "DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup", "MachPopup" },
            { "DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings.Multiplayer_AdjustSettings", "Multiplayer_AdjustSettings" },
            { "DORNEMEX.UI.Screens.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobby", "Multiplayer_MachCreateLobby" },
            { "DORNEMEX.UI.Screens.Popups.Options_MapAxis_Popup.Options_MapAxis_Popup", "Options_MapAxis_Popup" },
            { "DORNEMEX.UI.Screens.Popups.Options_MapButton_Popup.Options_MapButton_Popup", "Options_MapButton_Popup" },
            { "DORNEMEX.UI.Screens.Popups.TestInput_Popup.TestInput_Popup", "TestInput_Popup" },
            { "DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate.SplitScreen_RollingSeasonUpdate", "SplitScreen_RollingSeasonUpdate" },
            { "DORNEMEX.UI.Screens.Popups.PCTextInputPopup.PCTextInputPopup", "PCTextInputPopup" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_CarPurchase", "Career_Tutorial_CarPurchase" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_EmployeeManagement", "Career_Tutorial_EmployeeManagement" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Employees", "Career_Tutorial_Employees" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_EmployeeTraining", "Career_Tutorial_EmployeeTraining" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Facility", "Career_Tutorial_Facility" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_FuturePlans", "Career_Tutorial_FuturePlans" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Incentives", "Career_Tutorial_Incentives" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Messages", "Career_Tutorial_Messages" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Momentum", "Career_Tutorial_Momentum" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Reputation", "Career_Tutorial_Reputation" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Workplan", "Career_Tutorial_Workplan" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Workplan2", "Career_Tutorial_WorkplanPt2" },
            { "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Workplan3", "Career_Tutorial_WorkplanPt3" }
        };


        /// <summary>
        /// The Conditional attribute removes every call to this method, including evaluation of its
        /// arguments, unless the VERBOSE symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional ("VERBOSE")]
        private void verbose_log(string fmt, params object[] args)
        {
        }

        /// <summary>
        /// Get the path for the screen with the given type name
        /// 
        /// For now it just returns the test screen path if we don't recognize the type.
        /// </summary>
        private string get_path_for_screen(string screen_type)
        {
            // Start from the fallback so an unknown type still loads something; for example, a
            // name absent from the map yields "TestScreen".
            string path = TEST_SCREEN_PATH;
            // A null screen_type makes ContainsKey throw ArgumentNullException rather than falling
            // back.
            if (m_screen_map.ContainsKey(screen_type))
            {
                path = m_screen_map[screen_type];
            }
            return path;
        }

        /// <summary>
        /// Request to load a new screen
        /// 
        /// The scene is loaded additively, then this waits until the loaded screen registers itself
        /// and yields that screen as its last value.
        /// </summary>
        private IEnumerator do_get_screen(string screen_type, bool? popup_override)
        {
            // Compiled out unless VERBOSE is defined.
            verbose_log("Getting screen {0}", screen_type);
            string path = get_path_for_screen(screen_type);
            // Set before the load starts so NotifyScreenLoaded, which runs when the loaded screen
            // registers, can see the override.
            m_new_screen_is_popup = popup_override;
            // Additive loading keeps the scenes already open, so screens lower in the stack stay
            // alive while the new one arrives.
            AsyncOperation ld_op = SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);
            // Hands the load operation to whatever runs this iterator before polling starts.
            yield return ld_op;
            // Polls once per step until NotifyScreenLoaded has filled the slot; registration can
            // come after the scene load itself reports done, which is why the load operation alone
            // is not enough.
            while (m_newly_loaded_screen == null)
            {
                // this will use the newly loaded screen later when it gets loaded and registered
                // by become_screen
                yield return null;
            }
            // Take the screen and reset both shared fields, so the next load starts with an empty
            // slot and no stale popup override applies to a screen that registers outside a
            // checkout.
            IMachScreen ret = m_newly_loaded_screen;
            m_newly_loaded_screen = null;
            m_new_screen_is_popup = null;

            // The screen is the final value this iterator yields, which is what CheckOutScreen
            // reads through get_screen.Value().
            yield return ret;
        }

        /// <summary>
        /// Request something in the UI stack, to be delivered as a IMachScreen.
        /// 
        /// This will eventually work by loading a scene and setting up any canvases in the proper layers,
        /// but for now we just load the scene into this one.
        /// 
        /// The ProductiveCoroutine object will get the result when the load is complete.
        /// </summary>
        public IEnumerator CheckOutScreen(IMachScreenHandler sh)
        {
            // Stores the loaded Unity scene on the handler so CheckInScreen can later unload it
            // through GetUnityScene. It fires for any scene that finishes loading while
            // subscribed, and the last one to fire wins.
            var on_scene_loaded = new UnityAction<Scene, LoadSceneMode>((x, y) => { sh.SetUnityScene(x); });
            // Subscribed before the load begins so the sceneLoaded event for this load cannot be
            // missed.
            SceneManager.sceneLoaded += on_scene_loaded;
            // The screen name and popup override both come from the handler; the result is read
            // from this wrapper once the loop below has run it to the end.
            var get_screen = new ProductiveCoroutine<IMachScreen>(new NestedCoroutineIterator(do_get_screen(sh.GetScreenName(), sh.OverrideAsPopup())));
            IEnumerator get_screen_iter = get_screen;
            // Steps the inner iterator by hand and yields null each time, so callers of
            // CheckOutScreen see only empty steps and then the final screen.
            while (get_screen_iter.MoveNext())
            {
                yield return null;
            }
            
            // Unsubscribed only after the screen has registered; otherwise later scene loads would
            // keep overwriting this handler's scene.
            SceneManager.sceneLoaded -= on_scene_loaded;
            // The final yielded value is the screen; MachUIWindowManager wraps this iterator in a
            // ProductiveCoroutine and reads it with Value().
            yield return get_screen.Value();
        }

        /// <summary>
        /// Reached through MachUIWindowManager.RegisterScreen; the override object is whatever
        /// LoadSubScreen stored, and it is null for ordinary DoScreen loads.
        /// </summary>
        public void NotifyScreenLoaded(IMachScreen screen, GameObject screen_attach_point_override)
        {
            // Filling the slot releases the polling loop in do_get_screen.
            m_newly_loaded_screen = screen;
            // Only loads that carried an explicit override change the screen's popup state; with
            // null, the screen keeps its own IsPopup answer.
            if (m_new_screen_is_popup != null)
            {
                // Applied before IsPopup is checked below, so an override of true routes the
                // screen to the popup attach point and raises its sort order.
                screen.OverridePopup((bool)m_new_screen_is_popup);
                // screens explicitly overridden as non-popups don't darken the layers below them.
                // This code only works if the screen was given explicit override info.
                if (!(bool)m_new_screen_is_popup)
                {
                    // GetComponent returns null when the screen has no darkener, hence the check
                    // before disabling it.
                    MUI_ScreenDarkenerController screen_darkener = screen.GetGameObject().GetComponent<MUI_ScreenDarkenerController>();
                    if (screen_darkener != null)
                    {
                        screen_darkener.enabled = false;
                    }
                }
            }

            // Parent choice order: popup or screen attach point first, then a non-null override
            // replaces either one.
            Transform new_parent;

            if (screen.IsPopup())
            {
                new_parent = m_ui_attach_point.GetPopupAttachPoint().transform;
            }
            else
            {
                new_parent = m_ui_attach_point.GetScreenAttachPoint().transform;
            }

            // this allows the transition code to request that the screen be parented in a particular
            // place if it wants to
            if (screen_attach_point_override != null)
            {
                new_parent = screen_attach_point_override.transform;
            }

            Transform screen_root = screen.GetGameObject().transform;

            // we need to set this, otherwise UI screen elements like buttons will scale compared
            // to the size of the scene resolution rather than being pixel sized.
            CanvasScaler canvas_scaler = screen_root.GetComponent<CanvasScaler>();
            // The screen root must carry a CanvasScaler, because the result of GetComponent is
            // used without a null check.
            canvas_scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

            if (screen.IsPopup())
            {
                // Popup roots must also carry a Canvas, for the same reason.
                Canvas canvas = screen_root.GetComponent<Canvas>();

                // popups have higher draw priority than regular screens.
                canvas.sortingOrder = 20;
            }

            // SetParent keeps the world transform by default and rewrites the local values to do
            // so, which is why the local scale is reset right after.
            screen_root.SetParent(new_parent);

            // governs viewport size
            screen_root.localScale = Vector2.one;
        }

        /// <summary>
        /// Called from MachUIWindowManager once a transitioning-off handler is ready for
        /// destruction, and directly by UnloadSubScreen.
        /// </summary>
        public void CheckInScreen(IMachScreenHandler screen_handler)
        {
            // The handler must still hold the screen and the scene recorded during CheckOutScreen.
            IMachScreen screen = screen_handler.GetScreen();
            // Object.Destroy takes effect at the end of the frame, not immediately.
            UnityEngine.Object.Destroy(screen.GetGameObject());

            // Clear out the previous screen
            if (screen_handler.GetUnityScene().isLoaded)
            {
                // Skipped when the scene is no longer loaded; otherwise the operation replaces the
                // previous one in the static field that LastUnloadOpIsStillInProgress reads.
                s_last_unload_op = SceneManager.UnloadSceneAsync(screen_handler.GetUnityScene());
            }
        }

        /// <summary>
        /// Set up the ui attach point, this gives the basic root level structure that attaches the
        /// UI stack to the game in general.
        /// </summary>
        public void SetUIAttachPoint(IUIAttachPoint ui_attach_point)
        {
            // Must be called before the first screen registers, since NotifyScreenLoaded reads the
            // attach points without a null check.
            m_ui_attach_point = ui_attach_point;
        }

        /// <summary>
        /// Check if the library is doing anything sensitive, as in it should block
        /// for possibly other screens to call in.
        /// </summary>
        public static bool LastUnloadOpIsStillInProgress()
        {
            // False before any unload has started and after the latest one finishes; true only
            // while the most recent unload is still running.
            return (s_last_unload_op != null) && !s_last_unload_op.isDone;
        }
        
    }
}
