/*
 * Generates a random incident outcome for every participant in a season progress without
 * simulating a race. CreateIncidents first rolls how many severe, moderate and mild incidents
 * occur. It then shuffles the participant indices and hands out incident types in order: severe
 * first, then moderate, then mild, with the rest mostly getting none. All randomness comes from
 * UnityEngine.Random's shared state.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.Game
{
    public class FakeIncidentCreator
    {
        public FakeIncidentCreator()
        {
        }

        /// <summary>
        /// Returns a random permutation of 0 to length-1 using a Fisher-Yates shuffle; for example,
        /// length 4 might give 2, 0, 3, 1.
        /// </summary>
        int[] create_random_ints(int length)
        {
            int[] data = new int[length];
            for(int i = 0; i < data.Length; ++i)
            {
                data[i] = i;
            }
            for(int i = 0; i < data.Length; ++i)
            {
                // The integer Range excludes its upper bound, so o falls in i to length-1, and an
                // element may swap with itself.
                int o = UnityEngine.Random.Range(i, data.Length);
                int tens = data[i];
                data[i] = data[o];
                data[o] = tens;
            }
            return data;
        }

        /// <summary>
        /// Maps a position in the shuffled order to a type by cumulative counts. For example, with
        /// 1 large, 2 medium and 1 small, position 0 is Severe, positions 1 and 2 are Moderate and
        /// position 3 is Mild.
        /// </summary>
        private PhysType.AIIncidentType get_incident_type(int num_large_incidents, int num_medium_incidents, int num_small_incidents, int count)
        {
            if (count < num_large_incidents)
            {
                return PhysType.AIIncidentType.Severe;
            }
            if (count < num_large_incidents + num_medium_incidents)
            {
                return PhysType.AIIncidentType.Moderate;
            }
            if (count < num_large_incidents + num_medium_incidents+num_small_incidents)
            {
                return PhysType.AIIncidentType.Mild;
            }
            // Positions past the rolled counts still get Mild about one time in ten.
            return UnityEngine.Random.value <= 0.1f ? PhysType.AIIncidentType.Mild : PhysType.AIIncidentType.None;
        }

        public List<IncidentPacket> CreateIncidents(ISeasonProgress season_progress)
        {
            ISPParticipantSeasonInfo[] info = season_progress.GetAllParticipantSeasonInfo();

            float incident_count = 6.6666665f;
            // Rounding the constant up gives 7 rolls.
            int incidents = Mathf.CeilToInt(incident_count);
            int[] ints = create_random_ints(info.Length);

            int num_large_incidents = 0;
            int num_medium_incidents = 0;
            int num_small_incidents = 0;

            for(int i = 0; i < incidents; ++i)
            {
                // Each roll has a 25 percent chance of an incident. Given one, a second value of
                // 0.01 or less is severe, 0.1 or less is moderate, and anything else is mild.
                if (UnityEngine.Random.value <= 0.25f)
                { // incident occurs for lap
                    var val = UnityEngine.Random.value;

                    if (val <= 0.01f)
                    { // severe crash
                        num_large_incidents++;
                    }
                    else if (val <= 0.1f)
                    {
                        num_medium_incidents++;
                    }
                    else
                    {
                        //mild
                        num_small_incidents++;
                    }

                }
            }

            var list = new List<IncidentPacket>();
            for (int i = 0; i < info.Length; ++i)
            {
                int index = ints[i];
                // i chooses the type by position while ints[i] chooses the participant. Who
                // crashes is therefore random, but the count per type is as rolled, capped by the
                // participant count.
                PhysType.AIIncidentType crash_type = get_incident_type(num_large_incidents, num_medium_incidents, num_small_incidents, i);

                IncidentPacket incident = new IncidentPacket(info[index].personaId, crash_type);
                list.Add(incident);
            }
            return list;
        }

    }
}
