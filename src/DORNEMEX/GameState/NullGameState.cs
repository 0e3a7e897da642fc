using UnityEngine;
using System.Collections.Generic;
using NMGIEngineCore;

namespace DORNEMEX.GameState {
// Meant for test code etc. where we need a game state of some sort, but don't really
// want to do anything with it
public class NullGameState : BaseGameState {
	private QuickRacePersonaList m_persona_list;
	
	/// <summary>
	/// Keeps a driver list only so league changes and driver queries still work.
	/// </summary>
	public NullGameState()
	{
		m_persona_list = new QuickRacePersonaList(1);
	}
	
	/// <summary>
	/// Returns null, not an empty list.
	/// </summary>
	public override List<CarEntry> MakeCarList()
	{
		return null;
	}

	public override string GetAnalyticsName()
	{
		return "null-game-state";
	}

	public override void OnLeagueChanged()
	{
		m_persona_list.OnLeagueChanged();
	}

	public override ISelectedDrivers GetSelectedDrivers()
	{
		return m_persona_list;
	}
}

}
