/*
 * Finds target cars for race stories from the global car list, the anger coordinator, career
 * progress and qualifying results. Car choice checks RaceStoryManager's active stories so that a
 * car already targeted is passed over, and each finder returns a car index or -1 when none fits.
 * The count and has-car helpers rebuild the candidate list on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.Game;
using NMGIEngineCore;

using RaceStoryApplyTime = DORNEMEX.RaceStoryApplyTime;

// this class has all the general race story parts
namespace DORNEMEX
{
    static public class RaceStoryUtil
    {
        /// <summary>
        /// Collects the racing cars whose participant starts this race mad; with no anger
        /// coordinator the list is empty.
        /// </summary>
        private static List<int> get_angry_cars()
        {
            CarList cl = CarList.GetGlobal();
            GameState.IParticipantAngerCoordinator pac = GSProxy.gameState.GetParticipantAngerCoordinator();

            int num_cars = cl.GetRacingCarCount();
            List<int> car_idxs = new List<int>(num_cars);
            if (pac != null)
            {
                for (int idx = 0; idx < num_cars; ++idx)
                {
                    ParticipantId participant_id = cl[idx].passport.participant_id;
                    if (pac.IsParticipantStartingThisRaceMad(participant_id))
                    {
                        car_idxs.Add(idx);
                    }
                }
            }
            return car_idxs;
        }

        /// <summary>
        /// Collects the racing cars whose persona is a friend in the career progress; with no
        /// career progress the list is empty.
        /// </summary>
        private static List<int> get_friend_cars()
        {
            CarList cl = CarList.GetGlobal();
            int num_cars = cl.GetRacingCarCount();
            List<int> car_idxs = new List<int>(num_cars);
            GameState.ICareerProgress prog = GSProxy.gameState.GetCareerProgress();
            if (prog != null)
            {
                for (int idx = 0; idx < num_cars; ++idx)
                {
                    PersonaId persona_id = cl[idx].passport.persona_id;
                    if (prog.IsFriend(persona_id))
                    {
                        car_idxs.Add(idx);
                    }
                }
            }
            return car_idxs;
        }

        /// <summary>
        /// Starts at a random offset and wraps around, so with 4 cars and offset 2 the order is 2,
        /// 3, 0, 1. It returns the first car not targeted by an active story with effect e. An
        /// empty list makes Range(0, 0) return 0, skips the loop and yields -1.
        /// </summary>
        private static int get_unstoried_car(RaceStoryEffect e, List<int> cars)
        {
            int num_cars = cars.Count;
            int off = UnityEngine.Random.Range(0, num_cars);
            for (int i = 0; i < num_cars; ++i)
            {
                int idx = (i + off) % num_cars;
                int car = cars[idx];
                if (!AnyActiveStoryWithEffectHasTarget(e, car))
                {
                    return car;
                }
            }
            return -1;
        }

        /// <summary>
        /// Scans the active stories in activation order and returns only the first one whose target
        /// is this car.
        /// </summary>
        public static IRaceStory GetActiveStoryWithTarget(int car)
        {
            RaceStoryManager rsm = RaceStoryManager.Instance;
            int num_stories = rsm.GetNumActiveStories();
            for (int idx = 0; idx < num_stories; ++idx)
            {
                IRaceStory candidate = rsm.GetActiveStory(idx);
                if (car == candidate.GetTargetCar())
                {
                    return candidate;
                }
            }
            return null;
        }

        public static bool AnyActiveStoryHasTarget(int car)
        {
            return GetActiveStoryWithTarget(car) != null;
        }

        /// <summary>
        /// Only that first story is checked, so a car whose first active story has another effect
        /// counts as free for e.
        /// </summary>
        public static bool AnyActiveStoryWithEffectHasTarget(RaceStoryEffect e, int car)
        {
            IRaceStory rs = GetActiveStoryWithTarget(car);
            if (rs != null && (rs.GetEffect() == e))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Excludes the player's car and every car that any active story targets, then picks one of
        /// the remaining cars uniformly.
        /// </summary>
        public static int GetRandomFreshNonplayerCar()
        {
            CarList cl = CarList.GetGlobal();
            int num_cars = cl.GetRacingCarCount();
            List<int> free_cars = new List<int>(num_cars);

            for (int idx = 0; idx < num_cars; ++idx)
            {
                CarEntry ce = cl[idx];
                if (ce.IsPlayerCar()) continue;

                if (!AnyActiveStoryHasTarget(idx))
                {
                    free_cars.Add(idx);
                }
            }
            if (free_cars.Count > 0)
            {
                int off = UnityEngine.Random.Range(0, free_cars.Count);
                return free_cars[off];
            }
            return -1;
        }

        /// <summary>
        /// Queries the qualifying result for each racing car and returns the first car with a valid
        /// result at the given place.
        /// </summary>
        public static int FindCarByQualifyPos(int pos)
        {
            CarList cl = CarList.GetGlobal();
            int num_cars = cl.GetRacingCarCount();
            for (int idx = 0; idx < num_cars; ++idx)
            {
                PhysType.DetailedQualifyResult dqr;
                PhysDLL.QMGetQualifyResult(out dqr, idx);
                if (dqr.is_valid && dqr.place == pos)
                {
                    return idx;
                }
            }
            return -1;
        }

        public static int FindAngryCar()
        {
            List<int> angry_cars = get_angry_cars();
            return get_unstoried_car(RaceStoryEffect.RIVAL, angry_cars);
        }

        public static int GetAngryCarCount()
        {
            List<int> angry_cars = get_angry_cars();
            return angry_cars.Count;
        }

        public static bool PlayerHasAngryCars()
        {
            return (GetAngryCarCount() > 0);
        }

        public static int FindFriendCar()
        {
            List<int> friend_cars = get_friend_cars();
            return get_unstoried_car(RaceStoryEffect.FRIEND, friend_cars);
        }

        public static int GetFriendCarCount()
        {
            List<int> friend_cars = get_friend_cars();
            return friend_cars.Count;
        }

        public static bool PlayerHasFriendCars()
        {
            return(GetFriendCarCount() > 0);
        }
    }
}
