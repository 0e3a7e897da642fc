/*
 * Declares data-only value types that match native pad, wheel and force-feedback structures, as
 * the InteropServices layout attributes indicate. The logi* structs fix each field's byte offset
 * explicitly. ForceParams overlays the four effect parameter blocks at one address, so a
 * logiForceEffect can carry whichever block applies. LG holds byte constants named for effect
 * types, plus duration, magnitude and invalid-id limits. The Sce* structs use default sequential
 * layout and nest inside ScePadData, which gathers buttons, sticks, motion, touch, extension-unit
 * data and wheel axes in one record.
 */
using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PS4.Wheel{
	/// <summary>
	/// Every member sits at offset 0, so the four share storage and writing one overwrites the
	/// others. The union takes the size of the largest member, logiPeriodicForceParams at 36 bytes
	/// (20 bytes of fields plus the 16-byte envelope), against 24 for the constant and condition
	/// blocks and 12 for ramp.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct ForceParams{
		//we only need the largest piece from each of the sub-types

		[FieldOffset(0)]
		public logiConstantForceParams constant;

		[FieldOffset(0)]
		public logiRampForceParams ramp;

		[FieldOffset(0)]
		public logiPeriodicForceParams periodic;

		[FieldOffset(0)]
		public logiConditionForceParams condition;
	};

	static class LG {
		public const byte LGTYPE_CONSTANT = 0;
		public const byte LGTYPE_RAMP = 1;
		public const byte LGTYPE_SINE = 2;
		public const byte LGTYPE_SQUARE = 3;
		public const byte LGTYPE_TRIANGLE = 4;
		public const byte LGTYPE_SAWTOOTHUP = 5;
		public const byte LGTYPE_SAWTOOTHDOWN = 6;
		public const byte LGTYPE_SPRING = 7;
		public const byte LGTYPE_DAMPER = 8;

		/// <summary>
		/// All 32 bits are set, giving the largest UInt32, which matches the unsigned Duration
		/// field of logiForceEffect.
		/// </summary>
		public const uint LGDURATION_INFINITE = 0xffffffff;
		public const uint LGMAGNITUDE_MAX = 255;
		public const int LG_INVALID_EFFECTID = -1;//(-1)
	};


	public struct SceFQuaternion {
		public float x;
		public float y;
		public float z;
		public float w;
	};

	public struct SceFVector3 {
		public float x;
		public float y;
		public float z;
	};

	/// <summary>
	/// With no StructLayout attribute, the default sequential layout applies. The wheel axes are
	/// unsigned 16-bit values, and gear information is packed into the gear_bits byte as its
	/// comment describes.
	/// </summary>
	public struct ScePadData
	{
		public UInt32 buttons;                  // bit field of digital buttons
		public ScePadAnalogStick leftStick;     // left analog stick
		public ScePadAnalogStick rightStick;    // right analog stick
		public ScePadAnalogButtons analogButtons; // analog buttons
		public SceFQuaternion orientation;      // orientation
		public SceFVector3 acceleration;        // acceleration
		public SceFVector3 angularVelocity;     // angular velocity
		public ScePadTouchData touchData;       // touch pad
		public bool connected;                  // 0=not connected,1=connected
		public UInt64 timestamp;

		public ScePadExtensionUnitData extensionUnitData; // input data from extended unit
		public byte connectedCount;             // connection count
		public byte reserve;
		public byte reserve2;
		public byte deviceUniqueDataLen;

		public ushort wheelSteering;            // steering angle
		public ushort pedalGas;                 // gas pedal
		public ushort pedalBrake;               // brake pedal
		public ushort pedalClutch;              // clutch pedal
		/*
		//  4 bits - Gear Bits - Currently active gear (e.g. *not* the game requested gear)
		// 1 bit - isNeutral  - the game is requesting the wheel stay in neutral
		// 1 bit - isReverse - driver currently has the reverse lever pulled
		*/
		public byte gear_bits;
		public byte deviceUniqueData8;
		public byte deviceUniqueData9;
		public byte deviceUniqueData10;
	};

	/// <summary>
	/// Holds two fixed touch slots, touch and touch2, with a byte touchNum beside them.
	/// </summary>
	public struct ScePadTouchData
	{
		public byte touchNum;
		public byte reserve;
		public byte reserve2;
		public byte reserve3;
		public UInt32 reserve1;
		public ScePadTouch touch;
		public ScePadTouch touch2;
	};

	public struct ScePadTouch
	{
		public UInt16 x;
		public UInt16 y;
		public byte id;
		public byte reserve;
		public byte reserve2;
		public byte reserve3;
	};

	public struct ScePadAnalogStick{
		public byte x;
		public byte y;
	};


	public struct ScePadAnalogButtons {
		public byte l2;
		public byte r2;
		public byte padding;
		public byte padding2;
	}

	public struct ScePadExtensionUnitData{
		public uint extensionUnitId;
		public byte reserve;
		public byte dataLength;
		public byte data;
		public byte data2;
		public byte data3;
		public byte data4;
		public byte data5;
		public byte data6;
		public byte data7;
		public byte data8;
		public byte data9;
		public byte data10;
	};

	public struct SceUserServiceInitializeParams
	{
		int priority;
	};

	[StructLayout(LayoutKind.Explicit)]
	public struct logiConditionForceParams{
		[FieldOffset(0)]
		public int Offset;
		[FieldOffset(4)]
		public UInt32 Deadband;
		[FieldOffset(8)]
		public UInt32 SaturationNeg;
		[FieldOffset(12)]
		public UInt32 SaturationPos;
		[FieldOffset(16)]
		public int CoefficientNeg;
		[FieldOffset(20)]
		public int CoefficientPos;
	};

	/// <summary>
	/// Magnitude is signed here, while logiPeriodicForceParams uses an unsigned Magnitude. The
	/// envelope starts at byte 8, so this block spans 24 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct logiConstantForceParams{
		[FieldOffset(0)]
		public int Magnitude;
		[FieldOffset(4)]
		public UInt32 Direction;
		[FieldOffset(8)]
		public logiEnvelopeParams envelope;
	};

	[StructLayout(LayoutKind.Explicit)]
	public struct logiEnvelopeParams{
		[FieldOffset(0)]
		public UInt32 AttackTime;
		[FieldOffset(4)]
		public UInt32 AttackLevel;
		[FieldOffset(8)]
		public UInt32 FadeTime;
		[FieldOffset(12)]
		public UInt32 FadeLevel;
	};

	/// <summary>
	/// Fields are packed with no padding: Type takes byte 0, Duration bytes 1 to 4, StartDelay
	/// bytes 5 to 8 and ForceUpdate byte 9. The 36-byte p block then occupies bytes 10 to 45.
	/// Moving any offset shifts how every later field is read on the native side.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct logiForceEffect{
		[FieldOffset(0)]
		public byte Type;
		[FieldOffset(1)]
		public UInt32 Duration;
		[FieldOffset(5)]
		public UInt32 StartDelay;
		[FieldOffset(9)]
		public byte ForceUpdate;
		[FieldOffset(10)]
		public ForceParams p;
	};

	[StructLayout(LayoutKind.Explicit)]
	public struct logiPeriodicForceParams{
		[FieldOffset(0)]
		public UInt32 Magnitude;
		[FieldOffset(4)]
		public UInt32 Direction;
		[FieldOffset(8)]
		public UInt32 Period;
		[FieldOffset(12)]
		public UInt32 Phase;
		[FieldOffset(16)]
		public int Offset;
		[FieldOffset(20)]
		public logiEnvelopeParams envelope;
	};

	[StructLayout(LayoutKind.Explicit)]
	public struct logiRampForceParams{
		[FieldOffset(0)]
		public int MagnitudeStart;
		[FieldOffset(4)]
		public int MagnitudeEnd;
		[FieldOffset(8)]
		public UInt32 Direction;
	};

	/// <summary>
	/// Fields are packed without padding: timestamp takes bytes 0 to 7, the four ushort axes 8 to
	/// 15, gear byte 16, buttons 17 to 24, additionalButtons 25 to 32 and additionalFeatures 33 to
	/// 36. As a result, both 64-bit button fields start at odd offsets.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct logiWheelData
	{
		[FieldOffset(0)]
		public UInt64 timestamp;//8 bytes
		
		[FieldOffset(8)]
		public ushort steeringWheel;
		[FieldOffset(10)]
		public ushort acceleratorPedal;
		[FieldOffset(12)]
		public ushort brakePedal;
		[FieldOffset(14)]
		public ushort clutchPedal;
		[FieldOffset(16)]
		public byte gear;
		[FieldOffset(17)]
		public UInt64 buttons;
		[FieldOffset(25)]
		public UInt64 additionalButtons;
		[FieldOffset(33)]
		public UInt32 additionalFeatures;
	};
}
