/*
 * Reports the speaker outputs a platform supports, and routes a whole audio mixer to the speakers,
 * the controller or the headphones.
 */
using DORNEMEX.GameState;

namespace DORNEMEX
{
    public interface IPlatformControllerAudio
    {
        Settings.SpeakerOutput GetCaps();

        void RouteMixerToSpeakers(AudioSystem.Mixer m);
        void RouteMixerToController(AudioSystem.Mixer m);
        void RouteMixerToHeadphones(AudioSystem.Mixer m);
    }
}
