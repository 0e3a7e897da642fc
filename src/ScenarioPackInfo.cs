/*
 * Inspector-authored description of a scenario pack: its id, display order, name, icon,
 * sponsorship flag and scenario paths, each exposed as a getter-only property.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DORNEMEX;

[CreateAssetMenu( fileName = "ScenarioPackInfo.asset", menuName = "DORNEMEX/ScenarioPackInfo" )]
[Serializable]
public class ScenarioPackInfo : ScriptableObject, IScenarioPackInfo, IIdResourceType<ScenarioPackId>
{
	[SerializeField]
	private ScenarioPackId m_id;
	
	[SerializeField]
	private int m_display_order;

	[SerializeField]
	private string m_name;

	[SerializeField]
	private Sprite m_icon;

	[SerializeField]
	private bool m_is_sponsored;
	
	[SerializeField]
	private List<string> m_scenario_path;

	public ScenarioPackInfo()
	{
	}

	public int displayOrder
	{
		get
		{
			return m_display_order;
		}
	}

	public string packName
	{
		get
		{
			return m_name;
		}
	}

	public Sprite icon
	{
		get
		{
			return m_icon;
		}
	}

	public bool isSponsored
	{
		get
		{
			return m_is_sponsored;
		}
	}

	/// <summary>
	/// Returns the serialized list itself, not a copy, so changes made through it alter the asset's
	/// data.
	/// </summary>
	public List<string> scenarioPaths
	{
		get
		{
			return m_scenario_path;
		}
	}
	
	public ScenarioPackId id
	{
		get
		{
			return m_id;
		}
	}
}
