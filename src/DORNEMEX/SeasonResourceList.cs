/*
 * Asset type for a list of SeasonInfo resources keyed by SeasonId, creatable from Unity's asset
 * menu.
 */
using System;

namespace DORNEMEX
{
	[Serializable, UnityEngine.CreateAssetMenu(fileName = "New Season List.asset", menuName = "DORNEMEX/Season List")]
	public class SeasonResourceList : IdResourceList<SeasonInfo, ISeasonInfo, SeasonId>
	{
	}
}
