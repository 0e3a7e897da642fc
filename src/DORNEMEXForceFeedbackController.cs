using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.GameState;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Collects the force feedback for all players and sends it to their
/// controllers once per frame.
///
/// The force is scaled by the car speed, the force effects setting and the
/// force feedback strength setting of each player.
/// </summary>
public class DORNEMEXForceFeedbackController : MonoLazySingleton<DORNEMEXForceFeedbackController>, IPauseListener
{
	// minimum speed at which force feedback is scaled to
	// roughly 10 MPH
	const float MIN_FFB_SPEED = 4.47f;
	
	// maximum speed at which force feedback is scaled to 
	// roughly 50 MPH
	const float MAX_FFB_SPEED = 22.4f;

	// pause state
	private bool m_is_paused;
	
	// one per player
	private controller_info[] m_controller;

	private class controller_info
	{
		private bool force_is_current;
		private float force;

		public IPlayerControls pc;

		public controller_info()
		{
		}

		public void Set(float f)
		{
			// The first Set after a Flush replaces the force. Later calls in the same frame keep
			// whichever value has the larger magnitude.
			if (force_is_current)
				force = DORNEMEXMath.AbsMax(f, force);
			else
				force = f;
			force_is_current = true;
		}

		public void Clear()
		{
			force = 0.0f;
		}

		public void Flush()
		{
			// The force is kept after flushing. With no new Set, the same force is resent every
			// frame until cleared.
			pc.SetForceFeedback(force);
			force_is_current = false;
		}
	}

	private void clear_ff(int controller_idx)
	{
		if (m_controller == null)
			return;

		m_controller[controller_idx].Clear();
		m_controller[controller_idx].Flush();
	}

	private void clear_ff()
	{
		if (m_controller == null)
			return;

		for (int i = 0; i < m_controller.Length; i++)
			clear_ff(i);
	}

	private IEnumerator Start()
	{
		{
			DORNEMEXPauseController pc = null;
			do
			{
				// Waits one frame at a time until the pause controller exists. m_controller stays
				// null meanwhile.
				yield return null;
				pc = DORNEMEXPauseController.TryGlobal();
			}
			while (pc == null);
			
			pc.Register(this);
		}

		// Initialize the 'controlled' array...
		m_controller = new controller_info[DORNEMEXMath.iMax(1, CarList.GetGlobal().CountPlayers())];
		for (int i = 0; i < m_controller.Length; i++)
        {
            m_controller[i] = new controller_info();
            m_controller[i].pc = InputSys.Global().GetPlayerControls(i);
        }
	}

	private void Update()
	{
		if (m_controller == null)
			return;
		for (int i = 0; i < m_controller.Length; i++)
			m_controller[i].Flush();
	}

	private void OnDisable()
	{
		clear_ff();
	}

	void IPauseListener.NotifyPauseStatus(bool is_paused)
	{
		m_is_paused = is_paused;
		if (is_paused)
			clear_ff();
	}

	// Sets the force for a controller, scaled by car speed and the player's settings.
	// Within one frame the force with the largest magnitude is kept.
	public void SetForceFeedback(int controller_idx, float force, float rumble, float car_speed)
	{
		if (m_is_paused)
			return;

		if (m_controller == null)
			return;
		
        if (!GSProxy.isInstantiated)
            return;

		// Speed uses the units of the constants, about m/s. Steering force is zero up to 4.47 and
		// full from 22.4, so 13.435 gives 0.5. Rumble is not speed scaled.
		float force_scale = Mathf.Clamp01((car_speed - MIN_FFB_SPEED) / (MAX_FFB_SPEED - MIN_FFB_SPEED));
		
		var set = GSProxy.playerState.GetPerPlayerSettingsData(controller_idx);
		if (!set.wheelForceEffectsOn)
			rumble *= 0.05f;
		
		force = (force * 1.0f * force_scale + rumble) * set.wheelForceFeedbackStrength;
		float c_force = Mathf.Clamp(force, -1.0f, 1.0f);
		
		m_controller[controller_idx].Set(c_force);
	}
	
	public void ClearForceFeedback(int controller_idx)
	{
		clear_ff(controller_idx);
	}
}
