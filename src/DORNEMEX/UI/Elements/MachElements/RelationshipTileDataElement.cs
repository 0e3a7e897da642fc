/*
 * Holds the data for one relationship tile and serves it through the list-data getters. The driver
 * name is the title, the headshot is the first image, the car-number sprite is the second image,
 * and the relation score is GetInt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements.MachElements
{
	public class RelationshipTileDataElement : AMachListDataElement
	{
		private Sprite m_car_num;
		private Sprite m_head_shot;
		private string m_driver_name;
		private int m_relation_score;

		/// <summary>
		/// Leaves the enabled, selectable and visible flags to the base constructor's defaults; the
		/// other overload passes them explicitly.
		/// </summary>
		public RelationshipTileDataElement(string driver_name, Sprite head_shot, Sprite car_num, int relation_score) : base()
		{
			m_head_shot = head_shot;
			m_car_num = car_num;
			m_driver_name = driver_name;
			m_relation_score = relation_score;
		}

		public RelationshipTileDataElement(string driver_name, Sprite head_shot, Sprite car_num, int relation_score, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
		{
			m_head_shot = head_shot;
			m_car_num = car_num;
			m_driver_name = driver_name;
			m_relation_score = relation_score;
		}

		/// <summary>
		/// The score is part of the id, so "DRIVER" with 42 gives "DRIVER42", and a score change
		/// gives a new id.
		/// </summary>
		public override string GetId()
		{
			return m_driver_name + m_relation_score.ToString();
		}

		public override string GetTitle()
		{
			return m_driver_name;
		}

		public override Sprite GetImage()
		{
			return m_head_shot;
		}

		public override Sprite GetImage2()
		{
			return m_car_num;
		}

		public override int GetInt()
		{
			return m_relation_score;
		}
	}
}
