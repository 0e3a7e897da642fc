/*
 * String-keyed identifier type for scenario packs, built on BaseIdType with no extra members.
 */
using UnityEngine;
using DORNEMEX;

[System.Serializable]
public class ScenarioPackId : BaseIdType<string, ScenarioPackId>
{
	public ScenarioPackId()
	{
	}
}
