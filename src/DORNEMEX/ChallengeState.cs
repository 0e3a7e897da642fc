using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility.MemCard;
using NMGIEngineCore;


namespace DORNEMEX
{
namespace GameState
{

/// <summary>
/// Owns a ScenarioManager and exposes it through a nested game state that holds the same instance.
/// Resets and loads done here are therefore seen through gameState.
/// </summary>
public class ChallengeState : IMemCardSavable
{
	private const int MEMCARD_VERSION = 0;

	private ScenarioManager m_scenario_manager = null;
	private ChallengeGameState m_game_state = null;


	public ChallengeState()
	{
		m_scenario_manager = new ScenarioManager();
		// Must receive the same manager that is saved and reset below.
		m_game_state = new ChallengeGameState(m_scenario_manager);
		MemCardSystem.RegisterSavable("ChallengeState", MEMCARD_VERSION, 0, this);
	}


	public IGameState gameState 
	{
		get
		{
			return m_game_state;
		}
	}


	////////////////////////////////

	private class ChallengeGameState : BaseGameState
	{
		private ScenarioManager m_scenario_mgr;
		private IGameDataProvider m_gamedata_provider;


		public ChallengeGameState(ScenarioManager sm)
		: base()
		{
			SetGameStatePolicy(make_challenge_policy());
			m_scenario_mgr = sm;
			// The persona list is read once here; the provider keeps what GetPersonaList returned
			// at construction.
			m_gamedata_provider = new BaseGameDataProviderWithCustomPersonaList(sm.GetPersonaList());
		}


		private static GameStatePolicy make_challenge_policy()
		{
			GameStatePolicy policy = new GameStatePolicy();

			policy.shouldAdjustSpeedRatingBasedOnUpgrades = false;
			policy.canRecordFirstTrackRating = true;

			policy.shouldPlayRaceIntroMovie = false;
			policy.shouldPlayRaceIntro = false;
			policy.allowRaceStories = false;

			// Fixed value; unlike career and championship, this state never refreshes pqrSetting
			// from player settings.
			policy.pqrSetting = Settings.PQRSetting.RACE_ONLY;

			policy.shouldSaveRaceResults = false;
			policy.shouldUseDefaultLoadingScreen = true;

			return policy;
		}


		// ----------------------------------------------------------------

		public override IScenarioManager GetScenarioManager()
		{
			return m_scenario_mgr;
		}


		public override IGameDataProvider GetGameDataProvider()
		{
			return m_gamedata_provider;
		}


		/// <summary>
		/// The scenario manager doubles as the selected-drivers source.
		/// </summary>
		public override ISelectedDrivers GetSelectedDrivers()
		{
			return m_scenario_mgr;
		}


		public override List<CarEntry> MakeCarList()
		{
			return m_scenario_mgr.MakeParticipantList();
		}


		public override string GetAnalyticsName()
		{
			return "challenge";
		}
	}


	////////////////////////////////

	[System.Serializable]
	private class ChallengeStateSaveable
	{
		public object scenarioManagerData;
	}


	////////////////////////////////

	void IMemCardSavable.ResetSaveDataGameYearAgnostic()
	{
		// Nothing.
	}


	////////////////////////////////

	void IMemCardSavable.ResetSaveDataGameYearDependent()
	{
		m_scenario_manager.Reset();
	}


	////////////////////////////////

	object IMemCardSavable.GetSaveDataGameYearAgnostic()
	{
		return null;
	}


	////////////////////////////////

	object IMemCardSavable.GetSaveDataGameYearDependent()
	{
		ChallengeStateSaveable ss = new ChallengeStateSaveable();

		ss.scenarioManagerData = m_scenario_manager.GetSaveData();

		return ss;
	}


	////////////////////////////////

	// Do NOT modify the current instance unless all data can be loaded without error.
	// This means first checking it all into local variables and then only checking it in to the current instance if all loads succeeded.
	bool IMemCardSavable.NotifyLoadGameYearAgnostic(object o)
	{
		return true;
	}


	////////////////////////////////

	// Do NOT modify the current instance unless all data can be loaded without error.
	// This means first checking it all into local variables and then only checking it in to the current instance if all loads succeeded.
	// Note: specific data validation work doesn't belong here; it belongs in SaveSystem.
	bool IMemCardSavable.NotifyLoadGameYearDependent(object data)
	{
		// The as-cast turns both null and a wrong type into a failed load.
		ChallengeStateSaveable cd = data as ChallengeStateSaveable;
		if (cd == null)
		{
			return false;
		}

		if (!m_scenario_manager.NotifyLoad(cd.scenarioManagerData))
		{
			return false;
		}

		return true;
	}
}

} // GameState namespace
} // DORNEMEX namespace
