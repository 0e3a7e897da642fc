/*
 * Base for list entries that a menu button reads through IMachMenuButtonDisplayable. Every label,
 * image, bool and int getter returns a neutral default, so each concrete element overrides only
 * the slots its row uses. Besides the payload from AMachDataElement, it keeps four state flags.
 * The constructors set enabled, selectable and visible, while the blank-line flag starts false and
 * changes only through its setter. The flag setters and Is... queries are explicit interface
 * members, so callers reach them only through an IMachMenuButtonDisplayable reference.
 */
using UnityEngine;
using DORNEMEX.GameState;


namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachListDataElement : AMachDataElement, IMachMenuButtonDisplayable
    {
        /// <summary>
        /// True unless a constructor or SetIsEnabled says otherwise; buttons such as
        /// ContractSlotButton choose their disabled look from it.
        /// </summary>
        protected bool m_is_enabled;


        protected bool m_is_selectable;


        protected bool m_is_visible;


        /// <summary>
        /// No constructor sets this, so it stays false until SetIsBlankLine is called through the
        /// interface.
        /// </summary>
        protected bool m_is_blank_line;


        /// <summary>
        /// Default entries are enabled, selectable and visible.
        /// </summary>
        protected AMachListDataElement() : base()
        {
            init( true, true, true );
        }


        /// <summary>
        /// Lets a subclass start an entry disabled, unselectable or hidden.
        /// </summary>
        protected AMachListDataElement( bool is_enabled, bool is_selectable, bool is_visible )
        {
            init( is_enabled, is_selectable, is_visible );
        }


        private void init( bool is_enabled, bool is_selectable, bool is_visible )
        {
            m_is_enabled = is_enabled;
            m_is_selectable = is_selectable;
            m_is_visible = is_visible;
        }


        #region IMachMenuButtonDisplayable

        /// <summary>
        /// The only member a subclass must supply; each one builds its id from its own fields.
        /// </summary>
        public abstract string GetId();

        /// <summary>
        /// Label, title and sub-heading defaults are empty strings, not null, so slots a subclass
        /// does not override give empty text.
        /// </summary>
        public virtual string GetLabel()
        {
            return string.Empty;
        }


        public virtual string GetLabel2()
        {
            return string.Empty;
        }


        public virtual string GetLabel3()
        {
            return string.Empty;
        }


        public virtual string GetLabel4()
        {
            return string.Empty;
        }


        public virtual string GetLabel5()
        {
            return string.Empty;
        }


        /// <summary>
        /// Defaults to 1.0, not 0.
        /// </summary>
        public virtual float GetFloatValue()
        {
            return 1.0f;
        }


        public virtual string GetTitle()
        {
            return string.Empty;
        }


        public virtual string GetSubHeading()
        {
            return string.Empty;
        }


        /// <summary>
        /// Image getters default to null, meaning no sprite.
        /// </summary>
        public virtual Sprite GetImage()
        {
            return null;
        }


        public virtual Sprite GetImage2()
        {
            return null;
        }
        

        /// <summary>
        /// All eleven bool slots default to false; each subclass gives its own meaning to the ones
        /// it overrides.
        /// </summary>
        public virtual bool GetBool()
        {
            return false;
        }


        public virtual bool GetBool2()
        {
            return false;
        }


        public virtual bool GetBool3()
        {
            return false;
        }


        public virtual bool GetBool4()
        {
            return false;
        }


        public virtual bool GetBool5()
        {
            return false;
        }


        public virtual bool GetBool6()
        {
            return false;
        }


        public virtual bool GetBool7()
        {
            return false;
        }


        public virtual bool GetBool8()
        {
            return false;
        }


        public virtual bool GetBool9()
        {
            return false;
        }


        public virtual bool GetBool10()
        {
            return false;
        }


        public virtual bool GetBool11()
        {
            return false;
        }


        /// <summary>
        /// Defaults to white.
        /// </summary>
        public virtual Color GetColor()
        {
            return Color.white;
        }


        /// <summary>
        /// All ten int slots default to 0.
        /// </summary>
        public virtual int GetInt()
        {
            return 0;
        }


        public virtual int GetInt2()
        {
            return 0;
        }


        public virtual int GetInt3()
        {
            return 0;
        }


        public virtual int GetInt4()
        {
            return 0;
        }


        public virtual int GetInt5()
        {
            return 0;
        }


        public virtual int GetInt6()
        {
            return 0;
        }


        public virtual int GetInt7()
        {
            return 0;
        }


        public virtual int GetInt8()
        {
            return 0;
        }


        public virtual int GetInt9()
        {
            return 0;
        }


        public virtual int GetInt10()
        {
            return 0;
        }


        /// <summary>
        /// Returns a default-constructed TeamId rather than null.
        /// </summary>
        public virtual TeamId GetTeamId()
        {
            return new TeamId();
        }


        /// <summary>
        /// The season-progress, work-plan and employee getters default to null. Only subclasses
        /// that carry such data override them, such as ChassisWorkHorizontalDataElement and
        /// ChassisSlotListDataElement.
        /// </summary>
        public virtual ISeasonProgress GetSeasonProgress()
        {
            return null;
        }

        public virtual ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return null;
        }

        public virtual ChassisWorkPlanDisplay GetWorkPlanDisplay()
        {
            return null;
        }

        public virtual EmployeeDisplay GetEmployeeDisplay()
        {
            return null;
        }
        #endregion // IMachMenuButtonDisplayable



        #region IMachMenuButtonDisplayable

        /// <summary>
        /// Lets a list change an entry's state after construction; these setters write the same
        /// fields the constructors fill.
        /// </summary>
        void IMachMenuButtonDisplayable.SetIsEnabled(bool is_enabled)
        {
            m_is_enabled = is_enabled;
        }


        void IMachMenuButtonDisplayable.SetIsSelectable(bool is_selectable)
        {
            m_is_selectable = is_selectable;
        }


        void IMachMenuButtonDisplayable.SetIsVisible(bool is_visible)
        {
            m_is_visible = is_visible;
        }


        void IMachMenuButtonDisplayable.SetIsBlankLine(bool is_blank_line)
        {
            m_is_blank_line = is_blank_line;
        }


        bool IMachMenuButtonDisplayable.IsEnabled()
        {
            return m_is_enabled;
        }


        bool IMachMenuButtonDisplayable.IsSelectable()
        {
            return m_is_selectable;
        }


        bool IMachMenuButtonDisplayable.IsVisible()
        {
            return m_is_visible;
        }


        bool IMachMenuButtonDisplayable.IsBlankLine()
        {
            return m_is_blank_line;
        }

        #endregion // IMachMenuButtonDisplayable
    }
}
