using UnityEngine;
using UnityEngine.UI;

public class DORNEMEX_Pulse : MonoBehaviour
{
	private Graphic m_graphic;
	
    // Start is called before the first frame update
    void Start()
    {
		m_graphic = GetComponent<Graphic>();
    }

    // Update is called once per frame
    void Update()
    {
		if (m_graphic != null) {
			Color col = m_graphic.color;
			// Only alpha changes; it follows sin(Time.time), repeating every 2π (about 6.28)
			// seconds.
			col.a = DORNEMEXMath.Map(-1.0f, 1.0f, 0.15f, 1.0f, Mathf.Sin(Time.time));
			m_graphic.color = col;
		}
    }
}
