/*
 * Presents a career payout screen: event purse, team or sponsor payout and merchandise rows, then
 * a total that counts up. OnEnable reads the finish position and payouts, fills the rows, sums the
 * total and starts the header slide. Update then runs a timed sequence: header delay, one row
 * slide-in at a time, footer slide-in, then a stepped count-up of the total, after which
 * AnimationComplete reports true. PleaseSkipAnimation makes each wait end at once and jumps the
 * total to its final value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;
using DORNEMEX.AudioSystem;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using Overlay;

public class VSCareerPayout : MonoBehaviour
{
    /// <summary>
    /// Child objects found for one payout row; the event row adds its finishing-place text.
    /// </summary>
    private class Row
    {
        public GameObject row;
        public Image logo;
        public TextMeshProUGUI payout;
        public Animator animator;
    }

    private class EventRow : Row
    {
        public TextMeshProUGUI place;
    }

    private Row[] m_payout_rows;

    private TextMeshProUGUI m_payout_total_text;

    private List<TeamPayout> m_payout_infos = new List<TeamPayout>();

    private Animator m_header_animator;
    private Animator m_footer_animator;

    /// <summary>
    /// Stage counter for Update: values below the payout count index the row sliding in, equal
    /// means counting up the total, one more means finished.
    /// </summary>
    private int m_anim_count;
    private bool m_slide_started;
    private bool m_animation_complete;
    private bool m_should_quickly_finish_animation;

    [SerializeField]
    private float m_post_slide_in_delay;

    [SerializeField]
    private float m_post_count_up_delay;

    /// <summary>
    /// Number of increments in the count-up, e.g. a total of 1000 with 20 steps adds 50 per frame;
    /// 0 divides to infinity and is clamped, so it finishes in one step.
    /// </summary>
    [SerializeField]
    private float m_total_count_steps;

    private float m_time_passed;
    private float m_display_total;

    private float m_payout_total;

    private bool m_moving_header_on;

    GameObject owner_payout_display;
    GameObject driver_payout_display;

    TextMeshProUGUI driver_payout_percentage_text;

    /// <summary>
    /// Share of the summed payout a non-owner driver gets; with 0.5 a sum of 20,000 becomes a total
    /// of 10,000.
    /// </summary>
    float driver_payout_percentage = 0.5f;

    TextMeshProUGUI team_payout_title;

    const string ANIM_PRE_SLIDE_IN_STATE = "PayoutPreSlideIn";
    const string ANIM_PRE_SLIDE_IN_TRIGGER = "PreSlideIn";
    const string ANIM_SLIDE_IN_TRIGGER = "SlideIn";
    const string ANIM_SKIP_BOOL = "PleaseSkipAnimations";
    const string ANIM_IDLE_STATE = "Empty";
    const string ANIM_END_STATE = "PayoutEndState";
    const string ANIM_HEADER_END_STATE = "PayoutHeaderEndState";
    const string PREV_TOTAL_TEXT = "Prev. Total: ";

    bool is_team_owner;

    /// <summary>
    /// Row child names in the order OnEnable fills m_payout_infos; index 0 must be the event row,
    /// because only it is built as an EventRow.
    /// </summary>
    string[] row_names = new string[]{"EventPurseRow","TeamPayoutRow","MerchandisePayoutRow"};

    void init_vals()
    {
        m_anim_count = 0;
        m_time_passed = 0f;
        m_slide_started = false;
        m_animation_complete = false;
        m_should_quickly_finish_animation = false;
    }

    public void Activate()
    {
        init_vals();
    }

    public void PleaseSkipAnimation()
    {
        if(!m_should_quickly_finish_animation)
            m_should_quickly_finish_animation = true;
    }

    public bool AnimationComplete()
    {
        return m_animation_complete;
    }

    void Awake()
    {
        m_payout_rows = new Row[3];
        for(int i = 0; i < m_payout_rows.Length; i++)
        {
            GameObject row = VSUtil.FindChildComponent<Transform>(gameObject, row_names[i]).gameObject;
            if(i == 0)
            {
                m_payout_rows[i] = new EventRow();
                ((EventRow)m_payout_rows[i]).place = VSUtil.FindChildComponent<TextMeshProUGUI>(row, "FinishText");
            }
            else
                m_payout_rows[i] = new Row();

            m_payout_rows[i].row = row;
            m_payout_rows[i].logo = VSUtil.FindChildComponent<Image>(row, "Logo");
            m_payout_rows[i].payout = VSUtil.FindChildComponent<TextMeshProUGUI>(row, "MoneyText");
            m_payout_rows[i].animator = VSUtil.FindChildComponent<Animator>(row, "PayoutRow");
        }

        m_payout_total_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "TotalMoneyText");

		GameObject header = VSUtil.FindChildComponent<Transform>(gameObject, "Header").gameObject;
		m_header_animator = VSUtil.FindChildComponent<Animator>(header, "PayoutRow");

		GameObject footer = VSUtil.FindChildComponent<Transform>(gameObject, "Footer").gameObject;
		m_footer_animator = VSUtil.FindChildComponent<Animator>(footer, "PayoutRow");

        owner_payout_display = VSUtil.FindChildComponent<Transform>(gameObject,"OwnerPayout").gameObject;
        driver_payout_display = VSUtil.FindChildComponent<Transform>(gameObject, "DriverPayout").gameObject;

        driver_payout_percentage_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "DriverPercentageSubText");

        team_payout_title = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "TeamPayoutTitle");
    }

    void OnEnable()
    {
        m_payout_infos.Clear();

        ICareerStatus stat = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        int finish_pos = stat.GetFinishPosition();
        TeamPayout t_payout = stat.GetTeamPayout();
		IEventInfo e_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        // Event purse row: the finish position is turned into a zero-based place for the lookup,
        // so finishing 1st passes 0.
        m_payout_infos.Add(new TeamPayout(EventUtil.GetPayoutBasedOnFinishPosition(e_info,
                                                                                   finish_pos - 1,
                                                                                   CarList.GetGlobal().GetRacingCarCount()),
                                                                                   e_info.eventLogo, false));
        m_payout_infos.Add(t_payout);
        TeamPayout m_payout = stat.GetMerchPayout();
        m_payout_infos.Add(m_payout);

        // Ownership picks the shown payout display, the team row title, and whether the total is
        // cut to the driver's share.
        is_team_owner = t_payout.isPlayerOwned;



        owner_payout_display.SetActive(is_team_owner);
        driver_payout_display.SetActive(!is_team_owner);

        team_payout_title.text = is_team_owner ? "Sponsor Payout" : "Team Payout";

        m_payout_total = 0.0f;

        // Rows past the number of payout infos are hidden. Each shown row is reset to its
        // pre-slide state, and its payout is added to the total.
        for(int i = 0; i < m_payout_rows.Length; i++)
        {
            if(i == 0)
            {
                ((EventRow)m_payout_rows[i]).place.text = "FINISHED " + VSUtil.FormatOrdinal(finish_pos);
            }
            if(i < m_payout_infos.Count)
            {
                m_payout_rows[i].row.SetActive(true);
                m_payout_rows[i].logo.sprite = m_payout_infos[i].sponsorLogo;
                m_payout_rows[i].payout.text = StringUtil.MakeCashString(Mathf.RoundToInt(m_payout_infos[i].payout));
                m_payout_rows[i].animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                m_payout_rows[i].animator.SetTrigger(ANIM_PRE_SLIDE_IN_TRIGGER);
                m_payout_rows[i].animator.speed = 1;
                m_payout_total += m_payout_infos[i].payout;
            }
            else
            {
                m_payout_rows[i].row.SetActive(false);
            }
        }

        // Shows the share as a percentage next to the unreduced sum, which is why this comes
        // before the driver cut below.
        driver_payout_percentage_text.text = string.Format("{0:P0} Total ({1})",driver_payout_percentage, StringUtil.MakeCashString(Mathf.RoundToInt(m_payout_total)));

        if(!is_team_owner)
        {
            m_payout_total *= driver_payout_percentage;
        }

        m_display_total = 0.0f;
        m_payout_total_text.text = StringUtil.MakeCashString(Mathf.RoundToInt(m_display_total));

        m_header_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
        m_header_animator.SetTrigger(ANIM_PRE_SLIDE_IN_TRIGGER);

		m_footer_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
		m_footer_animator.SetTrigger(ANIM_PRE_SLIDE_IN_TRIGGER);

        // Clears the skip flag and the counters; the row and footer animators have already
        // received the previous flag, and the header's SetBool below gets the cleared one.
        init_vals();

        m_moving_header_on = true;
        m_header_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
        m_header_animator.SetTrigger(ANIM_SLIDE_IN_TRIGGER);
        if (!m_should_quickly_finish_animation)
        {
            OverlayHelper.PlaySound(UISound.Present);
        }
    }

    void Update()
    {
        // First stage: wait m_post_slide_in_delay seconds after the header starts before any row
        // moves.
        if (m_moving_header_on)
        {
            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_post_slide_in_delay)
            {
                m_moving_header_on = false;
                m_time_passed = 0.0f;
            }
        }
        else if (m_anim_count < m_payout_infos.Count)
        {
            // Each row gets its slide-in trigger once, then the same delay runs before the next
            // row; once the last row is done, the footer slides in.
            if (!m_slide_started)
            {
                m_slide_started = true;
                m_payout_rows[m_anim_count].animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                m_payout_rows[m_anim_count].animator.SetTrigger(ANIM_SLIDE_IN_TRIGGER);
                m_time_passed = 0.0f;
            }

            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_post_slide_in_delay)
            {
                m_slide_started = false;
                m_time_passed = 0.0f;
                m_display_total = 0.0f;
                m_anim_count++;
                if (m_anim_count == m_payout_infos.Count)
                {
					m_footer_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
					m_footer_animator.SetTrigger(ANIM_SLIDE_IN_TRIGGER);
				}
            }
        }
        else if (m_anim_count == m_payout_infos.Count)
        {
            m_time_passed += Time.deltaTime;

            // After m_post_count_up_delay the timer is never reset, so the total then rises one
            // step per frame, with a tick sound each step, clamped at the payout total.
            if (m_should_quickly_finish_animation || m_time_passed >= m_post_count_up_delay)
            {
                if (m_display_total < m_payout_total)
                {
                    m_display_total += m_payout_total / m_total_count_steps;

					m_display_total = m_display_total > m_payout_total ? m_payout_total : m_display_total;

                    if (m_should_quickly_finish_animation)
                    {
                        m_display_total = m_payout_total;
                    }

                    m_payout_total_text.text = StringUtil.MakeCashString(Mathf.RoundToInt(m_display_total));
                    if (!m_should_quickly_finish_animation)
                    {
                        OverlayHelper.PlaySound(UISound.Count);
                    }
                }
                else
                {
                    // Moving past the payout count ends every stage, so Update does nothing more
                    // until the counters are reset.
                    m_anim_count++;
                    m_animation_complete = true;
                }
            }
        }
    }
}
