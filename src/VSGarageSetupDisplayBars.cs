/*
 * Shows which garage setup each of up to two players has selected: a slider dot along a track for
 * recommended setups, or a name label for any other setup. Awake finds the per-player children by
 * name into two-element arrays, hides the Root child when only one setup exists, and hides the
 * second player's block in single-player games. The chooser calls GarageEditting and
 * LeavingGarageEdit around an editing session to slide the other player's block away and back.
 * OnEnable refreshes the labels and plays the on or off animation.
 */
using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX.Types;

public class VSGarageSetupDisplayBars : MonoBehaviour
{
    // Can the player choose between setups?
    private bool m_can_choose;

    private TextMeshProUGUI[] m_setup_name_text;

    private RectTransform[] m_setup_slider_parent;
    private RectTransform[] m_setup_slider_dot;

    /// <summary>
    /// Refreshes each player slot in turn, stopping at the player count so unused slots are left
    /// untouched.
    /// </summary>
    private void update_labels()
    {
        int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        for (int i = 0; i < m_setup_name_text.Length; i ++)
        {
            if(i >= player_count)
            {
                return;
            }
            UpdatePlayerSetup(i);
        }
    }

    public void UpdatePlayerSetup(int player_idx)
    {
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        // Indices at or above the recommended count are treated as custom and shown by name
        // instead of on the slider.
        if (sm.GetSelectedSetupIdx(player_idx) >= sm.GetRecommendedSetupCount())
        { 
            // Custom SetupDisplay
            m_setup_slider_parent[player_idx].gameObject.SetActive(false);
            m_setup_name_text[player_idx].gameObject.SetActive(true);
            m_setup_name_text[player_idx].text = sm.GetCurrentSetupInfo(player_idx).name;
        }
        else
        {
            m_setup_slider_parent[player_idx].gameObject.SetActive(true);
            Vector3 p = m_setup_slider_dot[player_idx].localPosition;
            // Places the dot by the fraction index/count. With a parent 200 wide, a dot 20 wide
            // and 4 recommended setups, index 0 gives x = -100 and index 2 gives 210 × 0.5 - 100 =
            // 5. The fraction stays below 1 because this branch only runs for indices below the
            // count.
            float ratio = (float)sm.GetSelectedSetupIdx(player_idx) / (float)sm.GetRecommendedSetupCount();
            float parent_width = m_setup_slider_dot[player_idx].parent.GetComponent<RectTransform>().sizeDelta.x;
            float dot_width = m_setup_slider_dot[player_idx].GetComponent<RectTransform>().sizeDelta.x;
            p.x = (parent_width + dot_width * .5f) * ratio - parent_width * .5f;
            m_setup_slider_dot[player_idx].localPosition = p;
            m_setup_name_text[player_idx].gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        m_can_choose = sm.AreMultipleSetupsAvailable();
        GameObject root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        root.SetActive(m_can_choose);


        // Fixed at two slots, so player indices 0 and 1 are the only valid ones for the methods
        // here.
        m_setup_name_text = new TextMeshProUGUI[2];
        m_setup_name_text[0] = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "SetupNameText0");
        m_setup_name_text[1] = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "SetupNameText1");

        m_setup_slider_parent = new RectTransform[2];
        m_setup_slider_parent[0] = VSUtil.FindChildComponent<RectTransform>(gameObject, "RecommendedSetup0");
        m_setup_slider_parent[1] = VSUtil.FindChildComponent<RectTransform>(gameObject, "RecommendedSetup1");

        m_setup_slider_dot = new RectTransform[2];
        m_setup_slider_dot[0] = VSUtil.FindChildComponent<RectTransform>(gameObject, "RecommendedSetupDot0");
        m_setup_slider_dot[1] = VSUtil.FindChildComponent<RectTransform>(gameObject, "RecommendedSetupDot1");

        update_labels();

        int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        // A single player hides the second block; with two players, both titles are relabelled per
        // player.
        if (player_count < 2)
        {
            VSUtil.FindChildComponent<Transform>(gameObject, "Setup1").gameObject.SetActive(false);
        }
        else
        {
            TextMeshProUGUI title0 = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "SetupText0");
            TextMeshProUGUI title1 = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "SetupText1");

            title0.text = "Player 1 Tuning";
            title1.text = "Player 2 Tuning";
        }
    }

    public void AnimateBarsOn()
    {
        // Slides the bars in only while the garage button is active; otherwise both blocks are set
        // straight to the off state, including the second block in single-player games.
        if (VSChangeSetup.IsGarageButtonActive())
        {
            int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

            Animator an0 = VSUtil.FindChildComponent<Animator>(gameObject, "Setup0");
            an0.Play("slide_on");

            if (player_count >= 2)
            {
                Animator an1 = VSUtil.FindChildComponent<Animator>(gameObject, "Setup1");
                an1.Play("slide_on");
            }
        }
        else
        {
            Animator an0 = VSUtil.FindChildComponent<Animator>(gameObject, "Setup0");
            an0.Play("off");

            Animator an1 = VSUtil.FindChildComponent<Animator>(gameObject, "Setup1");
            an1.Play("off");
        }
    }

    public void GarageEditting(int player_num)
    {
        int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        if (player_count >= 2)
        {
            // Hides the block of the player who is not editing, so player 0 hides Setup1 and
            // player 1 hides Setup0; single-player games have no other block.
            Animator an = VSUtil.FindChildComponent<Animator>(gameObject, (player_num == 0) ? "Setup1" : "Setup0");
            an.Play("slide_off");
        }
    }

    public void LeavingGarageEdit(int player_num)
    {
        int player_count = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        if (player_count >= 2)
        {
            // Labels are refreshed before the other block slides back, so it shows any setup
            // changed in the meantime.
            update_labels();
            Animator an = VSUtil.FindChildComponent<Animator>(gameObject, (player_num == 0) ? "Setup1" : "Setup0");
            an.Play("slide_on");
        }
    }

    /// <summary>
    /// On every enable the display redraws from the manager's current selections and replays the
    /// bars' entry state.
    /// </summary>
    private void OnEnable()
    {
        update_labels();
        AnimateBarsOn();
    }

}
