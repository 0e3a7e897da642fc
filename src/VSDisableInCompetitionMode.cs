using UnityEngine;

using DORNEMEX;

// Auto disable an object in competition mode.
public class VSDisableInCompetitionMode : MonoBehaviour
{
	/// <summary>
	/// Left empty, this component does nothing.
	/// </summary>
	[SerializeField] private GameObject m_target = default;

	private void Start()
	{
		if (m_target != null)
		{
			if (CompetitionMode.IsCompetitionModeEnabled())
			{
				m_target.SetActive(false);
			}
		}
	}
}
