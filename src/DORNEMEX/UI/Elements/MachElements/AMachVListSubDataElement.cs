/*
 * Keeps a fixed list of labelled choice nodes and an index into it, so one list entry can step
 * through options. Increment and Decrement move the index without wrapping, and GetLabel and
 * GetPayload read the node at that index. The choice count is captured when init runs, and a
 * selected id given to a constructor picks the starting node. Setting a payload directly is
 * blocked, because the payload always comes from the selected node.
 */
using System.Collections.Generic;


namespace DORNEMEX.UI.Elements.MachElements
{
    /// <summary>
    /// A basic selector that controls being able to select a label given a 
    /// list of labels from a list of MachListSubDataElements.
    /// </summary>
    public abstract class AMachVListSubDataElement : AMachListDataElement, IMachVListControllable
    {
        protected string m_id = null;


        protected string m_title = null;


        /// <summary>
        /// Stays -1 unless the int_value constructor is used.
        /// </summary>
        protected int m_int_value = -1;


        /// <summary>
        /// Index into m_values, kept between 0 and m_max_count - 1 by Increment and Decrement.
        /// </summary>
        protected int m_selected_idx;


        /// <summary>
        /// Copied from m_values.Count in init, so nodes added to or removed from the list later are
        /// not counted.
        /// </summary>
        protected int m_max_count;


        protected List<MachVListBasicControlNode> m_values = null;


        /// <summary>
        /// Leaves m_values null and the count 0, so a subclass using this constructor must call
        /// init before any label or payload is read.
        /// </summary>
        public AMachVListSubDataElement() { }

        public AMachVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            init(id, title, -1, values, true, true, true, selected_id);
        }

        public AMachVListSubDataElement(string id, string title, int int_value, List<MachVListBasicControlNode> values, string selected_id)
        {
            init(id, title, int_value, values, true, true, true, selected_id);
        }

        public AMachVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values, bool is_enabled, bool is_selectable, bool is_visible, string selected_id)
        {
            init(id, title, -1, values, is_enabled, is_selectable, is_visible, selected_id);
        }

        /// <summary>
        /// Linear search over the first m_max_count nodes, where the first match wins. If no node
        /// has the id, the index keeps its current value, which is 0 for a freshly built element.
        /// </summary>
        protected void set_selected_by_id(string id) 
        { 
            for (int i = 0; i < m_max_count; ++i)
            {
                if (m_values[i].id == id)
                {
                    m_selected_idx = i;
                    break; // You should never have identical Ids at the same level, so we can bail here
                }
            }
        }


        /// <summary>
        /// Sets the state flags directly, replacing the all-true defaults from the base
        /// constructor. A null selected_id selects the first node. m_values must not be null,
        /// because its Count is read.
        /// </summary>
        protected void init(string id, string title, int int_value, List<MachVListBasicControlNode> values, bool is_enabled, bool is_selectable, bool is_visible, string selected_id)
        {
            m_id = id;
            m_title = title;
            m_int_value = int_value;
            m_values = values;
            m_is_enabled = is_enabled;
            m_is_selectable = is_selectable;
            m_is_visible = is_visible;
            m_max_count = m_values.Count;
            if (selected_id != null) {
                set_selected_by_id(selected_id);
            } else {
                m_selected_idx = 0;
            }
        }


        #region  IMachVListControllable

        /// <summary>
        /// Example: with three nodes and the index at 2, Increment returns false and leaves it at
        /// 2; Decrement then moves it to 1 and returns true.
        /// </summary>
        public virtual bool Decrement()
        {
            bool did_decrement = false;

            if (m_selected_idx > 0)
            {
                m_selected_idx--;
                did_decrement = true;
            }

            return did_decrement;
        }


        public virtual bool Increment()
        {
            bool did_increment = false;

            if (m_selected_idx < (m_max_count - 1))
            {
                m_selected_idx++;
                did_increment = true;
            }

            return did_increment;
        }


        public virtual void SetTitle(string title)
        {
            m_title = title;
        }

        public virtual void SetSelectedById(string id)
        {
            set_selected_by_id(id);
        }

        /// <summary>
        /// With an empty list this compares 0 with -1 and returns false, while IsAtLowEdge returns
        /// true.
        /// </summary>
        public virtual bool IsAtHighEdge()
        {
            return (m_selected_idx == (m_max_count - 1));
        }


        public virtual bool IsAtLowEdge()
        {
            return (m_selected_idx == 0);
        }


        /// <summary>
        /// The choice count comes only from the list given to init.
        /// </summary>
        public virtual void SetNumberOfChoices(int max_choices)
        {
            // Deliberately blank
        }


        public virtual int GetCurrentNumberOfChoices()
        {
            return m_max_count;
        }


        /// <summary>
        /// No snapshot is kept, so ChangedFromSnapshot always reports no change.
        /// </summary>
        public virtual void SaveSnapshot()
        {
            // Deliberately blank
        }


        public virtual bool ChangedFromSnapshot()
        {
            return false;
        }

        #endregion  // IMachVListControllable



        #region AMachListDataElement

        public override string GetId()
        {
            return m_id;
        }


        public override string GetTitle()
        {
            return m_title;
        }


        /// <summary>
        /// Reads the node at the current index, so an empty list throws here.
        /// </summary>
        public override string GetLabel()
        {
            return m_values[m_selected_idx].label;
        }


        public override void SetPayload<TPayload>(TPayload payload)
        {
           // Deliberately blank. We want to block setting the payload for list control data elements 
        }


        /// <summary>
        /// Casts the selected node's payload; a mismatched type raises InvalidCastException.
        /// </summary>
        public override TPayload GetPayload<TPayload>()
        {
            TPayload payload = (TPayload)m_values[m_selected_idx].payload;
            return payload;
        }
        #endregion  // AMachListDataElement

    }
}
