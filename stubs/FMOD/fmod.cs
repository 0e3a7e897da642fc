// Stand-in for the FMOD low level C# wrapper (namespace FMOD): result codes, modes, the low level
// system, sounds and channel groups. It keeps the state the game sets and reads back; it plays nothing.
// Compiled into the game assembly beside src/FMOD/MetaDataFMOD.cs, the wrapper piece the game ships.
using System;
using System.Collections.Generic;
using System.IO;

namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_EVENT_NOTFOUND,
		ERR_FILE_NOTFOUND,
		ERR_INVALID_HANDLE,
		ERR_INVALID_PARAM,
		ERR_STUDIO_NOT_LOADED,
	}

	[Flags]
	public enum MODE : uint
	{
		DEFAULT = 0x00000000,
		LOOP_OFF = 0x00000001,
		LOOP_NORMAL = 0x00000002,
		LOOP_BIDI = 0x00000004,
		_2D = 0x00000008,
		_3D = 0x00000010,
		CREATESTREAM = 0x00000080,
		CREATESAMPLE = 0x00000100,
	}

	public enum SPEAKERMODE
	{
		DEFAULT,
		RAW,
		MONO,
		STEREO,
		QUAD,
		SURROUND,
		_5POINT1,
		_7POINT1,
		MAX,
	}

	public struct VECTOR
	{
		public float x;
		public float y;
		public float z;
	}

	/// <summary>Maps the handles given out to the objects behind them, as the native library does.</summary>
	public static class StandInHandles
	{
		static readonly Dictionary<IntPtr, object> s_objects = new Dictionary<IntPtr, object>();
		static long s_next = 0x1000;

		public static IntPtr Add(object o)
		{
			lock (s_objects)
			{
				IntPtr h = new IntPtr(s_next += 16);
				s_objects[h] = o;
				return h;
			}
		}

		public static T Get<T>(IntPtr h) where T : class
		{
			lock (s_objects)
			{
				object o;
				return s_objects.TryGetValue(h, out o) ? o as T : null;
			}
		}

		public static void Remove(IntPtr h)
		{
			lock (s_objects) { s_objects.Remove(h); }
		}
	}

	/// <summary>Mixer clock: samples at the output rate, counted from the engine's unscaled time.</summary>
	public static class StandInClock
	{
		public const int SampleRate = 48000;

		public static double Now { get { return UnityEngine.Time.realtimeSinceStartup; } }
	}

	class ChannelGroupData
	{
		public MODE mode = MODE._2D | MODE.LOOP_OFF;
		public float level3D = 1f;
		public Func<double> seconds_played = () => 0.0;
		public bool attached_to_port;
	}

	public struct ChannelGroup
	{
		public IntPtr handle;

		public ChannelGroup(IntPtr ptr) { handle = ptr; }

		ChannelGroupData data { get { return StandInHandles.Get<ChannelGroupData>(handle); } }

		public bool hasHandle() { return handle != IntPtr.Zero; }

		public RESULT getDSPClock(out ulong dspclock, out ulong parentclock)
		{
			dspclock = parentclock = 0;
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			dspclock = (ulong)(d.seconds_played() * StandInClock.SampleRate);
			parentclock = (ulong)(StandInClock.Now * StandInClock.SampleRate);
			return RESULT.OK;
		}

		public RESULT getMode(out MODE mode)
		{
			var d = data;
			mode = d != null ? d.mode : MODE.DEFAULT;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT set3DLevel(float level)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.level3D = level;
			return RESULT.OK;
		}

		public RESULT get3DLevel(out float level)
		{
			var d = data;
			level = d != null ? d.level3D : 0f;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
	}

	class SoundData
	{
		public string path;
		public MODE mode;
	}

	public struct Sound
	{
		public IntPtr handle;

		public RESULT release()
		{
			if (StandInHandles.Get<SoundData>(handle) == null) return RESULT.ERR_INVALID_HANDLE;
			StandInHandles.Remove(handle);
			handle = IntPtr.Zero;
			return RESULT.OK;
		}
	}

	/// <summary>The low level system: sound creation, output format and output ports.</summary>
	public struct System
	{
		public IntPtr handle;

		/// <summary>Opens the file only to check it is there; nothing is decoded.</summary>
		public RESULT createSound(string name, MODE mode, out Sound sound)
		{
			sound = new Sound();
			if (string.IsNullOrEmpty(name) || !File.Exists(name)) return RESULT.ERR_FILE_NOTFOUND;
			sound.handle = StandInHandles.Add(new SoundData { path = name, mode = mode });
			return RESULT.OK;
		}

		public RESULT getSoftwareFormat(out int samplerate, out SPEAKERMODE speakermode, out int numrawspeakers)
		{
			samplerate = StandInClock.SampleRate;
			speakermode = SPEAKERMODE.STEREO;
			numrawspeakers = 2;
			return RESULT.OK;
		}

		public RESULT attachChannelGroupToPort(uint portType, ulong portIndex, ChannelGroup channelgroup, bool passThru)
		{
			var d = StandInHandles.Get<ChannelGroupData>(channelgroup.handle);
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.attached_to_port = true;
			return RESULT.OK;
		}

		public RESULT detachChannelGroupFromPort(ChannelGroup channelgroup)
		{
			var d = StandInHandles.Get<ChannelGroupData>(channelgroup.handle);
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.attached_to_port = false;
			return RESULT.OK;
		}
	}
}
