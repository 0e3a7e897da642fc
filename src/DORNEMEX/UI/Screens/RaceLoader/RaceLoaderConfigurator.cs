/*
 * On Awake, points an additive scene loader at the current event's day track and fills the global
 * options hub with race settings. A net game model marks multiplayer; there, most settings come
 * from the cached lobby info, and AI, tire wear, practice and qualifying take fixed values. In
 * single player, an active scenario replaces the saved track settings. Without one, damage, flags,
 * wear, laps, draft and stages come from saved settings, and competition mode then overrides
 * several of them. Static switch helpers translate settings enums into physics enums.
 */
using DORNEMEX.CarManager;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.TrackData;
using DORNEMEX.Utility.AssetBundles;
using UnityEngine;

namespace DORNEMEX.UI.Screens.RaceLoader
{
	public class RaceLoaderConfigurator : MonoBehaviour
	{
		[SerializeField]
		private AssetBundleAdditiveSceneLoader m_loader;

		/// <summary>
		/// Uses only the day assets. For example, a bundle named X is loaded as "Tracks/X".
		/// </summary>
		private void configure_loader()
		{
			IEventInfo eventInfo = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			m_loader.sceneBundle = "Tracks/" + eventInfo.track.dayAssets.assetBundle;
			m_loader.sceneName = eventInfo.track.dayAssets.sceneName;
		}

