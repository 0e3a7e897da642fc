/*
 * Rates one car's driving by summing collision impulses against other notifier-bearing bodies;
 * Init must find the car's notifier before any rating is nonzero.
 */
using UnityEngine;
using DORNEMEX.CarManager;

public class CleanDriverDetector : ICarCollisionListener
{
	private float m_incident_accum = 0f;
	private bool m_is_enabled = false;

	public void Init(int subject_car)
	{
		Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(subject_car);
		if (rb == null)
			return;
		CarCollisionNotifier cn = rb.GetComponent<CarCollisionNotifier>();
		if (cn == null)
			return;
		m_is_enabled = true;
		cn.AddListener(this);
	}

	public void Reset()
	{
		m_incident_accum = 0;
	}

	public int GetRating()
	{
		if (!m_is_enabled)
			return 0;

		// The offset of one means an enabled car with no incidents rates 1, and a sum of 2.7 gives
		// 3.
		return 1 + (int)m_incident_accum;
	}

	void ICarCollisionListener.NotifyCollision(int car_idx, Rigidbody rb, Collision c)
	{
		if (c.rigidbody == null)
			return;
		CarCollisionNotifier notif = c.rigidbody.GetComponent<CarCollisionNotifier>();
		if (notif == null)
			return;
		// An impulse of length 1000 has squared length 1e6, so it adds exactly 1.
		float impulse = c.impulse.sqrMagnitude;
		m_incident_accum += impulse / 1000000.0f;
	}
}
