/*
 * Horizontal list of hireable employee cards that writes the applicant count into its title before
 * the base Initialize runs.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class HireableEmployeeHorizontalListController : MachHorizontalListController<EmployeeCardDataElement, EmployeeCard_Hireable> {

		[SerializeField] TextMeshProUGUI m_applicant_count_title;


		public override void Initialize(List<EmployeeCardDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system) {

			// Formats the count with group separators for the current culture, e.g. 1234 gives
			// "1,234 APPLICANTS".
			m_applicant_count_title.text = string.Format("{0} {1}", data_els.Count.ToString("N0"), "APPLICANTS");

			base.Initialize(data_els, starting_id, anim_system);
		}


	}
}
