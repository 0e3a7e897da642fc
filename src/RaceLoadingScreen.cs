/*
 * Silences the effects mixer and pushes a named loading indicator when the race loading screen
 * starts.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.AudioSystem;
using DORNEMEX.Globals;


public class RaceLoadingScreen : MonoBehaviour {
    public const string m_race_loading_screen = "ToBePoppedByOverlaySys"; // DORNEMEXGameStateController_2.cs also pops this

	// Use this for initialization
	void Start () {
        DORNEMEXAudio.mixerManager.SetVolume(Mixer.EFFECTS, 0.0f, false);
		LoadingIndicator.PushLoad (m_race_loading_screen);
	}

}
