using UnityEngine.Assertions;
using UnityEngine;

namespace DORNEMEX.AudioSystem
{
    // Defines spotter audio, attached to SpotterPhrases to determine what audio bank they should get when played

    public enum SpotterPhraseOverride
    {
        /// <summary>
        /// NONE is -1, so CC_C starts at 0 and MAX (5) counts the real overrides.
        /// </summary>
        NONE = -1,
        CC_C,
        CC_B,
        CH_WIN,
        CH_TOP5,
        CH_TOP10,

        MAX
    }

    // Defines ambient audio, attached to TrackAudioData to determine what sound banks to pull from for car audio
    // Add new surface types here
    public enum SurfaceSound
    {
        ROLL_ASPHALT,
        ROLL_DIRT,
        SKID_ASPHALT,
        SKID_DIRT,
        ROLL_RUMBLESTRIP,

        MAX
    }

    public enum TransmissionSound
    {
        IN,
        OUT,

        MAX
    }

    // Define jingle category types. These are used to select a pool of jingles to choose from when creating music playlists
    // for use within the jingle system.
    public enum JingleCategory
    {
        None,
        Rock,
        Country,
        HipHop,
        Pop,
        Electronic,
        Disco,
        Funk,
        Misc,

        MAX,
        COUNT = MAX
    }
}
