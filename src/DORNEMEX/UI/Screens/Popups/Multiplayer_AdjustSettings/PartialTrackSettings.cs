/*
 * Carries the five lobby values the settings popup edits, passed from handler to screen. The
 * constructor is private, so the shown code starts from the default value and assigns fields one
 * by one. The handler keeps a copy as the baseline for reset and change checks.
 */
namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings
{
    /// <summary>
    /// We don't need the player number, rank, and non-MP modes.
    /// </summary>
    public struct PartialTrackSettings
    {
        public TrackSettingsConfig.WearFactorType wear;
        public TrackSettingsConfig.RaceLengthType length;
        public TrackSettingsConfig.FlagSettingsType flag;
        public TrackSettingsConfig.DamageSettings damage;
        public bool stage;

        private PartialTrackSettings(TrackSettingsConfig.RaceLengthType _length, TrackSettingsConfig.WearFactorType _wear,
                TrackSettingsConfig.FlagSettingsType _flag, bool _stage, TrackSettingsConfig.DamageSettings _damage) {
            wear = _wear;
            length = _length;
            flag = _flag;
            stage = _stage;
            damage = _damage;
        }
    }
}
