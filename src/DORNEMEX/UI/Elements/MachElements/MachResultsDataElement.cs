/*
 * Stores one row of a results or standings table: driver, position or requirements, point columns,
 * a number logo and a player flag. Six constructors funnel into two init overloads. The five-value
 * init serves requirement rows and position/points rows and clears label2, label3 and both bar
 * flags. The nine-value init serves championship rows. Constructors that take
 * enabled/selectable/visible pass them to the base class; the others use its default constructor.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MachResultsDataElement : AMachListDataElement
	{
		private string m_title;
		private string m_sub_heading;
		private string m_label;
		private string m_label2;
		private string m_label3;
		private Sprite m_image;
		/// <summary>
		/// Holds the is_player argument that every constructor takes, and is returned by GetBool.
		/// </summary>
		private bool m_bool;
		/// <summary>
		/// The red and green bar flags can only become true through the nine-argument championship
		/// constructor; every other constructor stores false.
		/// </summary>
		private bool m_is_red_bar;
		private bool m_is_green_bar;

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string requirements
		                             , Sprite number_logo
		                             , bool is_player ){
			// Requirement rows pass null as the label, so GetLabel returns null. String.Format
			// renders null as empty, so driver "A" with requirements "R" gets the id "A.R..".
			init( driver, requirements, null, number_logo, is_player );
		}

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string requirements
		                             , Sprite number_logo
		                             , bool is_player
		                             , bool is_enabled, bool is_selectable, bool is_visible )
			:base( is_enabled, is_selectable, is_visible )
		{
			// Same layout as the constructor above, but the enabled, selectable and visible flags
			// go to the base class instead of its defaults.
			init( driver, requirements, null, number_logo, is_player );
		}

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string position
		                             , string points
		                             , Sprite number_logo
		                             , bool is_player
		                             , bool is_enabled, bool is_selectable, bool is_visible )
			:base( is_enabled, is_selectable, is_visible )
		{
			// Position becomes the sub heading and points become the label, so for driver "A" in
			// position "1" with "40" points the id is "A.1.40.".
			init( driver, position, points, number_logo, is_player );
		}

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string position
		                             , string points
		                             , Sprite number_logo
		                             , bool is_player ){
			// Same mapping as the constructor above, with the base class's default flags.
			init( driver, position, points, number_logo, is_player );
		}

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string position
		                             , string championship_points
		                             , string playoff_points
									 , string wins
									 , bool is_red_bar
									 , bool is_green_bar
		                             , Sprite number_logo
		                             , bool is_player ){
			// The only constructor that accepts the red and green bar flags. It has no base call
			// with flags, so the row gets the base class's default flags.
			init( driver
				, position
				, championship_points
				, playoff_points
			    , wins
				, is_red_bar
				, is_green_bar
			    , number_logo
			    , is_player );
		}

		//===============================================================
		public MachResultsDataElement( string driver
		                             , string position
		                             , string championship_points
		                             , string playoff_points
		                             , string wins
		                             , Sprite number_logo
		                             , bool is_player
		                             , bool is_enabled, bool is_selectable, bool is_visible )
			:base( is_enabled, is_selectable, is_visible )
		{
			// Passes false for both bar flags, so championship rows built with explicit base flags
			// never show a coloured bar.
			init( driver, position, championship_points, playoff_points, wins , false, false,
				number_logo, is_player );
		}

		//===============================================================
		private void init(string title
		                , string sub_heading
		                , string label
		                , Sprite image
		                , bool bool_value)
		{
			m_title = title;
			m_sub_heading = sub_heading;
			m_label = label;
			// Every field is written in both init overloads, so the last init call fully defines
			// the row's state.
			m_label2 = null;
			m_label3 = null;
			m_is_red_bar = false;
			m_is_green_bar = false;
			m_image = image;
			m_bool = bool_value;
		}

		//===============================================================
		private void init( string title
		                 , string sub_heading
		                 , string label
		                 , string label2
						 , string label3
						 , bool is_red_bar
						 , bool is_green_bar
						 , Sprite image
						 , bool bool_value)
		{
			m_title = title;
			m_sub_heading = sub_heading;
			m_label = label;
			m_label2 = label2;
			m_label3 = label3;
			m_is_red_bar = is_red_bar;
			m_is_green_bar = is_green_bar;
			m_image = image;
			m_bool = bool_value;
		}

		//===============================================================
		public override string GetId()
		{
			// The id uses title, sub heading, label and label2 but not label3 or the bar flags.
			// Two rows that differ only in wins therefore share an id. For example, "A", "1",
			// "40", "5" gives "A.1.40.5".
			return string.Format("{0}.{1}.{2}.{3}", m_title, m_sub_heading, m_label, m_label2);
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_title;
		}

		//===============================================================
		public override string GetSubHeading()
		{
			return m_sub_heading;
		}

		//===============================================================
		public override string GetLabel()
		{
			return m_label;
		}

		//===============================================================
		public override string GetLabel2()
		{
			return m_label2;
		}

		//===============================================================
		public override string GetLabel3()
		{
			return m_label3;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			return m_image;
		}

		//===============================================================
		public override bool GetBool()
		{
			return m_bool;
		}

		//===============================================================
		public override bool GetBool2()
		{
			return m_is_red_bar;
		}

		//===============================================================
		public override bool GetBool3()
		{
			return m_is_green_bar;
		}

	}
}
