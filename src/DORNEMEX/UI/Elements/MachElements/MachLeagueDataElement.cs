/*
 * Holds a league entry with a label, a logo sprite, and contract and subtitle flags. Its single
 * constructor always sets the base enabled, selectable and visible flags.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachLeagueDataElement : AMachListDataElement
    {
        protected string m_label;

        public MachLeagueDataElement(string label, Sprite logo, bool is_contract, bool has_subtitle, bool is_enabled, bool is_selectable, bool is_visible) 
            : base (is_enabled, is_selectable, is_visible)
        {
            m_label = label;
            m_logo = logo;
            m_is_contract = is_contract;
            m_has_subtitle = has_subtitle;
        }

        /// <summary>
        /// Joins the label with the logo's name, so label "Pro" with a logo named "pro_icon" gives
        /// "Propro_icon". A logo must be present for an id to be built.
        /// </summary>
        public override string GetId()          { return m_label + m_logo.name; }
        public override string GetTitle()       { return m_label; }
        public override Sprite GetImage()       { return m_logo; }
        public override bool GetBool()           { return m_is_contract; }
        public override bool GetBool2()          { return m_has_subtitle; }

        private Sprite m_logo;
        private bool m_is_contract;
        private bool m_has_subtitle;
    }
}
