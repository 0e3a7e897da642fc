/*
 * Covers the screen with an Image whose alpha fades in while any named request is held and fades
 * out after the last one is released. UI input is blocked from the start of a fade in until a fade
 * out completes. PushFader starts fade_in only when the list was empty; PopFader starts fade_out
 * when the list empties. Static ApplicationState events suspend the fader: on returning to the
 * screen everything is cleared, and requests are ignored until the screen-returned event
 * re-enables it.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [RequireComponent(typeof(Image))]
    public class MUI_ScreenFader : AValuelessElement
    {
        [SerializeField]
        [HideInInspector]
        private Image m_image;

        private List<string> faderList = new List<string>();

        private float m_max = 1.0f;
        public float m_time = 1.0f;

        private Color m_color;

        private bool m_enabled = true;

        private Coroutine m_fade;

        /// <summary>
        /// Starts transparent but keeps the image's scene RGB. The static event subscriptions can
        /// outlive this object, so clear_and_stop_fader may run after destruction and then
        /// unsubscribes itself.
        /// </summary>
        protected override void Element_Awake()
        {
            m_image = gameObject.GetComponent<Image>();
    		
    		m_color = m_image.color;
    		m_color.a = 0;
    		m_image.color = m_color;

            // Added handlers to deal with app backgrounding.
            ApplicationState.e_returning_to_screen += clear_and_stop_fader;
            ApplicationState.e_screen_returned_to += start_fader;
        }

        private IEnumerator fade_in()
        {
            // A fade in that PopFader stops midway leaves UI input off until the following fade
            // out finishes.
            InputSys.Global().SetUIEnabled(false);

            float startAlpha = m_image.color.a;
            float tempTime = 0.0f;
            float temp_max = m_max;

            m_image.enabled = true;

            Color myColor = m_image.color;
            myColor.a = m_max;

            while (tempTime < 1.0f)
            {
                if (!Mathf.Approximately(m_time, 0.0f))
                {
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f;
                }

                // Lerp clamps at t = 1, so the last frame sets alpha exactly to m_max, which is
                // what IsFadedIn tests.
                myColor.a = Mathf.Lerp(startAlpha, temp_max, tempTime);

                m_image.color = myColor;

                yield return null;
            }
        }

        private IEnumerator fade_out()
        {
            float startAlpha = m_image.color.a;
            float tempTime = 0.0f;

            Color myColor = m_image.color;

            while (tempTime < 1.0f)
            {
                if (!Mathf.Approximately(m_time, 0.0f))
                {
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f;
                }

                myColor.a = Mathf.Lerp(startAlpha, 0.0f, tempTime);

                m_image.color = myColor;

                yield return null;
            }

            m_image.enabled = false;
            InputSys.Global().SetUIEnabled(true);
        }

        private void clear_and_stop_fader()
        {
            // Unity's overloaded equality reports a destroyed component as null; in that case both
            // handlers are removed from the static events.
            if (this == null)
            {
                ApplicationState.e_returning_to_screen -= clear_and_stop_fader;
                ApplicationState.e_screen_returned_to -= start_fader;
                return;
            }

            if (m_fade != null)
            {
                StopCoroutine(m_fade);
                m_fade = null;
            }

            // With all holders dropped, later PopFader calls for old names do nothing; the image
            // becomes transparent at once.
            faderList.Clear();
            m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 0.0f);

            // This should fix the edge cases where the intro to the game crashes.
            if (!InputSys.Global().IsUIEnabled())
            {
                InputSys.Global().SetUIEnabled(true);
            }

            // Until start_fader runs, PushFader and PopFader return without effect.
            m_enabled = false;
        }

        private void start_fader()
        {
            m_enabled = true;
        }

        public bool IsFadedIn()
        {
            if (m_image.color.a >= m_max)
            {
                return true;
            }

            return false;
        }

        public bool IsFadedOut()
        {
            if (m_image.color.a <= 0.0f)
            {
                return true;
            }

            return false;
        }

        public void PushFader(string name)
        {
            if (!m_enabled)
            {
                return;
            }

            // Only the first holder starts a fade; any running fade_out is stopped first, so the
            // two coroutines don't both write the alpha.
            if (faderList.Count == 0)
            {
                if (m_fade != null)
                {
                    StopCoroutine(m_fade);
                }
                m_fade = StartCoroutine(fade_in());
            }

            faderList.Add(name);
        }

        public void PopFader(string name)
        {
            if (!m_enabled)
            {
                return;
            }

            if (faderList.Contains(name))
            {
                faderList.Remove(name);

                if (faderList.Count < 1)
                {
                    if (m_fade != null)
                    {
                        StopCoroutine(m_fade);
                    }
                    m_fade = StartCoroutine(fade_out());
                }
            }
        }

        /// <summary>
        /// For callers that must wait until the screen is fully covered before going on, for
        /// example yield return PushFaderAndWait(name).
        /// </summary>
        public IEnumerator PushFaderAndWait(string name)
        {
            PushFader(name);

            while (!IsFadedIn())
            {
                yield return null;
            }

            yield break;
        }
    }
}
