/*
 * Shows a caution or confirmation dialog for one chosen situation. SetMode takes a Mode value and
 * gets the DORNEMEXCautionConfirmView on the same GameObject. It gives that view the title and
 * message strings for the mode, which are set in the Unity inspector, and turns the view's back
 * button on or off. The view is looked up again on every call, and this class keeps no state of
 * its own apart from the serialized strings.
 */
using UnityEngine;

public class DORNEMEXCautionConfirmPresenter : MonoBehaviour
{
    /// <summary>
    /// Ten distinct values are declared first; the last five names are aliases that share a value
    /// with an earlier member, for example QualifyRestart equals QualifySimResults and TrackSim
    /// equals LeaveTrack. A switch cannot have two labels with the same value, so an alias always
    /// runs the case of the member it equals.
    /// </summary>
    public enum Mode
    {
        PracticeRestart,
        QualifySimResults,
        QualifyDNFResults,
        QualifyAbandon,
        RaceRestart,
        RaceAbandon,
        LeaveTrack,
        RestartEvent,
        OvertimeLineFinish,
        AbandonMultiplayerRace,
        QualifyRestart = QualifySimResults,
        QualifyRestartOnFirstLap = QualifyDNFResults,
        QuitQualifying = QualifyAbandon,
        QuitRace = RaceAbandon,
        TrackSim = LeaveTrack,
    }

    /// <summary>
    /// Title and message strings come in pairs, one pair per distinct Mode value, and are filled in
    /// the inspector; SetMode only passes them on to the view.
    /// </summary>
    [SerializeField]
    private string m_practice_restart_title_str;

    [SerializeField]
    private string m_practice_restart_msg_str;

    [SerializeField]
    private string m_qualify_sim_results_title_str;

    [SerializeField]
    private string m_qualify_sim_results_msg_str;

    [SerializeField]
    private string m_qualify_sim_results_dnf_title_str;

    [SerializeField]
    private string m_qualify_sim_results_dnf_msg_str;

    [SerializeField]
    private string m_qualify_abandon_title_str;

    [SerializeField]
    private string m_qualify_abandon_msg_str;

    [SerializeField]
    private string m_race_restart_title_str;

    [SerializeField]
    private string m_race_restart_msg_str;

    [SerializeField]
    private string m_race_abandon_title_str;

    [SerializeField]
    private string m_race_abandon_msg_str;

    [SerializeField]
    private string m_leave_track_title_str;

    [SerializeField]
    private string m_leave_track_msg_str;

    [SerializeField]
    private string m_event_restart_title_str;

    [SerializeField]
    private string m_event_restart_msg_str;

    [SerializeField]
    private string m_race_overtime_line_finish_title_str;

    [SerializeField]
    private string m_race_overtime_line_finish_msg_str;

    [SerializeField]
    private string m_abandon_multiplayer_race_title;

    [SerializeField]
    private string m_abandon_multiplayer_race_str;

    public void SetMode(Mode m)
    {
        // Needs a DORNEMEXCautionConfirmView on this same GameObject; if there is none,
        // GetComponent gives null and the first SetTitle call below fails.
        DORNEMEXCautionConfirmView v = GetComponent<DORNEMEXCautionConfirmView>();

        // Every case sets both the title and the message, so no text from an earlier mode is left
        // behind when the mode changes.
        switch (m)
        {
            case Mode.PracticeRestart:
                v.SetTitle(m_practice_restart_title_str);
                v.SetMsg(m_practice_restart_msg_str);
                v.EnableBackButton();
                break;

            case Mode.QualifySimResults:
                v.SetTitle(m_qualify_sim_results_title_str);
                v.SetMsg(m_qualify_sim_results_msg_str);
                v.EnableBackButton();
                break;

            case Mode.QualifyDNFResults:
                v.SetTitle(m_qualify_sim_results_dnf_title_str);
                v.SetMsg(m_qualify_sim_results_dnf_msg_str);
                v.EnableBackButton();
                break;

            case Mode.QualifyAbandon:
                v.SetTitle(m_qualify_abandon_title_str);
                v.SetMsg(m_qualify_abandon_msg_str);
                v.EnableBackButton();
                break;

            case Mode.RaceRestart:
                v.SetTitle(m_race_restart_title_str);
                v.SetMsg(m_race_restart_msg_str);
                v.EnableBackButton();
                break;

            case Mode.RaceAbandon:
                v.SetTitle(m_race_abandon_title_str);
                v.SetMsg(m_race_abandon_msg_str);
                v.EnableBackButton();
                break;

            case Mode.LeaveTrack:
                v.SetTitle(m_leave_track_title_str);
                v.SetMsg(m_leave_track_msg_str);
                v.EnableBackButton();
                break;

            case Mode.RestartEvent:
                v.SetTitle(m_event_restart_title_str);
                v.SetMsg(m_event_restart_msg_str);
                v.EnableBackButton();
                break;

            // This is the only mode that turns the back button off; every other case turns it back
            // on, so going from this mode to another one brings the button back.
            case Mode.OvertimeLineFinish:
                v.SetTitle(m_race_overtime_line_finish_title_str);
                v.SetMsg(m_race_overtime_line_finish_msg_str);
                v.DisableBackButton();
                break;

            case Mode.AbandonMultiplayerRace:
                v.SetTitle(m_abandon_multiplayer_race_title);
                v.SetMsg(m_abandon_multiplayer_race_str);
                v.EnableBackButton();
                break;

            // A Mode value outside the declared ones, such as an int cast to Mode, reaches this
            // assert, and the switch does not change the view's title, message or back button.
            default:
                DORNEMEXDebug.Assert(false);
                break;
        }
    }
}
