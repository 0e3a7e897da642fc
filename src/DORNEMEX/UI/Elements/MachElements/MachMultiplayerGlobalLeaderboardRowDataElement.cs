/*
 * Holds one row of a global leaderboard: position, user name, verified flag, lap time text and a
 * row id. A row can be created empty with only a position and id, then filled in place with
 * UpdateData, reset with SetAsBlank, or toggled with SetSelectable, so a list can keep its rows
 * and change their contents. Each of these methods writes the base enabled and selectable flags
 * directly. The id never changes after construction.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachMultiplayerGlobalLeaderboardRowDataElement : AMachListDataElement
    {
        public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string user_name, bool is_verified, string lap_time, string id)
        {
            m_position = position;
            m_user_name = user_name;
            m_user_is_verified = is_verified;
            m_lap_time = lap_time;
            m_id = id;
        }

        public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string user_name, bool is_verified, string lap_time, string id, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            m_position = position;
            m_user_name = user_name;
            m_user_is_verified = is_verified;
            m_lap_time = lap_time;
            m_id = id;
        }

        /// <summary>
        /// Placeholder row that is enabled and visible but not selectable, with a null name and lap
        /// time until UpdateData fills it.
        /// </summary>
        public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string id)
        {
            m_position = position;
            m_user_name = null;
            m_user_is_verified = false;
            m_lap_time = null;
            m_id = id;

            m_is_enabled = true;
            m_is_selectable = false;
            m_is_visible = true;
        }

        /// <summary>
        /// Makes the row enabled and selectable again, undoing a previous SetAsBlank.
        /// </summary>
        public void UpdateData(int position, string user_name, bool is_verified, string lap_time)
        {
            m_position = position;
            m_user_name = user_name;
            m_user_is_verified = is_verified;
            m_lap_time = lap_time;

            m_is_enabled = true;
            m_is_selectable = true;
        }

        /// <summary>
        /// Fills the name and lap time with "--" for a position that has no result, and still
        /// enables the row and makes it selectable.
        /// </summary>
        public void UpdateData(int position)
        {
            m_position = position;
            m_user_name = "--";
            m_user_is_verified = false;
            m_lap_time = "--";

            m_is_enabled = true;
            m_is_selectable = true;
        }

        /// <summary>
        /// Position -1 marks a blank row, which is disabled and unselectable; the visible flag is
        /// left unchanged.
        /// </summary>
        public void SetAsBlank()
        {
            m_position = -1;
            m_user_name = null;
            m_user_is_verified = false;
            m_lap_time = null;

            m_is_enabled = false;
            m_is_selectable = false;
        }

        public void SetSelectable(bool is_selectable)
        {
            m_is_selectable = is_selectable;
        }

        public override string GetId() { return m_id; }
        public override string GetTitle() { return m_user_name; }
        public override string GetSubHeading() { return m_lap_time; }
        public override int GetInt() { return m_position; }
        public override bool GetBool() { return m_user_is_verified; }

        private string m_id;
        private int m_position;
        private string m_user_name;
        private bool m_user_is_verified;
        private string m_lap_time;
    }
}
