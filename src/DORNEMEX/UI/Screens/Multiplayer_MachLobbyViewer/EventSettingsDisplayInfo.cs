/*
 * Bundles one event's id with its race length, wear factor and damage setting, using the
 * TrackSettingsConfig enum types; the constructor fills every field.
 */
using DORNEMEX.GameState;
namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public struct EventSettingsDisplayInfo
    {
        public EventId eventId;
        public TrackSettingsConfig.RaceLengthType raceLength;
        public TrackSettingsConfig.WearFactorType wearFactor;
        public bool hasDamage;

        public EventSettingsDisplayInfo(EventId event_id, TrackSettingsConfig.RaceLengthType race_length, TrackSettingsConfig.WearFactorType wear_factor, bool has_damage)
        {
            eventId = event_id;
            raceLength = race_length;
            wearFactor = wear_factor;
            hasDamage = has_damage;
        }



    }
}
