/*
 * Holds one incentive entry: a title, an optional top title, payout text, a race goal with its
 * task and completed counts, a second goal with its own counts, and an is_normal flag. The six
 * constructors all forward to one init. They differ in whether they set the base flags, whether
 * they take the top title and second goal, and whether they fix is_normal. Values are read back
 * through the numbered getters, and the id is built from the title, payout and second-goal text.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachIncentiveListDataElement : AMachListDataElement
    {
        public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, bool is_normal)
        {
            // Takes the second goal's data but leaves the top title null.
            init(title, null, payout_text, race_goal_text, goal_1_text, race_tasks, race_completed, goal_1_tasks, goal_1_completed, is_normal);
        }

        public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, bool is_normal, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, null, payout_text, race_goal_text, goal_1_text, race_tasks, race_completed, goal_1_tasks, goal_1_completed, is_normal);
        }

        /// <summary>
        /// Same as the first constructor, except that is_normal is fixed to true.
        /// </summary>
        public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed)
        {
            init(title, null, payout_text, race_goal_text, goal_1_text, race_tasks, race_completed, goal_1_tasks, goal_1_completed, true);
        }
        /// <summary>
        /// The only constructor that sets a top title, which GetLabel5 returns; is_normal is true.
        /// </summary>
        public MachIncentiveListDataElement(string title, string top_title, string payout_text, string race_goal_text, string goal_1_text, int race_tasks,int race_completed, int goal_1_tasks, int goal_1_completed)
        {
            init(title, top_title, payout_text, race_goal_text, goal_1_text, race_tasks, race_completed, goal_1_tasks, goal_1_completed, true);
        }

        /// <summary>
        /// Race-goal-only entry: the second goal text is null, all four counts are zero and
        /// is_normal is false.
        /// </summary>
        public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text)
        {
            init(title, null, payout_text, race_goal_text, null, 0, 0, 0, 0,false);
        }

        public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible) 
        {
            init(title, null, payout_text, race_goal_text, null, 0, 0, 0, 0, false);
        }

		void init(string title, string top_title, string payout_text, string race_goal_text, string goal_1_text, int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed,bool is_normal)
		{
			m_title = title;
            m_top_title = top_title;
			m_payout = payout_text;
            m_race_goal = race_goal_text;
            m_goal_1 = goal_1_text;
            m_race_tasks = race_tasks;
            m_race_completed = race_completed;
            m_goal_1_tasks = goal_1_tasks;
            m_goal_1_completed = goal_1_completed;
            m_is_normal = is_normal;
		}

		public override string GetId() 
        {
            // Concatenates the parts with no separator, and a null part adds nothing. Different
            // splits can therefore collide: title "AB" with payout "C" and title "A" with payout
            // "BC" both give "ABC". Entries without a second goal use only the title plus the
            // payout.
            string id = m_title + m_payout + m_goal_1;
            return id; 
        }

		public override string GetTitle() { return m_title; }
        public override string GetSubHeading() { return m_payout; }
        public override string GetLabel() { return m_race_goal; }
        public override string GetLabel2() { return m_goal_1; }
        public override string GetLabel5() { return m_top_title; }

        /// <summary>
        /// GetInt and GetInt2 are the race goal's task and completed counts; GetInt3 and GetInt4
        /// are the same pair for the second goal.
        /// </summary>
        public override int GetInt() { return m_race_tasks; }
        public override int GetInt2() { return m_race_completed; }
        public override int GetInt3() { return m_goal_1_tasks; }
        public override int GetInt4() { return m_goal_1_completed; }

        public override bool GetBool() { return m_is_normal; }

		// Data Members
		string m_title;
        string m_top_title;
		string m_race_goal;
        string m_goal_1;
        string m_payout;
        int m_race_tasks;
        int m_race_completed;
        int m_goal_1_tasks;
        int m_goal_1_completed;
        bool m_is_normal;
	}
}
