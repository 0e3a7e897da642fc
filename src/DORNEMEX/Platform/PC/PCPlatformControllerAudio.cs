using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

namespace DORNEMEX.Platform.PC
{
    /// <summary>
    /// PC controllers carry no speaker or headset port, so only the speakers are offered and every
    /// mixer plays through the main audio port.
    /// </summary>
    public class PCPlatformControllerAudio : IPlatformControllerAudio
    {
        Settings.SpeakerOutput IPlatformControllerAudio.GetCaps()
        {
            return Settings.SpeakerOutput.SPEAKERS;
        }

        private static void route_to_main(Mixer m)
        {
            if (DORNEMEXAudio.mixerManager != null)
            {
                DORNEMEXAudio.mixerManager.RouteMixerThroughMainAudioPort(m);
            }
        }

        void IPlatformControllerAudio.RouteMixerToSpeakers(Mixer m) { route_to_main(m); }
        void IPlatformControllerAudio.RouteMixerToController(Mixer m) { route_to_main(m); }
        void IPlatformControllerAudio.RouteMixerToHeadphones(Mixer m) { route_to_main(m); }
    }
}
