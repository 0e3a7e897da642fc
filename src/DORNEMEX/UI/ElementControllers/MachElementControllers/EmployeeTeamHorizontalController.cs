/*
 * Horizontal list of EmployeeCard_Team cards over employee card data. Its Initialize override
 * forwards its arguments unchanged to the base, so setup is the base controller's.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class EmployeeTeamHorizontalController : MachHorizontalListController<EmployeeCardDataElement, EmployeeCard_Team> {

        [SerializeField] TextMeshProUGUI m_applicant_count_title;

		public override void Initialize(List<EmployeeCardDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system) {
			base.Initialize(data_els, starting_id, anim_system);
		}

	}
}
