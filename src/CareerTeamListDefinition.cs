/*
 * Designer-made asset that holds the truck, xfinity and cup team lists and exposes each one as
 * ITeamList; there is no dirt list.
 */
using UnityEngine;

[CreateAssetMenu(fileName="New Career Team List Definition.asset", menuName="DORNEMEX/Career Team List Definition")]
public class CareerTeamListDefinition : ScriptableObject
{
	[SerializeField]
	private DORNEMEX.TeamList m_truck_team_list;

	[SerializeField]
	private DORNEMEX.TeamList m_xfinity_team_list;

	[SerializeField]
	private DORNEMEX.TeamList m_cup_team_list;


	public DORNEMEX.ITeamList truckTeamList { get { return m_truck_team_list; } }
	public DORNEMEX.ITeamList xfinityTeamList { get { return m_xfinity_team_list; } }
	public DORNEMEX.ITeamList cupTeamList { get { return m_cup_team_list; } }

}
