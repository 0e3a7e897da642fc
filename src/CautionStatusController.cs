/*
 * Shows the focus car's laps remaining, fuel laps, estimated repair time and per-tire wear for one
 * viewport. The text is rebuilt on enable and again every frame, so it tracks the car status
 * continuously.
 */
using TMPro;
using UnityEngine;

public class CautionStatusController : ACautionController, IVisualRequiringViewport
{
    [SerializeField]
    private TextMeshProUGUI m_laps_remaining;

    [SerializeField]
    private TextMeshProUGUI m_fuel_remaining;

    [SerializeField]
    private TextMeshProUGUI m_repair_time_seconds;

    [SerializeField]
    private TextMeshProUGUI m_left_front;

    [SerializeField]
    private TextMeshProUGUI m_right_front;

    [SerializeField]
    private TextMeshProUGUI m_left_rear;

    [SerializeField]
    private TextMeshProUGUI m_right_rear;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    /// <summary>
    /// The value is treated as a 0–1 fraction: 0.756 becomes 75.6 and is formatted with "n0" as
    /// "76%" under the current culture.
    /// </summary>
    private static string make_tire_wear_string(float f)
    {
        float percent = f * 100f;
        return percent.ToString("n0") + "%";
    }

    private void update_text()
    {
        // The viewport index chooses which car's status is shown, so it must be set before the
        // first update.
        int focusCar = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        PhysType.YFCarStatus carStatus = default(PhysType.YFCarStatus);
        PhysDLL.YFGetCarStatus(out carStatus, focusCar);
        m_laps_remaining.text = carStatus.laps_remaining.ToString();
        m_fuel_remaining.text = carStatus.fuel_laps_remaining.ToString();
        m_repair_time_seconds.text = carStatus.estimated_repair_time.ToString("n0");
        // tire_wear is read as left front, right front, left rear, right rear for indices 0 to 3.
        m_left_front.text = make_tire_wear_string(carStatus.tire_wear[0]);
        m_right_front.text = make_tire_wear_string(carStatus.tire_wear[1]);
        m_left_rear.text = make_tire_wear_string(carStatus.tire_wear[2]);
        m_right_rear.text = make_tire_wear_string(carStatus.tire_wear[3]);
    }

    private void OnEnable()
    {
        update_text();
    }

    private void Update()
    {
        update_text();
    }
}
