// Timeslip!

using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using PhysType;

class TimeWarp
{
	const float NTSC_FREQ = 60000.0f / 1001.0f;
	const float NTSC_DURATION = 1001.0f / 60000.0f;
	
	float m_elapsed;
	bool m_enabled;
	
	const int MAX_TOLERABLE_TICK_ERROR = 30;

	public TimeWarp()
	{			
		// Multiplayer is decided once here from whether a net game model exists; when disabled,
		// NotifyFixedUpdate does nothing.
		m_enabled = is_apparently_multiplayer();
		m_elapsed = 0.0f;		
		set_timescale(0,1.0f);
	}		
	static INetGameModel get_ng()
	{
		return GSProxy.gameState.GetNetGameModel();
	}
	static bool is_apparently_multiplayer()
	{		
		return get_ng() != null;
	}
	static INetGameConnection get_connection()
	{
		var ng = get_ng();
		return ng == null ? null : ng.Connection();		
	}
	static bool be_verbose()
	{
		return true;		
	}
	static void set_timescale(int error, float f)
	{		
		if (DORNEMEXMath.Abs(Time.timeScale - f) < 0.00001f)
			return;
		Time.timeScale = f;
	}
	public void NotifyFixedUpdate()
	{
		if (!m_enabled)
			return;					
		m_elapsed += Time.fixedDeltaTime;		
		// Adjustment runs at most once per 5 seconds of fixed-step time, and the accumulator
		// resets before the connection check.
		if (m_elapsed < 5)
			return;
		m_elapsed = 0.0f;			
		INetGameConnection ngc = get_connection();
		if (ngc == null)
			return;
		int tick_error = PhysDLL.MultiGetPhysicsTickError();
		int lat_half_sec = ngc.GetLat2Way() / 2;
		// Half the round-trip latency, in milliseconds, converted to ticks at the NTSC rate: a 100
		// ms round trip gives 50 × 0.05994 ≈ 2.997, truncated to 2 ticks.
		float lat_correction = (float)lat_half_sec * (NTSC_FREQ / 1000.0f);
		tick_error -= (int)lat_correction;		
		if (tick_error == 0)
		{
			set_timescale(tick_error, 1.0f);			
			return;
		}
		if (DORNEMEXMath.iAbs(tick_error) > MAX_TOLERABLE_TICK_ERROR)
			get_ng().Disconnect(DisconnectReason.HorrificSynchronization);
		// Ticks expected in a 5 s window, about 299.7. An error of 3 gives 296.7/299.7 ≈ 0.99,
		// while an error of 10 gives about 0.967 and is clamped to 0.98.
		float ftgt_ticks_per_sec = 5.0f / NTSC_DURATION;
		float desired_ticks_per_sec = ftgt_ticks_per_sec - (float)tick_error;
		float desired_scale = desired_ticks_per_sec / ftgt_ticks_per_sec;
		desired_scale = DORNEMEXMath.Bound(desired_scale, 0.98f, 1.02f);
		set_timescale(tick_error, desired_scale);
	}
}
