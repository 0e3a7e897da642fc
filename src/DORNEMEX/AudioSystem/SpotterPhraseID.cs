/*
 * Numbers every spotter phrase starting from zero, with each value one more than the one before
 * unless set explicitly. Inserting an entry therefore shifts every later value, including the
 * range bounds and the aliases at the end.
 */
namespace DORNEMEX.AudioSystem
{
    public enum SpotterPhraseID
    {
        /// <summary>
        /// Zero is the default of an unset field of this enum type, so an uninitialized phrase
        /// reads as SP_NONE.
        /// </summary>
        SP_NONE = 0,

        SP_CAR_LEFT,
        SP_CAR_RIGHT,
        SP_CAR_BOTH,
        SP_CLEAR_LEFT,
        SP_CLEAR_RIGHT,
        SP_CLEAR,
        SP_CLEAR_ALL,

        SP_X_CAR_LEFT,
        SP_X_CAR_RIGHT,
        SP_STILL_THERE,
        SP_STAY_LEFT,
        SP_STAY_RIGHT,
        SP_HOLD_LINE,
        SP_WATCH_IT,

        // Race state queues //
        SP_GREEN_FLAG,
        SP_YELLOW_FLAG,
        SP_GREEN_FLAG_RACING,

        // Car state queues // DORNEMEX was MOTD
        SP_CLEAR_OF_PITLANE,
        SP_WRONG_PITLANE,
        SP_SLOW_DOWN,

        // Car state queues // Car Damage
        SP_LOW_FUEL,
        SP_WORN_TIRES,
        SP_ENGINE_DAMAGED,
        SP_RADIATOR_DAMAGED,
        SP_TIRE_BLOWN,
        SP_BRAKE_DAMAGE,
        SP_CLUTCH_FAILURE,
        SP_GRILLE_DEBRIS,
        SP_POWER_STEERING,

        //Race Queues //DORNEMEX was LAPTIME_INFO
        SP_BEST_LAP_EVER,
        SP_BEST_LAP,
        SP_LAST_LAP,
        SP_TWO_TO_GO,
        SP_FIVE_TO_GO,
        SP_TEN_TO_GO,
        SP_TWENTY_TO_GO,
        SP_HALF_WAY,
        SP_WON,
        SP_TOP_FIVE,
        SP_TOP_TEN,
        SP_TOP_TWENTY,
        SP_BAD_FINISH,
        SP_DONE_QUALIFY,
        SP_QUALIFY_LAP,
        SP_GOT_LEAD,
        SP_LOST_LEAD,
        //Race Queues // DORNEMEX was PACECAR
        SP_PITTING_CAR,
        SP_LEADER_IS_PITTING,
        SP_X_IS_PITTING,
        SP_PITS_ARE_OPEN,
        SP_PITS_ARE_CLOSED,
        SP_RESTART_IS_IMMINENT,
        SP_BLACK_FLAG,
        SP_WRONG_WAY,
        SP_GO,
        SP_GETSET,
        SP_GETREADY,
        SP_HERE_COME_LAPPED_CARS,
        SP_PACECAR_LEAVING_TRACK,
        SP_PACECAR_ENTERING_TRACK,
        //Race Queues // DORNEMEX was INCIDENTS
        SP_X_HAS_CRASHED,
        SP_THERES_A_WRECK_X,
        SP_THERES_A_SPIN_X,
        // Race Queues // Race Fuzzy //
        SP_PRE_FUZZ1,
        SP_PRE_FUZZ2,
        SP_PRE_FUZZ3,

        SP_POST_FUZZ1,
        SP_POST_FUZZ2,
        SP_POST_FUZZ3,

        /// <summary>
        /// SP_CAR_FIRST through SP_CAR_LAST span 44 values with no named members between them, so
        /// any value inside that range is reached only by adding an offset of 0 to 43 to
        /// SP_CAR_FIRST.
        /// </summary>
        SP_CAR_FIRST,
        SP_CAR_LAST = SP_CAR_FIRST + 43,

        // Road course left/right turns, in addition to road course left/right cars
        SP_TURN1,
        SP_TURN2,
        SP_TURN3,
        SP_TURN4,

        SP_CAR_LEFT_ROAD_COURSE,
        SP_CAR_RIGHT_ROAD_COURSE,
        SP_CLEAR_LEFT_ROAD_COURSE,
        SP_CLEAR_RIGHT_ROAD_COURSE,
        SP_STAY_LEFT_ROAD_COURSE,
        SP_STAY_RIGHT_ROAD_COURSE,

        SP_STAGE_WON,
        SP_STAGE_TOP_FIVE,
        SP_STAGE_TOP_TEN,
        SP_STAGE_OUTSIDE_TOP_TEN,
        SP_GOAL_ACHIEVED,

        /// <summary>
        /// SP_MAX is one past SP_GOAL_ACHIEVED, so it counts every value from SP_NONE onward.
        /// </summary>
        SP_MAX,
        /// <summary>
        /// This is an alias, not a new value: it shares SP_RESTART_IS_IMMINENT's number, so it
        /// marks a boundary inside the list, and entries added before that phrase move the boundary
        /// with it.
        /// </summary>
        SP_MAX_SINGLE_PHRASES = SP_RESTART_IS_IMMINENT
    }
}
