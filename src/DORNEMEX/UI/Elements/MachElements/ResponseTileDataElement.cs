/*
 * Holds the data for one response tile: an int id, a driver name as title, a headshot image and a
 * team name as subheading. As in the other data elements, one constructor keeps the base defaults
 * and the other passes explicit flags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements.MachElements
{
	public class ResponseTileDataElement : AMachListDataElement
	{
		private int m_id;
		private Sprite m_head_shot;
		private string m_driver_name;
		private string m_team_name;

		public ResponseTileDataElement(int id, string driver_name, Sprite head_shot, string team_name) : base()
		{
			m_id = id;
			m_head_shot = head_shot;
			m_driver_name = driver_name;
			m_team_name = team_name;
		}

		public ResponseTileDataElement(int id, string driver_name, Sprite head_shot, string team_name, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
		{
			m_id = id;
			m_head_shot = head_shot;
			m_driver_name = driver_name;
			m_team_name = team_name;
		}

		/// <summary>
		/// Joins the three parts with no separator: id 7, "DRIVER" and "TEAM" give "7DRIVERTEAM".
		/// </summary>
		public override string GetId()
		{
			return m_id.ToString() + m_driver_name + m_team_name;
		}

		public override string GetTitle()
		{
			return m_driver_name;
		}

		public override Sprite GetImage()
		{
			return m_head_shot;
		}

		public override string GetSubHeading()
		{
			return m_team_name;
		}
	}
}
