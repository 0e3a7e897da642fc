/*
 * Describes one past competition for a list: title, date range, rank image, rank place and race
 * time. The index constructor builds an empty placeholder whose id still differs per index.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class PrevCompetitionDataElement : AMachListDataElement
	{
		private string	m_title;
		private string	m_date_range;
		private Sprite	m_rank_image;
		private int		m_rank_place;
		private string	m_race_time;

		//===============================================================
		public PrevCompetitionDataElement( string title, string date_range, Sprite rank_logo, int rank_place, string race_time )
		{
			init( title, date_range, rank_logo, rank_place, race_time );
		}

		//===============================================================
		public PrevCompetitionDataElement( int index )
		{
			// The placeholder stores the index as its rank place, so index 7 gets the id "07"
			// while every text field is empty and the image null.
			init( string.Empty, string.Empty, null, index, string.Empty );
		}

		//===============================================================
		private void init( string title, string date_range, Sprite rank_logo, int rank_place, string race_time )
		{
			m_title			= title;
			m_date_range	= date_range;
			m_rank_image	= rank_logo;
			m_rank_place	= rank_place;
			m_race_time		= race_time;
		}

		//===============================================================
		public override string GetId()
		{
			// Format "00" pads the place to at least two digits: "Spring Cup" with place 3 gives
			// "Spring Cup03", place 12 gives "12", and -1 gives "-01".
			return m_title + m_rank_place.ToString( "00" );
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_title;
		}

		//===============================================================
		public override string GetSubHeading()
		{
			return m_date_range;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			return m_rank_image;
		}

		//===============================================================
		public override int GetInt()
		{
			return m_rank_place;
		}

		//===============================================================
		public override string GetLabel()
		{
			// The race time is served as the label.
			return m_race_time;
		}

	}
}
