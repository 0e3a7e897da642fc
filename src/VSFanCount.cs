/*
 * Runs a one-shot fan count panel as a frame-driven sequence: wait, slide in, wait for the
 * animator to settle in Idle, count the shown total up, wait, slide out, wait for Idle again, then
 * raise the flag callers poll through ShouldShowContinuePrompt. OnEnable reads the starting count
 * from the global game state and arms the animator, and Update then advances one phase at a time
 * using the three started flags and one shared timer that is zeroed at every phase change.
 * PleaseSkipAnimations collapses every remaining wait and the count-up.
 */
using UnityEngine;
using TMPro;

public class VSFanCount : MonoBehaviour {
    private TextMeshProUGUI m_fan_count_text;
    private Animator m_animator;

    private bool m_should_show_continue_prompt;

    /// <summary>
    /// Seconds spent before slide-in, after slide-in settles, after counting ends, and after
    /// slide-out settles, in that order; all four are timed with the same m_time_passed.
    /// </summary>
    [SerializeField]
    private float m_enter_delay;
    [SerializeField]
    private float m_post_slide_delay;
    [SerializeField]
    private float m_exit_delay;
    [SerializeField]
    private float m_continue_display_delay;

    /// <summary>
    /// Number of frames the count-up is spread over; it is an integer divisor in OnEnable, so zero
    /// throws DivideByZeroException.
    /// </summary>
    [SerializeField]
    private int m_fan_count_ticks;

    private float m_time_passed;

    private bool m_slide_started;
    private bool m_count_started;
    private bool m_slide_out_started;

    /// <summary>
    /// Once set, every wait is skipped, the count jumps straight to the total and no slide sounds
    /// play.
    /// </summary>
    private bool m_should_quickly_finish_animation;

    private int m_init_fan_count;
    private int m_current_fan_count;
    private int m_total_fan_count;
    /// <summary>
    /// Per-frame step; integer division drops the remainder, so a gain of 100 over 30 ticks steps
    /// by 3 and the last step is clamped down to the total.
    /// </summary>
    private int m_fan_increment;

    private const string ANIM_PRE_SLIDE_IN_TRIG = "PreSlideIn";
    private const string ANIM_SLIDE_IN_TRIG = "SlideIn";
    private const string ANIM_SLIDE_OUT_TRIG = "SlideOut";

    private const string ANIM_SKIP_BOOL = "PleaseSkipAnimations";

    private const string ANIM_PRE_SLIDE_IN_STATE = "PreFanCountSlideIn";
    private const string ANIM_SLIDE_IN_STATE = "FanCountSlideIn";
    private const string ANIM_IDLE_STATE = "Idle";

    /// <summary>
    /// Resets only the phase flags, the skip request and the timer; fan counts and animator state
    /// are left as they are.
    /// </summary>
    private void init_vals() {
        m_should_quickly_finish_animation = false;
        m_should_show_continue_prompt = false;
        m_slide_started = false;
        m_count_started = false;
        m_slide_out_started = false;
        m_time_passed = 0f;
    }

    private void update_fan_count_text(int fan_count) {
        // N0 prints the integer with group separators and no decimals, e.g. 12345 as 12,345 under
        // an English culture.
        m_fan_count_text.text = $"{fan_count:N0}";
    }

    public void PleaseSkipAnimations() {
        m_should_quickly_finish_animation = true;
    }

    public bool ShouldShowContinuePrompt() {
        return m_should_show_continue_prompt;
    }

    /// <summary>
    /// Restarts the sequence at the waiting-to-slide-in phase without re-reading the fan count or
    /// retriggering PreSlideIn.
    /// </summary>
    public void Activate() {
        init_vals();
    }

    private void Awake() {
        m_fan_count_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "FanCountText");
        m_animator = GetComponent<Animator>();
    }

    /// <summary>
    /// init_vals runs first, so a skip requested before enabling is cleared and the animator's skip
    /// bool is always set false here.
    /// </summary>
    private void OnEnable() {
        init_vals();

        var fans_tracker = DORNEMEX.GameState.GSProxy.gameState.GetFans();
        m_init_fan_count = fans_tracker.GetFanCount();
        m_current_fan_count = m_init_fan_count;

        var fans_gained = 0;

        m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
        m_animator.SetTrigger(ANIM_PRE_SLIDE_IN_TRIG);

        m_total_fan_count = m_init_fan_count + fans_gained;
        m_fan_increment = fans_gained / m_fan_count_ticks;

        update_fan_count_text(m_current_fan_count);
    }

    private void Update() {
        if (!m_slide_started) {
            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_enter_delay) {
                m_time_passed = 0f;

                m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                m_animator.SetTrigger(ANIM_SLIDE_IN_TRIG);

                m_slide_started = true;

                if (!m_should_quickly_finish_animation) {
                    Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Present);
                }
            }
        } else if (m_animator.GetCurrentAnimatorStateInfo(0).IsName(ANIM_IDLE_STATE) && !m_count_started) {
            m_time_passed += Time.deltaTime;

            if (m_should_quickly_finish_animation || m_time_passed >= m_post_slide_delay) {
                m_time_passed = 0f;
                m_count_started = true;
            }
        } else if (m_count_started && !m_slide_out_started) {
            if (m_current_fan_count < m_total_fan_count) {
                m_current_fan_count += m_fan_increment;
                m_current_fan_count = m_current_fan_count > m_total_fan_count ? m_total_fan_count : m_current_fan_count;

                if (m_should_quickly_finish_animation) {
                    m_current_fan_count = m_total_fan_count;
                }

                update_fan_count_text(m_current_fan_count);
            } else {
                m_time_passed += Time.deltaTime;

                if (m_should_quickly_finish_animation || m_time_passed >= m_exit_delay) {
                    m_time_passed = 0f;

                    m_animator.SetBool(ANIM_SKIP_BOOL, m_should_quickly_finish_animation);
                    m_animator.SetTrigger(ANIM_SLIDE_OUT_TRIG);

                    m_slide_out_started = true;
                    
                    if (!m_should_quickly_finish_animation) {
                        Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Unpresent);
                    }
                }
            }
        } else if (m_slide_out_started && !m_should_show_continue_prompt) {
            // Likewise waits for Idle, so the prompt delay begins after the slide-out animation
            // ends.
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName(ANIM_IDLE_STATE)) {
                m_time_passed += Time.deltaTime;

                if (m_should_quickly_finish_animation || m_time_passed >= m_continue_display_delay) {
                    m_time_passed = 0f;
                    m_should_show_continue_prompt = true;
                }
            }
        }
    }
}
