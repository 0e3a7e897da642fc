/*
 * One driver's result in a single event. SeasonProgressPlayerViewModel receives arrays of these
 * per event from the season progress view model and looks up the player's row by participant id.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
    public struct SPParticipantResultDisplayRow
    {
        public ParticipantId participantId;
        /// <summary>
        /// This is zero-based: SeasonProgressPlayerViewModel counts a value of 0 as a win.
        /// </summary>
        public int finishPos;
        public string driverName;
        public Sprite driverNumberImg;
        public int driverNumber;
        public int pointsThisEvent;

        public SPParticipantResultDisplayRow(ParticipantId participant_id, int finish_pos, string driver_name,
                                             Sprite driver_number_img, int driver_number, int points_this_event)
        {
            this.participantId = participant_id;
            this.finishPos = finish_pos;
            this.driverName = driver_name;
            this.driverNumberImg = driver_number_img;
            this.driverNumber = driver_number;
            this.pointsThisEvent = points_this_event;
        }
    }
}
