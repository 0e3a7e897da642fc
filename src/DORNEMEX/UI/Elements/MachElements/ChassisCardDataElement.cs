/*
 * Holds one chassis card for a list row: title and sprite, three base stats and three modifiers
 * for engine, aero and suspension, a track-match flag and a bay number. The getters expose the
 * stats in GetInt to GetInt3, the modifiers in GetInt4 to GetInt6 and the bay in GetInt7, with the
 * track match in GetBool.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class ChassisCardDataElement : AMachListDataElement
    {
        private string m_title;
        private Sprite m_image;
        private int m_engine_stat;
        private int m_aero_stat;
        private int m_suspension_stat;
        private int m_engine_mod;
        private int m_aero_mod;
        private int m_susp_mod;
        private bool m_track_match;
        private int m_bay_number;


        /// <summary>
        /// The only constructor, and it requires the state flags explicitly.
        /// </summary>
        public ChassisCardDataElement(string title, Sprite image, int engine_stat, int aero_stat, int susp_stat, int engine_mod, int aero_mod, int susp_mod, bool track_match, int bay_number, bool is_enabled, bool is_selectable, bool is_visible)
            : base(is_enabled, is_selectable, is_visible)
        {
            init(title, image, engine_stat, aero_stat, susp_stat, engine_mod, aero_mod, susp_mod, track_match, bay_number);
        }


        private void init(string title, Sprite image, int engine, int aero, int susp, int engine_mod, int aero_mod, int susp_mod, bool match, int bay_number)
        {
            m_title = title;
            m_image = image;
            m_engine_stat = engine;
            m_aero_stat = aero;
            m_suspension_stat = susp;
            m_engine_mod = engine_mod;
            m_aero_mod = aero_mod;
            m_susp_mod = susp_mod;
            m_track_match = match;
            m_bay_number = bay_number;
        }


        #region AMachListDataElement

        public override string GetId()
        {
            // Puts each stat next to its modifier, after the title. Title C with engine 5 and 1,
            // aero 4 and 0, and suspension 3 and 2 gives C.5.1.4.0.3.2. Bay number and track match
            // are left out, so the same card in two bays gets the same id.
            return string.Format(
                "{0}.{1}.{2}.{3}.{4}.{5}.{6}",
                m_title,
                m_engine_stat,
                m_engine_mod,
                m_aero_stat,
                m_aero_mod,
                m_suspension_stat,
                m_susp_mod
                );
        }


        public override string GetTitle()
        {
            return m_title;
        }


        public override Sprite GetImage()
        {
            return m_image;
        }


        public override int GetInt()
        {
            return m_engine_stat;
        }


        public override int GetInt2()
        {
            return m_aero_stat;
        }


        public override int GetInt3()
        {
            return m_suspension_stat;
        }


        public override int GetInt4()
        {
            return m_engine_mod;
        }


        public override int GetInt5()
        {
            return m_aero_mod;
        }


        public override int GetInt6()
        {
            return m_susp_mod;
        }


        public override int GetInt7()
        {
            return m_bay_number;
        }


        public override bool GetBool()
        {
            return m_track_match;
        }
        #endregion  // AMachListDataElement
    }
}
