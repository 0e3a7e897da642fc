/*
 * Pairs one loaded scenario with its unlocked flag; both start empty.
 */
using UnityEngine;

internal class ScenarioDefinition
{
	public bool unlocked = false;
	public DORNEMEXScenario scenario = null;
}
