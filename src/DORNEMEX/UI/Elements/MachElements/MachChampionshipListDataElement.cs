using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	/// <summary>
	/// MachChampionshipListDataElement
	/// List Data Element used to the select championships for players to engage in.
	/// These data elements are used in the new Campaign hub, organizing the championsip types with a vertical list.
	/// </summary>
	public class MachChampionshipListDataElement : AMachListDataElement
	{
		/// <summary>
		/// The base constructor runs with its own defaults for the enabled, selectable and visible
		/// flags.
		/// </summary>
		public MachChampionshipListDataElement(string title, bool small_top_box, int place, int race_count, int race_total, Sprite image, Sprite background, string id)
		{
			init(title, small_top_box, place, race_count, race_total, image, background, id);
		}

		void init(string title, bool small_top_box, int place, int race_count, int race_total, Sprite image, Sprite background, string id)
		{
			m_title = title;
			m_small_top_box = small_top_box;
			m_place = place;
			m_race_count = race_count;
			m_race_total = race_total;
			m_image = image;
			m_back_image = background;
			m_id = id;
		}
		public override string GetId() { return m_id; }
		public override string GetTitle() { return m_title; }
		/// <summary>
		/// Int slots: GetInt is the place, GetInt2 is races done and GetInt3 is the race total, for
		/// example 3 and 8 for "3/8".
		/// </summary>
		public override int GetInt() { return m_place; }
        public override int GetInt2() { return m_race_count; }
        public override int GetInt3() { return m_race_total; }

		public override Sprite GetImage() { return m_image; }
		public override Sprite GetImage2() { return m_back_image; }
		/// <summary>
		/// The flag asks for the smaller top box layout.
		/// </summary>
		public override bool GetBool() { return m_small_top_box; }

        // Data Members
		string m_id;
		string m_title;
		bool m_small_top_box;
		int m_place;
        int m_race_count;
        int m_race_total;
		Sprite m_image;
		Sprite m_back_image;
	}
}
