/*
 * Asset holding three payout settings, created from the DORNEMEX/Payout Schedule menu and exposed
 * through read-only properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Payout Schedule.asset", menuName = "DORNEMEX/Payout Schedule")]
[System.Serializable]
public class PayoutSchedule : ScriptableObject
{
    [SerializeField]
    private int m_final_top_position;
    [SerializeField]
    private float m_final_top_percentage;
    [SerializeField]
    private float m_last_place_percentage;
    public int finalTopPosition { get { return m_final_top_position; } }
    public float finalTopPercentage { get { return m_final_top_percentage; } }
    public float lastPlacePercentage { get { return m_last_place_percentage; } }
}
