/*
 * Persona for the player's custom driver, with its names, hometown and car number read from the
 * driver state captured once in the constructor. The fixed fields mark it as unverified, with no
 * preset, no unlock key and a placeholder AI skill. Its id and asset id are both CUSTOM_PLAYER_ID.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;


public class CustomPlayerPersona : IPersona
{
    private MyDriverState m_driver_state;
    
    public CustomPlayerPersona()
    {
        m_driver_state = GSProxy.playerState.GetMyDriverState();
    }
    public PersonaId id { get { return PersonaId.CUSTOM_PLAYER_ID; } }
    public PersonaId assetId { get { return PersonaId.CUSTOM_PLAYER_ID; } }
    /// <summary>
    /// Trim removes the stray space when either name is empty.
    /// </summary>
    public string driverName { get { return string.Format( "{0} {1}", firstName, lastName ).Trim(); } }
    public string firstName { get { return m_driver_state.first_name; } }
    public string lastName { get { return m_driver_state.last_name; } }
    public string twitterHandle { get { return string.Format( "@{0}", lastName ); } }
    public bool isVerifiedPlayer { get { return false; } }
    public string homeTown { get { return m_driver_state.hometown; } }
    public int carNumber { get { return m_driver_state.car_number; } }
    public string carNumberString { get { return m_driver_state.car_number.ToString(); } }
    public string starDriverAssetName { get { return string.Empty; } }
    public TextAsset characterPreset { get { return null; } }
    public AISkill aiSkill { get { return AISkill.CreateBogus(); } }
    public string unlockKey { get { return null; } }
}
