/*
 * Custom team logo list: a resource-list asset of CustomTeamLogo entries, and a runtime wrapper
 * that exposes them by id as ICustomTeamLogo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DORNEMEX;

namespace DORNEMEX
{
    public class CustomTeamLogoList : IdDataList< CustomTeamLogoResourceList, CustomTeamLogo, ICustomTeamLogo, CustomTeamLogoId >, ICustomTeamLogoList
	{
        public CustomTeamLogoList( CustomTeamLogoResourceList ctlrl ) : base( ctlrl ) { }
    }

	[Serializable]
	[CreateAssetMenu(fileName="New Custom Team Logo List.asset", menuName="DORNEMEX/Custom Team Logo List")]
	public class CustomTeamLogoResourceList : IdResourceList< CustomTeamLogo, ICustomTeamLogo, CustomTeamLogoId > {}
}
