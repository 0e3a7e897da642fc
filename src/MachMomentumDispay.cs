/*
 * Each public method plays one UI sound (Present, Unpresent or Tadah) through
 * DORNEMEXAudio.PlayUISound and takes no parameters.
 */
using DORNEMEX.AudioSystem;
using TMPro;
using UnityEngine;

public class MachMomentumDispay : MonoBehaviour
{
    public void AnimTrigPlayPresent()
    {
        DORNEMEXAudio.PlayUISound(UISound.Present);
    }

    public void AnimTrigPlayUnpresent()
    {
        DORNEMEXAudio.PlayUISound(UISound.Unpresent);
    }

    public void AnimTrigPlayTadah()
    {
        DORNEMEXAudio.PlayUISound(UISound.Tadah);
    }
}
