/*
 * Gives an object a serialized collision sound type; the enum has only None, so every instance
 * reports None.
 */
using UnityEngine;

public class DORNEMEXCustomCollisionSound : MonoBehaviour
{
    [SerializeField]
    private SoundType m_type;

    public enum SoundType
    {
        None,
    }

    public DORNEMEXCustomCollisionSound()
    {
    }

    public SoundType GetSoundType()
    {
        return m_type;
    }
}
