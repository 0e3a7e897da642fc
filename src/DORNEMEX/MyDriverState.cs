/*
 * Serializable record of the player's own driver identity: name, hometown, car number and
 * character appearance state.
 */
using System;
using UnityEngine;

namespace DORNEMEX
{
    [Serializable]
    public class MyDriverState
    {
        public string first_name;
        public string last_name;
        public string hometown;
        public int car_number;
        public CharacterManager.CharacterState character_state;

        /// <summary>
        /// The default has empty first name and hometown, last name "CUSTOM" and car 123, and
        /// leaves character_state at its default value.
        /// </summary>
        public static MyDriverState CreateDefault()
        {
            return new MyDriverState()
            {
                first_name = string.Empty,
                last_name = "CUSTOM",
                hometown = string.Empty,
                car_number = 123
            };
        }
    }
}
