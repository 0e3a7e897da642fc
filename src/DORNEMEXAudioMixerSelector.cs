/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using DORNEMEX.Types;

public class DORNEMEXAudioMixerSelector : MonoBehaviour {
}
