/*
 * Designer-made asset that holds one season definition for each of the four leagues and hands them
 * out as ISeasonInfo, either by property or by league type.
 */
using UnityEngine;
using System;
using DORNEMEX;

[Serializable]
[CreateAssetMenu(fileName="New Career Definition.asset", menuName="DORNEMEX/Career Season Definition")]
public class CareerSeasonDefinition : ScriptableObject
{
	[SerializeField]
	private SeasonInfo m_dirt_regulation;

	[SerializeField]
	private SeasonInfo m_truck_regulation;

	[SerializeField]
	private SeasonInfo m_xfinity_regulation;

	[SerializeField]
	private SeasonInfo m_cup_regulation;


	// Season info.
	//
	public ISeasonInfo dirtRegulation { get { return m_dirt_regulation; } }
	public ISeasonInfo truckRegulation { get { return m_truck_regulation; } }
	public ISeasonInfo xfinityRegulation { get { return m_xfinity_regulation; } }
	public ISeasonInfo cupRegulation { get { return m_cup_regulation; } }

	/// <summary>
	/// Any league value not listed here falls back to the cup season, so callers never get a
	/// different season for an unrecognised league.
	/// </summary>
	public ISeasonInfo GetByLeague( LeagueType league )
	{
		switch( league )
		{
		case LeagueType.CUP:
			return m_cup_regulation;

		case LeagueType.DIRT:
			return m_dirt_regulation;

		case LeagueType.TRUCK:
			return m_truck_regulation;

		case LeagueType.XFINITY:
			return m_xfinity_regulation;

		default:
			return m_cup_regulation;
		}
	}

}
