/*
 * Holds the identifiers and limits used by the lobby-creation handler. Each string is both the
 * label of a settings row and the key the handler passes to the screen to read or change that row,
 * so spelling, case and leading spaces must match exactly.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_MachCreateLobby
{
  class Multiplayer_MachCreateLobbyConstants
  {
    public const string LOBBY_CATEGORY = "LOBBY SETTINGS";
    public const string PRIVACY_ID = "Privacy Setting";
    public const string COMPETITION_ID = "Regular/World Challenge";
    public const string LEAGUE_ID = "Series";
    public const string LOBBY_TYPE_ID = "Lobby Type";
    public const string TRACK_CATEGORY_ID = "Track Category";
    /// <summary>
    /// The four leading spaces are part of the key. The handler looks up both indented sub-rows by
    /// this exact string.
    /// </summary>
    public const string TRACK_CATEGORY_SUB_ID = "    Includes:";
    public const string TRACK_SELECTION_ID = "    Select:";
    public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
    public const string RACE_SETTINGS_CATEGORY = "RACE SETTINGS";
    public const string RACE_LENGTH_ID = "Race Length";
    public const string MAX_PLAYER_COUNT_ID = "Max. Players";
    public const string VOICE_OPTION_ID = "Voice (Max. 8 Players)";
    public const string AI_OPPONENTS_ID = "AI Cars";
    public const string FLAG_OPTION_ID = "Flags";
    public const string STAGE_OPTION_ID = "Stages";
    public const string PHYSICS_ID = "Allow Driving Aids";
    public const string CUSTOM_SETUP_ID = "Allow Custom Setups";
    public const string DAMAGE_ID = "Damage";
    /// <summary>
    /// The handler clamps the max-player setting to this value whenever voice chat is switched on.
    /// It matches the 8 written into the voice label.
    /// </summary>
    public const int MAXIMUM_CHAT_PLAYERS = 8;

    public const int MINIMUM_NUM_PLAYERS = 2;
    public const int MAXIMUM_NUM_PLAYERS = 40;
  }
}
