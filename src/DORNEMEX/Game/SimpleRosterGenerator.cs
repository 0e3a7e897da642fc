/*
 * Builds car rosters from the season progress's participant list by passing each entry's
 * participant id, with a list of ids, to a filter delegate and keeping the entries it approves.
 * The two working interface methods differ only in the filter they pick: one keeps every entry,
 * and the other drops the player's participant id.
 */
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;
using NMGIEngineCore;

namespace DORNEMEX.Game
{
	public class SimpleRosterGenerator : IRosterGenerator
	{
		/// <summary>
		/// A filter returns true to keep the participant.
		/// </summary>
		delegate bool f_Filter(ParticipantId participant, List<ParticipantId> target_participants);

		public SimpleRosterGenerator()
		{

		}

		/// <summary>
		/// The season progress's list order is kept. The filter sees only the participant id and
		/// the list given in filter_personas.
		/// </summary>
		List<CarEntry> create_default_roster(ISeasonProgress season_progress, f_Filter filter, List<ParticipantId> filter_personas)
		{
			List<CarEntry> participants = season_progress.MakeParticipantList();
			List<CarEntry> filtered_participants = new List<CarEntry>();

			for(int i = 0; i < participants.Count; ++i)
            {
				if(filter(participants[i].passport.participant_id, filter_personas))
                {
					filtered_participants.Add(participants[i]);
                }
            }

			return filtered_participants;
		}

		bool filter_include_all_personas(ParticipantId participant, List<ParticipantId> target_participants)
        {
			return true;
        }

		/// <summary>
		/// Ids match on m_val. An empty list removes nobody, so every entry is kept.
		/// </summary>
		bool filter_exclude_personas(ParticipantId participant, List<ParticipantId> target_participants)
        {
			for(int i = 0; i < target_participants.Count; ++i)
            {
				if(participant.m_val == target_participants[i].m_val)
                {
					return false;
                }
            }

			return true;
        }

		List<CarEntry> IRosterGenerator.CreateRosterWithoutPlayers(ISeasonProgress season_progress)
		{
            // Only the player's own id is excluded. For example, if the player's m_val is 3, every
            // entry whose participant id has m_val 3 is dropped.
            List<ParticipantId> target_participants = new List<ParticipantId>()
            {
                season_progress.GetPlayerParticipantId()
			};

			return create_default_roster(season_progress, filter_exclude_personas, target_participants);
        }

		List<CarEntry> IRosterGenerator.CreateRosterWithPlayers(ISeasonProgress season_progress)
		{
			// Passing null is fine here because the include-all filter never reads its list.
			return create_default_roster(season_progress, filter_include_all_personas, null);
		}

		List<CarEntry> IRosterGenerator.CreateRosterWithPlayersReplacingPersonas(ISeasonProgress season_progress, List<PersonaProxy> proxies)
		{
			return null;
        }
	}
}
