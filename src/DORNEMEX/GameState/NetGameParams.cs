using DORNEMEX.TrackData;
using DORNEMEX.NG;

namespace DORNEMEX.GameState
{
    // Should be able to send the data to non-udp capable data
    // sources...
    public struct NGMSessionConfigureParams
    {
        // Event
        public EventId                              eventId;

        // Race
        //
        public TrackSettingsConfig.RaceLengthType   raceLength;
        /// <summary>
        /// Tyre and part wear setting for the race.
        /// </summary>
        public TrackSettingsConfig.WearFactorType   wearFactor;

        // Draft
        //
        // Normal or no draft. Defaults to Normal.
        // You *may* call this in the config screen update. Defaults to Normal.
        public PhysType.DraftInfluenceFactor        draftInfluence;

        // Stages
        //
        // Normal or Fast or None
        // Defaults to fast
        public TrackSettingsConfig.FlagSettingsType flagSetting;


        // Damage:
        //
        // On (cosmetic and mechanical) or off (cosmetic only).. Cosmetic and mechanical damage settings 
        // are NOT useable separately.
        //
        // Defaults to mechanical + cosmetic
        public TrackSettingsConfig.DamageSettings   damageMode;

        // The following are inappropriate:
        // - use_difficulty_adjustment (instead, pass in the resulting data to the AI item rating and the involved AI's)
        // - pit-related settings are related to the weather, not the game session

        // Race stages include: 
        // - laps or duration?
        // - what about battle stages...>?
        public PhysType.StageConfiguration          stageCfg;
    }

    /// <summary>
    /// Settings fixed when the session is created.
    /// </summary>
    public struct NGMSessionCreateParams
    {
        public NetGameSessionType                   session_type;

        /// <summary>
        /// Caps the total number of players in the session.
        /// </summary>
        public int                                  maxPlayers;
        public EventSetId                           eventSetId;

        public bool                                 isPrivate;
        /// <summary>
        /// Forces the sim physics mode on every participant.
        /// </summary>
        public bool                                 forceSimPhysics;
        public bool                                 allowCustomSetups;

        // For stats uploading
        public LeagueType                           league;

        public bool                                 enableChat;
        /// <summary>
        /// Allows AI cars to fill the session.
        /// </summary>
        public bool                                 enableAI;

        public bool                                 isKioskMode;

        /// <summary>
        /// Marks the session as part of a tournament, not ordinary matchmaking.
        /// </summary>
        public bool                                 is_tournament_session;

        // Initial configuration is OPTIONAL
        public NGMSessionConfigureParams            initial_cfg;
    }
}
