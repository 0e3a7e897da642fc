/*
 * Singleton that drives a fixed set of CarHat objects during replays; ShowHat assigns a car to a
 * hat and HideHat removes it. Every frame, and on enable, each active hat is passed its assigned
 * car index.
 */
using UnityEngine;
using DORNEMEX.Types;


public class CarHatsReplayController : MonoSingleton<CarHatsReplayController> {
    [SerializeField] private CarHat[]   m_hats;
    /// <summary>
    /// Parallel to m_hats: entry i is the car shown by hat i; entries are 0 until ShowHat sets
    /// them.
    /// </summary>
    private int[]                       m_car_idxs;



    private void    update_hats() {
        if (m_hats != null && m_car_idxs != null) {
            for (int i = 0; i < m_hats.Length; ++i) {
                CarHat hat  = m_hats[i];

                // Inactive hats are skipped, so a hidden hat keeps its last car index but is not
                // updated.
                if (hat != null && hat.gameObject.activeInHierarchy) {
                    hat.DoHatForCar(m_car_idxs[i]);
                }
            }
        }
    }


    private void Start() {
        // Sized once from m_hats; ShowHat writes into this array, so it needs Start to have run
        // first.
        m_car_idxs = new int[m_hats.Length];

        foreach (var hat in m_hats) {
            hat.gameObject.SetActive(false);
        }
    }

    private void    Update() {
        update_hats();
    }

    private void    OnEnable() {
        update_hats();
    }
   

    public static int   GetHatCount() {
        return BaseMonoSingleton<CarHatsReplayController, CarHatsReplayController>.Instance.m_hats.Length;
    }

    /// <summary>
    /// hat_idx must be below GetHatCount().
    /// </summary>
    public static void  ShowHat(int hat_idx, int car_idx) {
        BaseMonoSingleton<CarHatsReplayController, CarHatsReplayController>.Instance.m_hats[hat_idx].gameObject.SetActive(true);
        BaseMonoSingleton<CarHatsReplayController, CarHatsReplayController>.Instance.m_car_idxs[hat_idx] = car_idx;
    }

    public static void  HideHat(int hat_idx) {
        BaseMonoSingleton<CarHatsReplayController, CarHatsReplayController>.Instance.m_hats[hat_idx].gameObject.SetActive(false);
    }
}