		/// <summary>
		/// Practice runs only for the two PRACTICE_ modes; QUALIFY, QUICK_QUALIFY and RACE_ONLY
		/// skip it.
		/// </summary>
		private static bool is_practice_enabled(PQRSetting mode)
		{
			switch (mode)
			{
			case PQRSetting.PRACTICE_QUALIFY:
			case PQRSetting.PRACTICE_QUICK_QUALIFY:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Quick-qualify modes map to classic 2002-style qualifying, full qualify modes to the new
		/// style, and race-only disables qualifying. Any other value falls back to classic.
		/// </summary>
		private static PhysType.QualifyType get_qualify_type(PQRSetting mode)
		{
			switch (mode)
			{
			case PQRSetting.PRACTICE_QUICK_QUALIFY:
			case PQRSetting.QUICK_QUALIFY:
				return PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
			case PQRSetting.PRACTICE_QUALIFY:
			case PQRSetting.QUALIFY:
				return PhysType.QualifyType.QT_NEW_STYLE;
			case PQRSetting.RACE_ONLY:
				return PhysType.QualifyType.QT_DISABLED;
			default:
				return PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
			}
		}

		/// <summary>
		/// LIGHT_DAMAGE maps to DMG_NORMAL. Unlisted values fall back to damage off.
		/// </summary>
		private static PhysType.DamageMode convert_damage_mode(TrackSettingsConfig.DamageSettings ds)
		{
			switch (ds)
			{
			case TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE:
				return PhysType.DamageMode.DMG_NORMAL;
			case TrackSettingsConfig.DamageSettings.NO_DAMAGE:
				return PhysType.DamageMode.DMG_OFF;
			case TrackSettingsConfig.DamageSettings.FULL_DAMAGE:
				return PhysType.DamageMode.DMG_FULL;
			default:
				return PhysType.DamageMode.DMG_OFF;
			}
		}

		/// <summary>
		/// Unlisted flag settings fall back to no flags.
		/// </summary>
		private static PhysType.Rules convert_rules(TrackSettingsConfig.FlagSettingsType fs)
		{
			switch (fs)
			{
			case TrackSettingsConfig.FlagSettingsType.NO_FLAGS:
				return PhysType.Rules.FLAGS_NONE;
			case TrackSettingsConfig.FlagSettingsType.BLACK_FLAGS:
				return PhysType.Rules.FLAGS_BLACK_ONLY;
			case TrackSettingsConfig.FlagSettingsType.ALL_FLAGS:
				return PhysType.Rules.FLAGS_ALL;
			case TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS:
				return PhysType.Rules.FLAGS_ALL_STRICT_YELLOWS;
			case TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_MANUAL:
				return PhysType.Rules.FLAGS_ALL_MANUAL;
			default:
				return PhysType.Rules.FLAGS_NONE;
			}
		}

		/// <summary>
		/// Fetches the player's record for this league and track, passing 0 as the third argument,
		/// and pairs it with the track and event ids.
		/// </summary>
		private static RaceResultsHandler make_race_results_handler(DORNEMEXOptionsHub options_hub)
		{
			IEventInfo eventInfo = options_hub.GetEventInfo();
			TrackId id = eventInfo.track.id;
			LeagueType league = options_hub.GetLeague();
            TrackRecord trackRecord = GSProxy.playerState.GetTrackRecord(league, id, 0);
			return new RaceResultsHandler(id, eventInfo.id, trackRecord);
		}

		/// <summary>
		/// Both setup paths call this first, so every race gets a results handler.
		/// </summary>
		private static void install_shared_options_hub_elements(DORNEMEXOptionsHub options_hub)
		{
			options_hub.SetRaceResultsHandler(make_race_results_handler(options_hub));
		}

		private static void setup_singleplayer_options(DORNEMEXOptionsHub options_hub)
		{
			install_shared_options_hub_elements(options_hub);
			// Read once because it affects both the track-settings branch and the AI pack spread
			// at the end.
			bool competition_mode = CompetitionMode.IsCompetitionModeEnabled();
			// When a scenario is active, none of the damage, flag, wear, lap, draft or stage
			// setters below run. Only the common settings after the branch still apply.
			if (GSProxy.gameState.GetScenarioManager() != null && GSProxy.gameState.GetScenarioManager().GetCurrentScenario() != null)
			{
				options_hub.SetScenario(GSProxy.gameState.GetScenarioManager().GetCurrentScenario());
			}
			else
			{
				TrackSettings.Data trackSettingsData = GSProxy.gameState.GetTrackSettingsData();
				SettingsAddenda.Day3PatchData day3PatchData = GSProxy.playerState.GetSettingsAddenda().GetDay3PatchData();
				PhysType.DamageMode damageMode = convert_damage_mode(trackSettingsData.damage);
				// The damage mode is given to both CarBlender and the hub so the two agree. The
				// competition and multiplayer paths do the same.
				CarBlender.SetDamageMode(damageMode);
				options_hub.SetDamageMode(damageMode);
				options_hub.SetRules(convert_rules(trackSettingsData.flag));
				options_hub.SetWearFactor(trackSettingsData.wearFactor);
				options_hub.SetPlayerTireWear(trackSettingsData.playerTireWear);
				options_hub.SetPlayerTireWearGripFalloff(trackSettingsData.playerTireWearGripFalloff);
				TrackSettingsConfig.RaceLengthInfo raceLengthInfo = TrackSettingsConfig.GetRaceLengthInfo(trackSettingsData.raceLength);
				IEventInfo eventInfo = options_hub.GetEventInfo();
				// The lap count depends on both the race-length setting and the event. The same
				// count feeds the stage configuration, so stage breaks match the race length.
				int lapCountForEvent = raceLengthInfo.GetLapCountForEvent(eventInfo.id);
				options_hub.SetRaceLaps(lapCountForEvent);
				// Superspeedways take their draft factor from a separate field of the day-3 patch
				// data.
				bool is_superspeedway = eventInfo.track.trackType == DORNEMEX.TrackData.TrackType.SUPERSPEEDWAY;
				if (is_superspeedway)
				{
					options_hub.SetDraftInfluenceFactor(day3PatchData.draftFactorSuperSpeedway);
				}
				else
				{
					options_hub.SetDraftInfluenceFactor(day3PatchData.draftFactorOther);
				}
				PhysType.StageConfiguration stageConfiguration;
				if (trackSettingsData.enableStages == TrackSettingsConfig.EnableStagesType.ENABLED)
				{
					stageConfiguration = PhysType.StageConfiguration.CreateFromEventInfo(eventInfo, lapCountForEvent);
				}
				else
				{
					stageConfiguration = PhysType.StageConfiguration.CreateEmpty();
				}
				options_hub.SetStageConfiguration(stageConfiguration);
				// Runs after the saved values are applied, so competition mode replaces them. It
				// sets full damage, faster tire wear and more grip falloff, plus low draft on
				// superspeedways and the lowest draft elsewhere.
				if (competition_mode)
				{
					CarBlender.SetDamageMode(PhysType.DamageMode.DMG_FULL);
					options_hub.SetDamageMode(PhysType.DamageMode.DMG_FULL);
					options_hub.SetPlayerTireWear(PhysType.PlayerTireWear.PTW_FASTER);
					options_hub.SetPlayerTireWearGripFalloff(PhysType.PlayerTireWearGripFalloff.PTG_MORE);
					if (is_superspeedway)
					{
						options_hub.SetDraftInfluenceFactor(PhysType.DraftInfluenceFactor.DIF_LOW);
					}
					else
					{
						options_hub.SetDraftInfluenceFactor(PhysType.DraftInfluenceFactor.DIF_LOWEST);
					}
				}
			}
			// Single player always gets an empty driving-backwards rule; multiplayer uses the
			// lobby's rule.
			options_hub.SetDrivingBackwardsRule(string.Empty);
			options_hub.SetMPTournament(false);
			// Practice and qualifying both come from the policy's PQR setting. For example,
			// PRACTICE_QUICK_QUALIFY enables practice with classic qualifying.
			PQRSetting pqrSetting = GSProxy.gameState.GetGameStatePolicy().pqrSetting;
			options_hub.SetPracticeEnabled(is_practice_enabled(pqrSetting));
			options_hub.SetQualifyType(get_qualify_type(pqrSetting));
			DORNEMEX.GameState.Settings.Data settingsData = GSProxy.playerState.GetSettingsData();
			// Competition mode forces a normal pack spread, while AI fuel use and tire wear still
			// follow the player's settings.
			PhysType.AIPackSpread aiPackSpread = (!competition_mode) ? settingsData.aiPackSpread : PhysType.AIPackSpread.AIPS_NORMAL;
			options_hub.SetMiscellaneousAIOptions(aiPackSpread, settingsData.aiFuelConsumption, settingsData.aiTireWear);
		}

		private static void setup_multiplayer_options(DORNEMEXOptionsHub options_hub)
		{
			install_shared_options_hub_elements(options_hub);
			// is_multiplayer has already confirmed that this model is non-null.
			INetGameModel netGameModel = GSProxy.gameState.GetNetGameModel();
			INetLobby cachedGameInfo = netGameModel.GetCachedGameInfo();
			TrackSettingsConfig.DamageSettings damageMode = cachedGameInfo.damageMode;
			PhysType.DamageMode damageMode2 = convert_damage_mode(damageMode);
			CarBlender.SetDamageMode(damageMode2);
			options_hub.SetDamageMode(damageMode2);
			options_hub.SetRules(convert_rules(cachedGameInfo.flagSetting));
			options_hub.SetWearFactor(cachedGameInfo.wearFactor);
			options_hub.SetDraftInfluenceFactor(cachedGameInfo.draftInfluence);
			options_hub.SetRaceLaps(cachedGameInfo.numLaps);
			options_hub.SetDrivingBackwardsRule(cachedGameInfo.drivingBackwardsRule);
			// A tournament is flagged whenever the lobby's class is anything other than Invalid.
			options_hub.SetMPTournament(cachedGameInfo.tournamentClass != TournamentClass.Invalid);
			options_hub.SetStageConfiguration(cachedGameInfo.stageCfg);
			// In multiplayer, the AI options and the player's tire wear and grip falloff are fixed
			// at normal, and practice and qualifying are turned off.
			options_hub.SetMiscellaneousAIOptions(PhysType.AIPackSpread.AIPS_NORMAL, PhysType.AIFuelConsumption.AFC_NORMAL, PhysType.AITireWear.ATW_NORMAL);
			options_hub.SetPlayerTireWear(PhysType.PlayerTireWear.PTW_NORMAL);
			options_hub.SetPlayerTireWearGripFalloff(PhysType.PlayerTireWearGripFalloff.PTG_NORMAL);
			options_hub.SetPracticeEnabled(false);
			options_hub.SetQualifyType(PhysType.QualifyType.QT_DISABLED);
		}

		private static bool is_multiplayer()
		{
			// The presence of a net game model is the only multiplayer test.
			return GSProxy.gameState.GetNetGameModel() != null;
		}

		private static void setup_options_hub()
		{
			DORNEMEXOptionsHub global = DORNEMEXOptionsHub.GetGlobal();
			if (is_multiplayer())
			{
				setup_multiplayer_options(global);
			}
			else
			{
				setup_singleplayer_options(global);
			}
		}

		/// <summary>
		/// Both steps run in Awake, before Start is called on objects loaded together with this
		/// one.
		/// </summary>
		private void Awake()
		{
			configure_loader();
			setup_options_hub();
		}
	}
}
