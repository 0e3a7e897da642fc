/*
 * Holds one challenge entry for a menu list: id, label, title, challenge and body text, a track
 * logo, a headshot, and sponsored and completed flags. The completed flag is the only value that
 * can change after construction, through SetCompletion. It drives both GetBool and the text
 * returned by GetLabel2.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachChallengeMenuDataElement : AMachListDataElement
    {
        /// <summary>
        /// Sets only the label, so the id and every other field stay null or false, and GetId
        /// returns null for elements built this way.
        /// </summary>
        public MachChallengeMenuDataElement(string label) { m_label = label; }

        public MachChallengeMenuDataElement(string id, string label, string title, string challenges, string body, Sprite track_logo, Sprite head_shot, bool is_sponsored, bool is_completed, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            m_id = id; 
            m_label = label; 
            m_title = title; 
            m_challenges = challenges; 
            m_body = body; 
            m_track_logo = track_logo; 
            m_head_shot = head_shot; 
            m_is_sponsored = is_sponsored;
            m_is_completed = is_completed;
        }

        public override string GetId() { return m_id; }

        public override bool GetBool() { return m_is_completed; }

        public override string GetLabel() { return m_label; }
        /// <summary>
        /// Returns the literal "COMPLETED" while the entry is completed and an empty string
        /// otherwise. It reads the flag on every call, so it follows SetCompletion.
        /// </summary>
        public override string GetLabel2() { return m_is_completed ? "COMPLETED" : string.Empty; }
        public override string GetLabel3() { return m_title; }
        public override string GetLabel4() { return m_body; }
        public override string GetLabel5() { return m_challenges; }

        public void SetCompletion(bool is_completed)
        {
            m_is_completed = is_completed;
        }
        
        /// <summary>
        /// Returns a fixed text key when the entry is sponsored and an empty string otherwise.
        /// </summary>
        public override string GetSubHeading() { return m_is_sponsored ? "TOYOTA_SHOWN" : string.Empty; }
        public override Sprite GetImage() { return m_track_logo; }
        public override Sprite GetImage2() { return m_head_shot; }

        // Data Members
        string m_id;
        protected string m_label;
        string m_title;
        string m_challenges;
        string m_body;
        Sprite m_track_logo;
        Sprite m_head_shot;

        bool m_is_sponsored;
        bool m_is_completed;
    }
}
