/*
 * Holds inspector-assigned transforms for the car and for an old and a new tire at each of four
 * wheel positions, and returns the one matching a requested snap type and wheel location.
 */
using UnityEngine;

public class PitAnimSnapProvider : MonoBehaviour
{
    [SerializeField]
    Transform m_car_snap;
    [SerializeField]
    Transform m_old_tire_front_left;
    [SerializeField]
    Transform m_old_tire_front_right;
    [SerializeField]
    Transform m_old_tire_back_left;
    [SerializeField]
    Transform m_old_tire_back_right;
    [SerializeField]
    Transform m_new_tire_front_left;
    [SerializeField]
    Transform m_new_tire_front_right;
    [SerializeField]
    Transform m_new_tire_back_left;
    [SerializeField]
    Transform m_new_tire_back_right;

    /// <summary>
    /// Old and New are aliases with the same values as OLD and NEW, so either spelling compares
    /// equal.
    /// </summary>
    public enum TireSnapType { OLD = 0, NEW, Old = OLD, New = NEW }
    public enum TireLocation { BACK_LEFT = 0, BACK_RIGHT, FRONT_LEFT, FRONT_RIGHT }

    public Transform GetCarSnap()
    {
        return m_car_snap;
    }

    /// <summary>
    /// Any snap type other than OLD selects the new tire; a location outside the four cases returns
    /// null, as does an unassigned field.
    /// </summary>
    public Transform GetTireSnap(TireSnapType type, TireLocation tire)
    {
        Transform snap_target = null;

        switch (tire)
        {
            case TireLocation.BACK_LEFT:
                snap_target = type == TireSnapType.OLD ? m_old_tire_back_left : m_new_tire_back_left;
                break;
            case TireLocation.BACK_RIGHT:
                snap_target = type == TireSnapType.OLD ? m_old_tire_back_right : m_new_tire_back_right;
                break;
            case TireLocation.FRONT_LEFT:
                snap_target = type == TireSnapType.OLD ? m_old_tire_front_left : m_new_tire_front_left;
                break;
            case TireLocation.FRONT_RIGHT:
                snap_target = type == TireSnapType.OLD ? m_old_tire_front_right : m_new_tire_front_right;
                break;
        }

        return snap_target;
    }
}
