/*
 * Drives one child CarHat in normal race view, labelling the car ahead in viewport 0. The
 * ahead-car index is refreshed from the physics packet every 0.25 seconds, but DoHatForCar still
 * runs every frame so fades and positioning keep updating. Split-screen view skips the hat
 * entirely.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;


public class CarHatsController : MonoBehaviour {
    private DORNEMEXGameMaster       m_gm;

    private CarHat              m_hat;

    private const float         UPDATE_RATE = 0.25f;
    private float               m_time;

    /// <summary>
    /// Last ahead-car index read from the packet; -1 until the first refresh, which keeps the hat
    /// hidden.
    /// </summary>
    private int                 m_ahead_car_0 = -1;



    private void Start() {
        m_gm = DORNEMEXGameMaster.GetGlobal();
        m_hat = GetComponentInChildren<CarHat>();
    }

    private void OnDisable() {
        // Resets the timer and the hat, so on re-enable the hat starts hidden and fades in again.
        m_time = 0.0f;

        if (m_hat != null) {
            m_hat.ResetHat();
        }
    }

    private void Update() {
        if (BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance.GetMode() == RaceCameras.VIEW_MODE.SPLIT) {
            return;
        }

        m_time += Time.deltaTime;

        if (m_time >= UPDATE_RATE) {
            PhysType.LPhysicsPacket     packet = m_gm.GetPhysicsPacket();

            m_ahead_car_0 = packet.viewport[0].ahead_car0;

            m_time = 0.0f;
        }

        m_hat.DoHatForCar(m_ahead_car_0);
    }
}
