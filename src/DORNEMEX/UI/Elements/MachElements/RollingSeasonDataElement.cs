/*
 * Holds one race entry for a rolling season list: the track name as title, points as GetInt and
 * finishing position as GetInt2. A parameterless constructor builds a disabled placeholder.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class RollingSeasonDataElement : AMachListDataElement
    {
        private string m_id;
        private string m_title;
        private int m_points;
        private int m_finish;

        /// <summary>
        /// Placeholder entry: every one shares the id and title "BLANK", has 0 points and finish
        /// -1, and is disabled through the base class's enabled flag.
        /// </summary>
        public RollingSeasonDataElement() : base()
        {
            m_id = "BLANK";
            m_title = "BLANK";
            m_points = 0;
            m_finish = -1;

            m_is_enabled = false;
        }

        public RollingSeasonDataElement(string track_name, int points, int finish) : base()
        {
            // Joins track and finish, so "TRACK" finishing 3 gives "TRACK3".
            m_id = track_name + finish.ToString();
            m_title = track_name;
            m_points = points;
            m_finish = finish;
        }

        public override string GetId()
        {
            return m_id;
        }

        public override string GetTitle()
        {
            return m_title;
        }

        public override int GetInt()
        {
            return m_points;
        }

        public override int GetInt2()
        {
            return m_finish;
        }
    }
}
