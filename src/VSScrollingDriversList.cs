/*
 * Scrolls a single line with every racing car's number and driver name across the screen in an
 * endless loop.
 */
using TMPro;
using UnityEngine;

public class VSScrollingDriversList : MonoBehaviour
{
    private TextMeshProUGUI m_racers_names_text;
    private TextMeshProUGUI m_racers_names_dupe_text;

    private float m_starting_pos_x;

    private void Awake()
    {
        m_racers_names_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "RacersNamesText");
        m_racers_names_dupe_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "RacersNamesTextDupe");
    }

    /// <summary>
    /// Rebuilt on each enable from the current car list, with wide gaps between entries. Both texts
    /// get the same string, and the current x becomes the reference for wrapping.
    /// </summary>
    private void OnEnable()
    {
        CarList car_list = CarList.GetGlobal();
        string names = string.Empty;

        int racing_car_cnt = car_list.GetRacingCarCount();
        for (int i = 0; i < racing_car_cnt; i++)
        {
            IPersona p = car_list[i].persona;
            names += "        " + p.carNumberString + "    " + p.driverName;
        }

        m_racers_names_text.text = names;
        m_racers_names_dupe_text.text = names;

        m_starting_pos_x = transform.localPosition.x;
    }

    /// <summary>
    /// Moves left 50 units per second. Once the strip has travelled one full text width past its
    /// start, it jumps right by that width and keeps scrolling.
    /// </summary>
    private void Update()
    {
        Vector3 pos = transform.localPosition;
        float text_width = m_racers_names_text.rectTransform.sizeDelta.x;

        pos.x -= Time.deltaTime * 50.0f;

        if (pos.x < -text_width + m_starting_pos_x)
        {
            pos.x += text_width;
        }

        transform.localPosition = pos;
    }
}
