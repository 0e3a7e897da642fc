using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ensures GetComponent in Start finds a CanvasGroup.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DORNEMEX_PulseCanvasGroup : MonoBehaviour
{
	[SerializeField]
	[Range(0.0f, 1.0f)]
	float m_minAlpha;
	
	CanvasGroup m_cg;
	
	[SerializeField]
	[Range(0.0f, 1.0f)]
	float m_maxAlpha = 1f;
	[SerializeField]
	float m_speed = 1f; 
	
    // Start is called before the first frame update
    void Start()
    {
		m_cg = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
		if (m_cg != null) {
			// PingPong runs 0 to 1 and back, one full cycle every 2/m_speed seconds.
			float alphaAfter = DORNEMEXMath.Map(0.0f, 1.0f, m_minAlpha, m_maxAlpha, Mathf.PingPong(Time.time * m_speed, 1.0f));
			m_cg.alpha = alphaAfter;
		}
    }
}
