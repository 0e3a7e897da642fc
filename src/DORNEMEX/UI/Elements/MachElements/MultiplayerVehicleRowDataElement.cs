/*
 * Holds a driver's name, car number sprite and league logo for one row of a multiplayer vehicle
 * list. The name serves as both title and id.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MultiplayerVehicleRowDataElement : AMachListDataElement
	{
		private string m_driver_name;
		private Sprite m_driver_car_num;
		private Sprite m_league_logo;

		//===============================================================
		public MultiplayerVehicleRowDataElement( string driver_name, Sprite car_num, Sprite league_logo )
		{
			init( driver_name, car_num, league_logo );
		}

		//===============================================================
		public MultiplayerVehicleRowDataElement( string driver_name, Sprite car_num, Sprite league_logo
		                                       , bool is_enabled, bool is_selectable, bool is_visible )
			:base( is_enabled, is_selectable, is_visible )
		{
			init( driver_name, car_num, league_logo );
		}

		//===============================================================
		private void init( string driver_name, Sprite car_num, Sprite league_logo )
		{
			m_driver_name		= driver_name;
			m_driver_car_num	= car_num ;
			m_league_logo		= league_logo;
		}

		//===============================================================
		public override string GetId()
		{
			// The id is just the driver name, so two rows with the same name share an id. A null
			// name throws on ToString.
			return m_driver_name.ToString();
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_driver_name;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			// The image order is the reverse of the constructor's arguments: GetImage is the
			// league logo and GetImage2 the car number.
			return m_league_logo;
		}

		//===============================================================
		public override Sprite GetImage2()
		{
			return m_driver_car_num;
		}
	}
}
