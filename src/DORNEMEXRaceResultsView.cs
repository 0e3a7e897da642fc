/*
 * Plain view for the race results banner: it sets the result text and holds the animator state
 * names the presenter plays for the exit-position entry and its second-stage variant.
 */
using UnityEngine;
using TMPro;

public class DORNEMEXRaceResultsView : MonoBehaviour
{
    [SerializeField]
    GameObject m_root;
    [SerializeField]
    TextMeshProUGUI m_race_result_text;

    public const string ANIM_STATE_RACE_RESULTS_EXIT_POS = "RaceResultsExitPos";
    public const string ANIM_STATE_RACE_RESULTS_EXIT_POS_SECOND_STAGE = "RaceResultsExitPos_SecondStage";

    public void SetRaceResults(string race_results)
    {
        m_race_result_text.text = race_results;
    }

    public GameObject GetRoot()
    {
        return m_root;
    }
}
