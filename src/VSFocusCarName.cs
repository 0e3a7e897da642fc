/*
 * Shows the driver name and car number sprite of whichever car the game master reports as focused
 * for this viewport, refreshing only when that car changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VSFocusCarName : MonoBehaviour, IVisualRequiringViewport {
    [SerializeField]
    private TextMeshProUGUI m_destination_text;
    [SerializeField]
    private Image m_destination_car_image;

    private int m_viewport_idx = 0;

    private int m_last_focus_car = 0;

    void IVisualRequiringViewport.SetViewportIndex(int idx) {
        m_viewport_idx = idx;
    }

    private void Start() {
        // -1 matches no car id, which forces the first valid focus car, including car 0, to be
        // drawn.
        m_last_focus_car = -1;
    }

    private void Update() {
        var game_master = DORNEMEXGameMaster.TryGlobal();
        if (game_master == null) { return; }

        int car_id = game_master.GetFocusCar(m_viewport_idx);

        if (car_id == m_last_focus_car) { return; }

        var car_list = CarList.GetGlobal();
        if (car_list == null || car_id >= car_list.GetRacingCarCount()) { return; }

        if (m_destination_text != null) { m_destination_text.text = car_list[car_id].driver_name; }
        if (m_destination_car_image != null) {
            m_destination_car_image.sprite = DORNEMEX.CarAppearanceManager.GetCarAppearance(car_list[car_id].passport.appearance_id).car_number_sprite;
        }

        // Stored only after a successful refresh, so a missing car list or out-of-range id is
        // retried next frame.
        m_last_focus_car = car_id;
    }
}
