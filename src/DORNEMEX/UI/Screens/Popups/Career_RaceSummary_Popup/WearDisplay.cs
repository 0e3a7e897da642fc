/*
 * Draws one chassis stat as horizontal bars whose widths map a stat value onto a shared scale, and
 * animates them for the race summary. Initialize must run first. It stores the scale, sizes the
 * original and return bars at the starting stat, places the max-return marker, and hides the
 * original bar, its value and the marker until ShowHiddenObjects reveals them. UpdateDegradation
 * then shrinks the return bar and its number from the starting stat down to the scale floor.
 * UpdateReturn grows them from the floor up to a new value. Both are eased, stepped coroutines
 * that play tick sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Screens.Popups.Career_RaceSummary_Popup
{
    public class WearDisplay : MonoBehaviour
    {
        //uneditable editor settings
        private const float BASE_X = 60f;

        //constant stats
        private const float SLIDE_TIME = .15f;

        //calculated values
        private float m_max_x_position = -1f;
        /// <summary>
        /// All of these stay at -1 until Initialize runs, and both coroutines compute with them.
        /// </summary>
        private float m_max_stat = -1f;
        private int m_stat_min = -1;
        private int m_original_stat = -1;

        [SerializeField] RectTransform m_original_bar;
        [SerializeField] TextMeshProUGUI m_original_value;
        [SerializeField] RectTransform m_max_return_bar;
        [SerializeField] RectTransform m_return_bar;
        [SerializeField] TextMeshProUGUI m_return_value;

        public void Initialize(int maxNumber, int statMin, int originalNumber, int maxReturn, Color c)
        {
            m_stat_min = statMin;
            // maxNumber must be above statMin; otherwise m_max_stat is zero or negative, and every
            // width below divides by it.
            m_max_stat = maxNumber - m_stat_min;
            m_max_x_position = gameObject.GetComponent<RectTransform>().sizeDelta.x - BASE_X;

            Vector2 temp_vector = m_original_bar.sizeDelta;

            m_original_stat = originalNumber;

            float converted_num = m_original_stat - m_stat_min;
            // converted_num is a float, so the ratio is not truncated. Example: a panel width of
            // 260, a floor of 70 and a max of 90 give m_max_x_position 200 and m_max_stat 20, so a
            // stat of 80 gets a width of 60 + 10 / 20 * 200 = 160.
            temp_vector.x = BASE_X + (converted_num / m_max_stat) * m_max_x_position;

            m_original_bar.sizeDelta = temp_vector; //update the position

            m_original_value.text = m_original_stat.ToString("N0");

            temp_vector = m_return_bar.sizeDelta;
            temp_vector.x = BASE_X + (converted_num / m_max_stat) * m_max_x_position;
            m_return_bar.sizeDelta = temp_vector; //reset the return bar position from the original prefab hard coded value

            m_return_value.text = m_original_stat.ToString("N0"); //reset the return num starting value the original settings

            // Only the return bar takes the stat colour passed in by the popup.
            m_return_bar.GetComponentInChildren<Image>().color = c;

            converted_num = maxReturn - m_stat_min;
            temp_vector = m_max_return_bar.sizeDelta;
            temp_vector.x = BASE_X + (converted_num / m_max_stat) * m_max_x_position;
            m_max_return_bar.sizeDelta = temp_vector;

            //Disables the items for later showing
            m_original_bar.gameObject.SetActive(false);
            m_original_value.gameObject.SetActive(false);
            m_max_return_bar.gameObject.SetActive(false);
        }

        public void ShowHiddenObjects()
        {
            m_original_bar.gameObject.SetActive(true);
            m_original_value.gameObject.SetActive(true);
            m_max_return_bar.gameObject.SetActive(true);
        }

        /// <summary>
        /// Always starts from the floor (BASE_X, m_stat_min), which is where UpdateDegradation
        /// leaves the bar. It rises to repair_number over about 50 steps of at least 0.015 s each.
        /// A repair_number at or below the floor changes nothing after the initial delay.
        /// </summary>
        public IEnumerator UpdateReturn(int repair_number, int delay)
        {
            float converted_num = repair_number - m_stat_min;
            float start = m_stat_min;
            float start_pos = BASE_X;
            float end = repair_number;
            float end_pos = BASE_X + (converted_num / m_max_stat) * m_max_x_position;

            Vector2 temp_vector = m_return_bar.sizeDelta;

            const float SOUND_STEP = .5f;
            float sound_step_amount = SOUND_STEP;
            float sound_trigger_value = start + sound_step_amount;

            yield return new WaitForSeconds(delay * .1f);

            const float ITERATIONS = 50f;
            float frames = ITERATIONS;
            const float DELAY = .015f;
            const float STAT_MIN = 0f;
            const float STAT_MAX = 1f;

            if (start < end)
            {
                for (float i = 0; i < STAT_MAX; i += (STAT_MAX / frames))
                {
                    yield return new WaitForSeconds(DELAY);

                    // Applying SmoothStep twice gives a steeper ease-in and ease-out than a single
                    // pass. The same eased fraction drives both the number and the bar width, so
                    // the two stay in step.
                    double lerp_amount = Mathf.SmoothStep(STAT_MIN, STAT_MAX, Mathf.SmoothStep(STAT_MIN, STAT_MAX, i));
                    float current_value = Mathf.Lerp(start, end, (float)lerp_amount);
                    int current_int_value = Mathf.CeilToInt(current_value);

                    m_return_value.text = current_int_value.ToString("N0");

                    temp_vector.x = Mathf.Lerp(start_pos, end_pos, (float)lerp_amount);
                    m_return_bar.sizeDelta = temp_vector;

                    // A Count tick plays each time the value passes another 0.5 above the last
                    // trigger, and on every step once it has reached repair_number.
                    if (current_value < repair_number && current_value > sound_trigger_value)
                    {
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Count);
                        sound_trigger_value += sound_step_amount;
                    }
                    else if (current_value >= repair_number) //to certify that it doesn't other sound
                    {
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Runs UpdateReturn in reverse: the bar moves from the original stat down to the floor
        /// over about 125 steps, so the drop lasts longer than the climb. An original stat at or
        /// below the floor plays nothing.
        /// </summary>
        public IEnumerator UpdateDegradation(int delay)
        {
            float converted_num = m_original_stat - m_stat_min;
            float start = m_original_stat;
            float start_pos = BASE_X + (converted_num / m_max_stat) * m_max_x_position;
            float end = m_stat_min;
            float end_pos = BASE_X;

            Vector2 temp_vector = m_return_bar.sizeDelta;

            const float SOUND_STEP = .5f;
            float sound_step_amount = SOUND_STEP;
            float sound_trigger_value = start - sound_step_amount;

            yield return new WaitForSeconds(delay * .1f);

            const float ITERATIONS = 125f;
            float frames = ITERATIONS;
            const float DELAY = .015f;
            const float STAT_MIN = 0f;
            const float STAT_MAX = 1f;

            if (start > end)
            {
                for (float i = 0; i < STAT_MAX; i += (STAT_MAX / frames))
                {
                    yield return new WaitForSeconds(DELAY);

                    double lerp_amount = Mathf.SmoothStep(STAT_MIN, STAT_MAX, Mathf.SmoothStep(STAT_MIN, STAT_MAX, i));
                    float current_value = Mathf.Lerp(start, end, (float)lerp_amount);
                    // Rounding up keeps the shown number above the floor until the value reaches
                    // it exactly; for example, 70.4 reads 71.
                    int current_int_value = Mathf.CeilToInt(current_value);

                    m_return_value.text = current_int_value.ToString("N0");

                    temp_vector.x = Mathf.Lerp(start_pos, end_pos, (float)lerp_amount);
                    m_return_bar.sizeDelta = temp_vector;

                    if (current_value > end && current_value < sound_trigger_value)
                    {
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Count);
                        sound_trigger_value -= sound_step_amount;
                    }
                    else if (current_value <= end) //to certify that it doesn't other sound
                    {
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Count);
                    }
                }
            }
        }
    }
}
