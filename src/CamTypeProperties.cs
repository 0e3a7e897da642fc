using UnityEngine;

public struct CamTypeProperties
{
	//CF_DISCONTINUITY_MASK is the mask bits. They must match _CF_DISCONTINUITY_BIT_COUNT.
	private const int _CF_DISCONTINUITY_BIT_COUNT = 3;
	/// <summary>
	/// The low 3 bits are the discontinuity mask: 0xFFFFFFFF &gt;&gt; 29 = 0x7. The flags start at
	/// CF_FIRST = 1 &lt;&lt; 3 = 8, so they never overlap the mask.
	/// </summary>
	private const uint CF_DISCONTINUITY_MASK = (0xFFFFFFFF >> (32 - _CF_DISCONTINUITY_BIT_COUNT)); // set of mask bits. Must match _CF_DISCONTINUITY_BIT_COUNT

	//Flag Masks
	const uint CF_FIRST = (1U << _CF_DISCONTINUITY_BIT_COUNT);                 // first non-mask bit

	//Below are flag sets that may be OR'd
	/// <summary>
	/// Is the camera focused at a focus car?
	/// </summary>
	const uint CF_TV_CAMERA_FOCUSED_ON_CAR = CF_FIRST;							// Is the focus car visible
	const uint CF_TV_CAMERA = (CF_FIRST << 1);									// TV camera (not helicopter)
	const uint CF_IS_BLIMP_CAM = (CF_FIRST << 2);								// Is a blimp camera
	const uint CF_HOOD_CAM = (CF_FIRST << 3);									// Is a hood camera
	const uint CF_IN_CAR_CAMERA_FOR_SOUND = (CF_FIRST << 4);					// Is the camera in a position to hear sound from the focus car
	const uint CF_ANY_CHASE_CAM = (CF_FIRST << 5);								// Chase cameras of any type
	const uint CF_FORWARD_CHASE_CAM = (CF_FIRST << 6);							// Chase cams that face the front of the car (TV chase and one other)
	const uint CF_IS_FOCUSCAR_SHELL_VISIBLE = (CF_FIRST << 7);					// Is the focus car's shell visible
	const uint CF_IS_FOCUSCAR_COCKPIT_VISIBLE = (CF_FIRST << 8);				// Is the focus car's cockpit visible
	const uint CF_ARE_FOCUSCAR_WHEELS_VISIBLE = (CF_FIRST << 9);                // Are the wheels cameras are being used to display the wheels, This will probably only apply to TV cameras
	const uint CF_IS_PITBOX = (CF_FIRST << 10);									// Is a pitbox camera
	/// <summary>
	/// The highest flag is CF_FIRST &lt;&lt; 11, which is bit 14. Changing the mask bit count
	/// shifts every flag value.
	/// </summary>
	const uint CF_IS_LOOKING_SIDEWAYS = (CF_FIRST << 11);						// Is the camera looking sideways, like chase cameras who have reacquired their zoom level

	//Data Members

	uint m_flag;

	public CamTypeProperties(uint v)
	{
		m_flag = v;
	}

	private bool is_set(uint v)
	{
		// True if any bit of v is set, so passing several flags tests for any of them, not all.
		return ((v & m_flag) != 0);
	}

	public void Set(uint v)
	{
		// Replaces every bit, including the mask bits; it does not OR into the current value.
		m_flag = v;
	}

	public bool IsEqual(uint v)
	{
		// Compares the whole value, so the mask bits must match as well.
		return m_flag == v;
	}

	public bool UseChaseCamShadowSettings()
	{
		return is_set(CF_ANY_CHASE_CAM);
	}

	public bool UsePitBoxShadowSettings()
	{
		return is_set(CF_IS_PITBOX);
	}

	public bool UseTVShadowSettings()
	{
		return is_set(CF_TV_CAMERA);
	}

	public bool UseDeluxeHoodReflections()
	{
		return is_set(CF_HOOD_CAM) && !is_set(CF_IS_LOOKING_SIDEWAYS);
	}

	public bool ShouldEnableBlimpControls()
	{
		return is_set(CF_IS_BLIMP_CAM);
	}

	public bool IsChaseCamOrbiterEnabled()
	{
		return is_set(CF_FORWARD_CHASE_CAM);
	}

	public bool UseCameraSlammerEffect()
	{
		return is_set(CF_ANY_CHASE_CAM);
	}

	public bool IsTVCamera()
	{
		return is_set(CF_TV_CAMERA);
	}

	public bool IsCamFocusedOnCar()
	{
		return is_set(CF_TV_CAMERA_FOCUSED_ON_CAR);
	}

	public bool IsInCarCameraForSound()
	{
		return is_set(CF_IN_CAR_CAMERA_FOR_SOUND);
	}

	public bool IsFocusCarShellVisible()
	{
		return is_set(CF_IS_FOCUSCAR_SHELL_VISIBLE);
	}

	public bool IsFocusCarCockpitVisible()
	{
		return is_set(CF_IS_FOCUSCAR_COCKPIT_VISIBLE);
	}

	public bool AreFocusCarWheelsVisible()
	{
		return is_set(CF_ARE_FOCUSCAR_WHEELS_VISIBLE);
	}
}
