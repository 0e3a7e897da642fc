// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ======================================================================== //
// SECTION ::                        Types                                :: //
// ======================================================================== //
// Enumeration of all of the "Control Types" understood by this application.
public enum ControlType
{
	// Menu Navigation Controls
	__CT_SEL_UP = 0x0,
	/// <summary>
	/// Explicit values let each control be used as an index; all values are below CT_MAX.
	/// </summary>
	__CT_SEL_DOWN = 0x1,
	__CT_SEL_LEFT = 0x2,
	__CT_SEL_RIGHT = 0x3,
	
	// Driving Controls

	// Index 4 - Digital Joystick Control
	CT_STEER_LEFT = 0x4,
	// Index 5 - Digital Joystick Control
	CT_STEER_RIGHT = 0x5,
	// Index 6 - Digital Joystick Control
	__CT_STEER2_LEFT = 0x6,
	// Index 7 - Digital Joystick Control
	__CT_STEER2_RIGHT = 0x7,

	// Analog Controls (Joystick Triggers)
	// Index 8 - Analog Trigger Control
	CT_THROTTLE = 0x8,
	// Index 9 - Analog Trigger Control
	CT_BRAKING = 0x9,

	// Digital Controls
	// Index 10 - Trigger Button Control
	__CT_DIG_THROTTLE = 0xa,
	// Index 11 - Trigger Button Control
	__CT_DIG_BRAKING = 0xb,
	// Index 12 - Trigger Button Control
	__CT_THROTTLE2 = 0xc,
	// Index 13 - Trigger Button Control
	__CT_BRAKING2 = 0xd,

	// Utility Controls
	// Index 14 - View Change
	__CT_VIEW = 0xe,
	// Index 15 - Toggle Race info display
	__CT_RACE_INFO = 0xf,
	// Index 16 - Toggle car setup display
	__CT_CAR_INFO = 0x10,
	// Index 17 - Rear View Mirror
	CT_MIRROR_CONTROL = 0x11,
	// Index 18 - Emergency brake (E-Stop)
	__CT_E_BRAKE = 0x12,

	// Index 19 - Reverse (if gear control is supported, this is digital,
	//            otherwise this is a digital/hold control)
	__CT_REVERSE = 0x13,
	/// <summary>
	/// Indexes 20 to 22 are the clutch and shift controls.
	/// </summary>
	CT_CLUTCH = 0x14,
	CT_UPSHIFT = 0x15,
	CT_DOWNSHIFT = 0x16,
	// Index 23 - Help Control
	__CT_HELP = 0x17,
	// Index 24 - Airlift
	__CT_AIRLIFT = 0x18,
	// Index 25 - Horn
	__CT_HORN = 0x19,
	/// <summary>
	/// Indexes 26 to 28 are look directions.
	/// </summary>
	CT_LOOK_LEFT = 0x1a,
	CT_LOOK_RIGHT = 0x1b,
	CT_LOOK_BACK = 0x1c,
	/// <summary>
	/// Direct gear selection, indexes 29 to 35.
	/// </summary>
	CT_FREE_GEAR_1 = 0x1d,
	CT_FREE_GEAR_2 = 0x1e,
	CT_FREE_GEAR_3 = 0x1f,
	CT_FREE_GEAR_4 = 0x20,
	CT_FREE_GEAR_5 = 0x21,
	CT_FREE_GEAR_6 = 0x22,
	CT_FREE_REVERSE = 0x23,
	/// <summary>
	/// Count of controls, 36, for sizing arrays; it is not a control.
	/// </summary>
	CT_MAX = 0x24,
};
}// namespace NHostData
