/*
 * Stores one controller snapshot as fixed-size button and analog arrays sized by the subclass,
 * with helpers to reset, combine, copy and compare snapshots. Merge, Copy and IsEqual walk this
 * instance's array lengths and index the other state with them, so the other state must have at
 * least as many buttons and analogs.
 */
using System;
using UnityEngine;

namespace DORNEMEX.Input
{
    public abstract class BaseControllerState
    {
        bool[] m_buttons;
        float[] m_analogs;

        protected BaseControllerState(int num_buttons, int num_analogs)
        {
            m_buttons = new bool[num_buttons];
            m_analogs = new float[num_analogs];
        }

        protected bool get_button(int c){ return m_buttons[c]; }
        protected void set_button(int c, bool val){ m_buttons[c] = val; }

        protected float get_analog(int c){ return m_analogs[c]; }
        protected void set_analog(int c, float val){ m_analogs[c] = val; }

        public void Clear()
        {
            for(int i = 0; i < m_buttons.Length; ++ i)
            { 
                m_buttons[i] = false;
            }

            for(int i = 0; i < m_analogs.Length; ++ i)
            {
                m_analogs[i] = 0.0f;
            }
        }

        /// <summary>
        /// Combines two devices' input. A button is down if it is down in either state, and each
        /// analog keeps the value with the larger magnitude: 0.5 merged with -0.8 gives -0.8, and a
        /// tie keeps the current value.
        /// </summary>
        public void Merge( BaseControllerState s )
        {
            for( int i = 0; i < m_buttons.Length; ++i )
            {
                m_buttons[ i ] = m_buttons[ i ] || s.m_buttons[ i ];
            }

            for( int i = 0; i < m_analogs.Length; ++i )
            {
                if( Math.Abs( s.m_analogs[ i ] ) > Math.Abs( m_analogs[ i ] ) )
                {
                    m_analogs[ i ] = s.m_analogs[ i ];
                }
            }
        }

        public void Copy( BaseControllerState s )
        {
            for(int i = 0; i < m_buttons.Length; ++ i)
            {
                m_buttons[i] = s.m_buttons[i];
            }

            for(int i = 0; i < m_analogs.Length; ++ i)
            {
                m_analogs[i] = s.m_analogs[i];
            }
        }

        public bool IsEqual( BaseControllerState s )
        {
            for(int i = 0; i < m_buttons.Length; ++ i)
            {
                if(m_buttons[i] != s.m_buttons[i])
                {
                    return false;
                }
            }

            for(int i = 0; i < m_analogs.Length; ++ i)
            {
                // Analogs within 0.00390625 of each other count as equal, so 0.5 and 0.503 match
                // while 0.5 and 0.505 do not.
                if(DORNEMEXMath.Abs(m_analogs[i] - s.m_analogs[i]) > 0.00390625f)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
