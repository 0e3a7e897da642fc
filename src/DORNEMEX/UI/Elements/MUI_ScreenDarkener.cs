/*
 * Darkens the screen through a CanvasGroup alpha that fades up while at least one named request is
 * held and back to zero after the last one is released. PushDarkener and PopDarkener keep the list
 * of holders. Only the change from empty to non-empty starts fade_in, and only the change from
 * non-empty to empty starts fade_out; each lerps over m_time seconds.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    public class MUI_ScreenDarkener : AValuelessElement
    {
        [SerializeField]
        private CanvasGroup m_canvas_group;

        /// <summary>
        /// Holders of the darken request. Duplicates are kept, so a name pushed twice needs two
        /// pops before the screen clears.
        /// </summary>
        private List<string> darkenerList = new List<string>();

        private float m_max = 1.0f;
        public float m_time = 1.0f;

        private Coroutine m_fade;

        private IEnumerator fade_in(bool instantOn)
        {
            float startAlpha = m_canvas_group.alpha;
            float tempTime = 0.0f;

            if (instantOn)
            {
                m_canvas_group.alpha = m_max;
                tempTime = 1.0f;
            }

            // Progress runs from 0 to 1. With m_time 0.5 and deltaTime 0.02 it grows 0.04 per
            // frame and finishes in 25 frames. A zero m_time finishes in one step instead of
            // dividing by zero.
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

                m_canvas_group.alpha = Mathf.Lerp(startAlpha, m_max, tempTime);

                yield return null;
            }

            m_canvas_group.alpha = m_max;
        }

        private IEnumerator fade_out()
        {
            float startAlpha = m_canvas_group.alpha;
            float tempTime = 0.0f;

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

                m_canvas_group.alpha = Mathf.Lerp(startAlpha, 0.0f, tempTime);

                yield return null;
            }

            m_canvas_group.alpha = 0.0f;
        }
    	
        public void PushDarkener(string name, bool instantOn = false)
        {
    		if(darkenerList.Count == 0)
    		{
    			if (m_fade != null)
    			{
    				StopCoroutine(m_fade);
    			}
    			m_fade = StartCoroutine(fade_in(instantOn));
            }
            darkenerList.Add(name);
    	}
    	
        public void PopDarkener(string name)
        {
    		// Unknown names are ignored, so an extra pop does not start a fade.
    		if(darkenerList.Contains(name))
    		{
            darkenerList.Remove(name);
    		
    		if(darkenerList.Count < 1)
    			{
    				m_fade = StartCoroutine(fade_out());
    			}
    		}
    	}

        public float CurrentDarkenedValue()
        {
            return m_canvas_group.alpha;
        }		

        public int CurrentStackCount()
        {
            return darkenerList.Count;
        }

        public bool HasCallInList(string name)
        {
            return darkenerList.Contains(name);
        }
    }
}
