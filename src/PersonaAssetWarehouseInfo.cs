/*
 * One serialized entry of the master persona map. It names the persona and its league, the bundle
 * file inside the persona folder, and the names of the headshot, team logo and car number sprites
 * inside that bundle. Fields are exposed only through getters, so their values come only from
 * deserialized data.
 */
using System;
using UnityEngine;

/// ---------------------------------------------------------------------------
/// Name:  PersonaAssetWarehouseInfo
/// Notes: container class for Serialization into asset bundles for
///		   the generic InAPP and GameProject infrastructure
/// ---------------------------------------------------------------------------
[Serializable]
public class PersonaAssetWarehouseInfo
{
	[SerializeField]
	private PersonaId	 m_id;

	[SerializeField]
	private	DORNEMEX.LeagueType m_league;

	[SerializeField]
	private string	 m_bundle_name;

	[SerializeField]
	private string	 m_headshot_name;

	[SerializeField]
	private string	 m_team_logo_name;

	[SerializeField]
	private string	 m_car_number_name;
	
	public PersonaAssetWarehouseInfo()
	{
	}

	public PersonaId id
	{
		get
		{
			return m_id;
		}
	}

	public DORNEMEX.LeagueType league
	{
		get
		{
			return m_league;
		}
	}

	public string bundleName
	{
		get
		{
			return m_bundle_name;
		}
	}

	public string headshotName
	{
		get
		{
			return m_headshot_name;
		}
	}

	public string teamLogoName
	{
		get
		{
			return m_team_logo_name;
		}
	}

	public string carNumberName
	{
		get
		{
			return m_car_number_name;
		}
	}
}
