/*
 * Serializable record pairing a persona and an event with a speed rating.
 */
using System;

namespace DORNEMEX.UI.Screens.Common_MachDemo
{
    [Serializable]
    public class DemoInfo
    {
        public Persona persona;
        public EventInfo eventInfo;
        public int speedRating;
    }
}
