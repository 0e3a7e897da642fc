/*
 * Poses a driver animation from one car's physics packet: steering scrubs the Steering state to a
 * smoothed position, and each shift into neutral fires a trigger. SetCarIndex supplies the indices
 * used for packet and input lookups, and the animator is disabled while the game is paused.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Input;

public class SteeringWheelController : MonoBehaviour
{
	//Animator stuff
	private Animator m_animator;
	private float m_wheel_turn_clip_length = 0;
	private float m_anim_time;
	private bool m_is_neutral;
	private GameObject m_root_anim_go;  //Only enable this once we've already initialized all the motion blur cams
										//This prevents cameras from seeing broken materials

	//Input stuff
	private DORNEMEXPhysXProvider m_pxp;
	private int m_car_idx = -1;
	private int m_player_idx = -1;

	//Tweakable params
	private const float SMOOTH_FACTOR = 0.125f;
	private const float WHEEL_SMOOTH_FACTOR = 0.725f; 		//Wheels need to be SNAPPY
	private const float WHEEL_ANIM_START_TIME = 0.5f;  	//Straight ahead is 0.5

	//Consts
	private const int BASE_ANIM_LAYER = 0;
	private const string ANIM_STATE_STEERING = "Steering";
	private const string ANIM_STATE_SHIFT_IDLE = "Idle";
	private const string ANIM_TRIG_ON_SHIFT = "OnShift";
	private const GameDigitalControlType SHIFT_BUTTON = GameDigitalControlType.UI_ACCEPT;
	private const string ROOT_ANIM_GO_NAME = "DriverAnimation";

	static private float get_ranged_clamped_val(float min, float max, float val)
	{
		// Maps val linearly so that min gives 0 and max gives 1, then clamps the result. With min
		// 1 and max -1 as used below, input 1 gives 0, 0 gives 0.5, and -1 gives 1.
		float res = (val - min) / (max - min);
		res = Mathf.Max(res, 0);
		res = Mathf.Min(res, 1);
		return res;
	}

	private bool has_wheel()
	{
		return InputSys.Global().GetPlayerControls(m_player_idx).HasWheel();
	}

	private float smooth(float val, float new_val)
	{
		// Each call covers a fixed share of the remaining gap: 72.5% with a wheel and 12.5%
		// otherwise. Moving from 0 toward 1 without a wheel gives 0.125 after one frame.
		float smooth_factor = has_wheel() ? WHEEL_SMOOTH_FACTOR : SMOOTH_FACTOR;
		float dif = new_val - val;
		return dif * smooth_factor + val;
	}

	private float calc_anim_time(float t_pos)
	{
		return DORNEMEXMath.Interpolate(0.0f, m_wheel_turn_clip_length, t_pos);
	}

	private void update_wheel(float input)
	{
		// Wheel input is scaled by 1.5 before clamping, so a wheel reaches full lock at two-thirds
		// travel; wheel input 0.5 becomes 0.75, which maps to 0.125.
		float ar_input = get_ranged_clamped_val(1f, -1f, has_wheel() ? input*1.5f : input);
		float anim_time = calc_anim_time(ar_input);

		m_anim_time = smooth(m_anim_time, anim_time);
		m_animator.Play(ANIM_STATE_STEERING, BASE_ANIM_LAYER, m_anim_time);
	}

	private PhysType.LCarPacket get_car_packet()
	{
		return m_pxp.GetCarPacket(m_car_idx);
	}

	private void update_shifter(int gear)
	{
		bool is_neutral = (gear == 0);
		// The trigger fires only on the change into gear 0, not while staying in neutral or on
		// leaving it. OnEnable sets neutral, so enabling while in neutral fires nothing.
		if (m_is_neutral != is_neutral)
		{
			if (is_neutral)
			{
				m_animator.SetTrigger(ANIM_TRIG_ON_SHIFT);
			}

			m_is_neutral = is_neutral;
		}
	}

	private bool is_wheel_enabled()
	{
		bool is_paused = DORNEMEXPauseController.GetGlobal().IsPaused();
		return !is_paused;
	}

	private void update_wheel_anim()
	{
		if (m_pxp != null)
		{
			PhysType.LCarPacket packet = get_car_packet();
			update_wheel(packet.steering);
			update_shifter(packet.gear);
		}
	}

	//MonoBehaviour methods
	void Start()
	{
		m_animator = VSUtil.FindChildComponent<Animator>(gameObject, ROOT_ANIM_GO_NAME);
		m_root_anim_go = m_animator.gameObject;
		m_wheel_turn_clip_length = m_animator.GetCurrentAnimatorClipInfo(0).Length;

		m_anim_time = calc_anim_time(WHEEL_ANIM_START_TIME);
		m_pxp = DORNEMEXProviderManager.GetGlobal().GetPhysXProvider();
	}

	void OnEnable()
	{
		m_anim_time = calc_anim_time(WHEEL_ANIM_START_TIME);
		m_is_neutral = true;
        update_wheel_anim();
	}

	void Update()
	{
		if (!m_root_anim_go.activeSelf)
			m_root_anim_go.SetActive(true);

		bool is_enabled = is_wheel_enabled();
		// Disabling the animator while paused freezes the pose, and the early return stops the
		// smoothed time from moving.
		m_animator.enabled = is_enabled;

		if (!is_enabled)
			return;

        update_wheel_anim();
	}

	//API methods
	public void SetCarIndex(int car_idx, int player_idx)
	{
		m_car_idx = car_idx;
		m_player_idx = player_idx;
	}
}
