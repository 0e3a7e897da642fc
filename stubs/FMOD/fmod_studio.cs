// Stand-in for the FMOD Studio C# wrapper (namespace FMOD.Studio): the studio system, banks, event
// descriptions, event instances and buses. No bank file is read (the game ships none; a bank's event
// list may ship as Resources/FMOD/BANK.txt, one path a line), so an event
// description knows only its path: no parameters, no user properties, 2D, no maximum distance.
// Instances keep what the game sets (playback, pause, parameters, volume, pitch, 3D attributes,
// properties, user data) and raise the callbacks a playing event raises; nothing is heard.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE,
	}

	public enum PLAYBACK_STATE
	{
		PLAYING,
		SUSTAINING,
		STOPPED,
		STARTING,
		STOPPING,
	}

	[Flags]
	public enum EVENT_CALLBACK_TYPE : uint
	{
		CREATED = 0x00000001,
		DESTROYED = 0x00000002,
		STARTING = 0x00000004,
		STARTED = 0x00000008,
		RESTARTED = 0x00000010,
		STOPPED = 0x00000020,
		START_FAILED = 0x00000040,
		CREATE_PROGRAMMER_SOUND = 0x00000080,
		DESTROY_PROGRAMMER_SOUND = 0x00000100,
		PLUGIN_CREATED = 0x00000200,
		PLUGIN_DESTROYED = 0x00000400,
		TIMELINE_MARKER = 0x00000800,
		TIMELINE_BEAT = 0x00001000,
		SOUND_PLAYED = 0x00002000,
		SOUND_STOPPED = 0x00004000,
		ALL = 0xFFFFFFFF,
	}

	public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, EventInstance eventInstance, IntPtr parameters);

	public enum EVENT_PROPERTY
	{
		CHANNELPRIORITY,
		SCHEDULE_DELAY,
		SCHEDULE_LOOKAHEAD,
		MINIMUM_DISTANCE,
		MAXIMUM_DISTANCE,
	}

	public enum PARAMETER_TYPE
	{
		GAME_CONTROLLED,
		AUTOMATIC_DISTANCE,
		AUTOMATIC_EVENT_CONE_ANGLE,
		AUTOMATIC_EVENT_ORIENTATION,
		AUTOMATIC_DIRECTION,
		AUTOMATIC_ELEVATION,
		AUTOMATIC_LISTENER_ORIENTATION,
	}

	public struct PARAMETER_DESCRIPTION
	{
		public string name;
		public int index;
		public float minimum;
		public float maximum;
		public float defaultvalue;
		public PARAMETER_TYPE type;
	}

	public enum USER_PROPERTY_TYPE
	{
		INTEGER,
		BOOLEAN,
		FLOAT,
		STRING,
	}

	public struct USER_PROPERTY
	{
		public string name;
		public USER_PROPERTY_TYPE type;
		object value;

		public USER_PROPERTY(string name, USER_PROPERTY_TYPE type, object value)
		{
			this.name = name;
			this.type = type;
			this.value = value;
		}

		public int intValue() { return type == USER_PROPERTY_TYPE.INTEGER ? (int)value : 0; }
		public bool boolValue() { return type == USER_PROPERTY_TYPE.BOOLEAN && (bool)value; }
		public float floatValue() { return type == USER_PROPERTY_TYPE.FLOAT ? (float)value : 0f; }
		public string stringValue() { return type == USER_PROPERTY_TYPE.STRING ? (string)value : null; }
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PROGRAMMER_SOUND_PROPERTIES
	{
		public IntPtr name;
		public IntPtr sound;
		public int subsoundIndex;
	}

	class BankData
	{
		public string path;
		public bool sample_data_loaded;
	}

	class EventDescriptionData
	{
		public string path;
		public Guid id;
	}

	class EventInstanceData
	{
		public EventDescription description;
		public ChannelGroup channel_group;
		public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
		public bool paused;
		public float volume = 1f, pitch = 1f;
		public uint listener_mask = 0xFFFFFFFF;
		public ATTRIBUTES_3D attributes;
		public readonly Dictionary<EVENT_PROPERTY, float> properties = new Dictionary<EVENT_PROPERTY, float>();
		public readonly List<KeyValuePair<string, float>> parameters = new List<KeyValuePair<string, float>>();
		public IntPtr user_data;
		public EVENT_CALLBACK callback;
		public EVENT_CALLBACK_TYPE callback_mask;
		public IntPtr programmer_sound;
		public UnityEngine.Transform attached;
		// Seconds played before the current stretch, and the start of the current stretch (or -1).
		public double played, stretch_start = -1;

		public double SecondsPlayed()
		{
			return played + (stretch_start >= 0 ? StandInClock.Now - stretch_start : 0);
		}

		public void Pause(bool on)
		{
			if (on && stretch_start >= 0) { played += StandInClock.Now - stretch_start; stretch_start = -1; }
			else if (!on && state == PLAYBACK_STATE.PLAYING && stretch_start < 0) stretch_start = StandInClock.Now;
			paused = on;
		}
	}

	public struct Bank
	{
		public IntPtr handle;

		public RESULT getEventList(out EventDescription[] array)
		{
			var b = StandInHandles.Get<BankData>(handle);
			array = new EventDescription[0];
			if (b == null) return RESULT.ERR_INVALID_HANDLE;
			// No bank file is read: a bank's event paths may ship as Resources/FMOD/BANK.txt, one a line.
			var list = UnityEngine.Resources.Load<UnityEngine.TextAsset>("FMOD/" + b.path.Substring(6));
			if (list == null) return RESULT.OK;
			var paths = list.text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			// Each call makes new description handles that differ from the ones getEvent hands out
			// for the same path, whereas FMOD Studio returns one handle per event. The IDs still
			// match, because both are made from the path text.
			array = Array.ConvertAll(paths, x => new EventDescription { handle = StandInHandles.Add(new EventDescriptionData { path = x, id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(x))) }) });
			return RESULT.OK;
		}

		public RESULT unloadSampleData()
		{
			var b = StandInHandles.Get<BankData>(handle);
			if (b == null) return RESULT.ERR_INVALID_HANDLE;
			b.sample_data_loaded = false;
			return RESULT.OK;
		}

		public RESULT loadSampleData()
		{
			var b = StandInHandles.Get<BankData>(handle);
			if (b == null) return RESULT.ERR_INVALID_HANDLE;
			b.sample_data_loaded = true;
			return RESULT.OK;
		}

		public RESULT getPath(out string path)
		{
			var b = StandInHandles.Get<BankData>(handle);
			path = b != null ? b.path : null;
			return b != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
	}

	public struct EventDescription
	{
		public IntPtr handle;

		EventDescriptionData data { get { return StandInHandles.Get<EventDescriptionData>(handle); } }

		public bool isValid() { return data != null; }

		public RESULT getPath(out string path)
		{
			var d = data;
			path = d != null ? d.path : null;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getID(out Guid id)
		{
			var d = data;
			id = d != null ? d.id : Guid.Empty;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getMaximumDistance(out float distance)
		{
			distance = 0f;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT is3D(out bool is3D)
		{
			is3D = false;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getParameterCount(out int count)
		{
			count = 0;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getParameterByIndex(int index, out PARAMETER_DESCRIPTION parameter)
		{
			parameter = new PARAMETER_DESCRIPTION();
			return isValid() ? RESULT.ERR_INVALID_PARAM : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getUserProperty(string name, out USER_PROPERTY property)
		{
			property = new USER_PROPERTY();
			return isValid() ? RESULT.ERR_EVENT_NOTFOUND : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT createInstance(out EventInstance instance)
		{
			instance = new EventInstance();
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			var d = new EventInstanceData { description = this };
			d.channel_group = new ChannelGroup(StandInHandles.Add(new ChannelGroupData { seconds_played = d.SecondsPlayed }));
			instance.handle = StandInHandles.Add(d);
			return RESULT.OK;
		}
	}

	public struct EventInstance
	{
		public IntPtr handle;

		EventInstanceData data { get { return StandInHandles.Get<EventInstanceData>(handle); } }

		public bool isValid() { return data != null; }

		/// <summary>
		/// Callbacks run at once inside start, stop and release, on the calling thread, whereas
		/// FMOD Studio raises them later during its update.
		/// </summary>
		RESULT raise(EventInstanceData d, EVENT_CALLBACK_TYPE type, IntPtr parameters)
		{
			if (d.callback != null && (d.callback_mask & type) != 0)
				return d.callback(type, this, parameters);
			return RESULT.OK;
		}

		public RESULT getDescription(out EventDescription description)
		{
			var d = data;
			description = d != null ? d.description : new EventDescription();
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		/// <summary>Starts (or restarts) the event; a programmer sound is asked for as a playing event does.</summary>
		public RESULT start()
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			// Restarting a playing instance runs a full stop first, which raises SOUND_STOPPED and
			// STOPPED before STARTED, where FMOD Studio raises RESTARTED. STARTING is never
			// raised.
			if (d.state == PLAYBACK_STATE.PLAYING) stop(STOP_MODE.IMMEDIATE);
			// State goes straight to PLAYING without passing through STARTING. With no content,
			// the event never ends by itself: it stays PLAYING until stop or release, unlike a
			// one-shot event in FMOD Studio.
			d.state = PLAYBACK_STATE.PLAYING;
			d.played = 0;
			d.stretch_start = d.paused ? -1 : StandInClock.Now;
			raise(d, EVENT_CALLBACK_TYPE.STARTED, IntPtr.Zero);
			// This callback is raised whenever the mask asks for it, whether or not the event has
			// a programmer instrument. The properties are zeroed, so name and sound are null
			// pointers rather than the instrument's name.
			if ((d.callback_mask & EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND) != 0)
			{
				IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PROGRAMMER_SOUND_PROPERTIES)));
				Marshal.StructureToPtr(new PROGRAMMER_SOUND_PROPERTIES(), p, false);
				raise(d, EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND, p);
				d.programmer_sound = p;
			}
			raise(d, EVENT_CALLBACK_TYPE.SOUND_PLAYED, IntPtr.Zero);
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			// mode is ignored: ALLOWFADEOUT stops at once like IMMEDIATE, with no STOPPING state
			// such as FMOD Studio passes through during a fade.
			if (d.state != PLAYBACK_STATE.PLAYING) return RESULT.OK;
			d.Pause(true);
			d.paused = false;
			d.state = PLAYBACK_STATE.STOPPED;
			raise(d, EVENT_CALLBACK_TYPE.SOUND_STOPPED, IntPtr.Zero);
			if (d.programmer_sound != IntPtr.Zero)
			{
				raise(d, EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND, d.programmer_sound);
				Marshal.FreeHGlobal(d.programmer_sound);
				d.programmer_sound = IntPtr.Zero;
			}
			raise(d, EVENT_CALLBACK_TYPE.STOPPED, IntPtr.Zero);
			return RESULT.OK;
		}

		/// <summary>Nothing is heard, so a released event has nothing left to play and goes at once.</summary>
		public RESULT release()
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			stop(STOP_MODE.IMMEDIATE);
			raise(d, EVENT_CALLBACK_TYPE.DESTROYED, IntPtr.Zero);
			StandInHandles.Remove(d.channel_group.handle);
			StandInHandles.Remove(handle);
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			var d = data;
			state = d != null ? d.state : PLAYBACK_STATE.STOPPED;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setPaused(bool paused)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.Pause(paused);
			return RESULT.OK;
		}

		public RESULT getPaused(out bool paused)
		{
			var d = data;
			paused = d != null && d.paused;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getTimelinePosition(out int position)
		{
			var d = data;
			position = d != null ? (int)(d.SecondsPlayed() * 1000.0) : 0;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT isVirtual(out bool virtualState)
		{
			virtualState = false;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setVolume(float volume)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume, out float finalvolume)
		{
			var d = data;
			// finalvolume is the instance's own volume, not reduced by buses, VCAs or snapshots as
			// it is in FMOD Studio; getPitch gives finalpitch the same way.
			volume = finalvolume = d != null ? d.volume : 0f;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setPitch(float pitch)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.pitch = pitch;
			return RESULT.OK;
		}

		public RESULT getPitch(out float pitch, out float finalpitch)
		{
			var d = data;
			pitch = finalpitch = d != null ? d.pitch : 0f;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setProperty(EVENT_PROPERTY index, float value)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.properties[index] = value;
			return RESULT.OK;
		}

		public RESULT setListenerMask(uint mask)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.listener_mask = mask;
			return RESULT.OK;
		}

		public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.attributes = attributes;
			return RESULT.OK;
		}

		/// <summary>An instance attached to an object follows that object's transform.</summary>
		public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
		{
			var d = data;
			attributes = new ATTRIBUTES_3D();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (d.attached != null)
				d.attributes = FMODUnity.RuntimeUtils.To3DAttributes(d.attached);
			attributes = d.attributes;
			return RESULT.OK;
		}

		internal void attach(UnityEngine.Transform t)
		{
			var d = data;
			if (d != null) d.attached = t;
		}

		public RESULT getParameterCount(out int count)
		{
			var d = data;
			count = d != null ? d.parameters.Count : 0;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setParameterValue(string name, float value)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			// Any name is accepted and added the first time it is set, whereas FMOD Studio returns
			// an error for a name the event lacks. An instance's parameter indices therefore
			// follow the order in which names were first set, and its count can exceed the
			// description's count of zero.
			int i = d.parameters.FindIndex(p => p.Key == name);
			if (i < 0) d.parameters.Add(new KeyValuePair<string, float>(name, value));
			else d.parameters[i] = new KeyValuePair<string, float>(name, value);
			return RESULT.OK;
		}

		public RESULT getParameterValue(string name, out float value, out float finalvalue)
		{
			var d = data;
			value = finalvalue = 0f;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			int i = d.parameters.FindIndex(p => p.Key == name);
			if (i < 0) return RESULT.ERR_EVENT_NOTFOUND;
			value = finalvalue = d.parameters[i].Value;
			return RESULT.OK;
		}

		public RESULT setParameterValueByIndex(int index, float value)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (index < 0 || index >= d.parameters.Count) return RESULT.ERR_INVALID_PARAM;
			d.parameters[index] = new KeyValuePair<string, float>(d.parameters[index].Key, value);
			return RESULT.OK;
		}

		public RESULT setParameterValuesByIndices(int[] indices, float[] values, int count)
		{
			for (int i = 0; i < count; ++i)
			{
				var r = setParameterValueByIndex(indices[i], values[i]);
				if (r != RESULT.OK) return r;
			}
			return RESULT.OK;
		}

		public RESULT getChannelGroup(out ChannelGroup group)
		{
			var d = data;
			group = d != null ? d.channel_group : new ChannelGroup();
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.callback = callback;
			d.callback_mask = callback != null ? callbackmask : 0;
			return RESULT.OK;
		}

		public RESULT setUserData(IntPtr userdata)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.user_data = userdata;
			return RESULT.OK;
		}

		public RESULT getUserData(out IntPtr userdata)
		{
			var d = data;
			userdata = d != null ? d.user_data : IntPtr.Zero;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
	}

	class BusData
	{
		public string path;
		public float volume = 1f;
		public bool mute, locked;
		public ChannelGroup channel_group;
	}

	public struct Bus
	{
		public IntPtr handle;

		BusData data { get { return StandInHandles.Get<BusData>(handle); } }

		public bool isValid() { return data != null; }

		public RESULT setVolume(float volume)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume, out float finalvolume)
		{
			var d = data;
			volume = finalvolume = d != null ? d.volume : 0f;
			if (d != null && d.mute) finalvolume = 0f;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setMute(bool mute)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.mute = mute;
			return RESULT.OK;
		}

		public RESULT getMute(out bool mute)
		{
			var d = data;
			mute = d != null && d.mute;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		/// <summary>The bus's channel group exists from the lock on, as in the library.</summary>
		public RESULT lockChannelGroup()
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.locked = true;
			if (!d.channel_group.hasHandle())
				d.channel_group = new ChannelGroup(StandInHandles.Add(new ChannelGroupData()));
			return RESULT.OK;
		}

		public RESULT unlockChannelGroup()
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			d.locked = false;
			return RESULT.OK;
		}

		public RESULT getChannelGroup(out ChannelGroup group)
		{
			var d = data;
			group = d != null ? d.channel_group : new ChannelGroup();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			return group.hasHandle() ? RESULT.OK : RESULT.ERR_STUDIO_NOT_LOADED;
		}
	}

	class SystemData
	{
		public readonly Dictionary<string, Bank> banks = new Dictionary<string, Bank>();
		public readonly Dictionary<string, EventDescription> events = new Dictionary<string, EventDescription>();
		public readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
		public int num_listeners = 1;
		public readonly ATTRIBUTES_3D[] listeners = new ATTRIBUTES_3D[8];
	}

	/// <summary>The studio system: banks, event and bus lookups by path, and listeners.</summary>
	public struct System
	{
		public IntPtr handle;

		SystemData data { get { return StandInHandles.Get<SystemData>(handle); } }

		public static RESULT create(out System studiosystem)
		{
			studiosystem = new System { handle = StandInHandles.Add(new SystemData()) };
			return RESULT.OK;
		}

		public bool isValid() { return data != null; }

		static string bank_key(string path)
		{
			return path.StartsWith("bank:/") ? path.Substring(6) : path;
		}

		public RESULT loadBankFile(string filename, out Bank bank)
		{
			var d = data;
			bank = new Bank();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			string key = bank_key(global::System.IO.Path.GetFileNameWithoutExtension(filename));
			if (!d.banks.TryGetValue(key, out bank))
				d.banks[key] = bank = new Bank { handle = StandInHandles.Add(new BankData { path = "bank:/" + key }) };
			return RESULT.OK;
		}

		public RESULT unloadBank(string name)
		{
			var d = data;
			Bank bank;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (!d.banks.TryGetValue(bank_key(name), out bank)) return RESULT.ERR_EVENT_NOTFOUND;
			d.banks.Remove(bank_key(name));
			StandInHandles.Remove(bank.handle);
			return RESULT.OK;
		}

		public RESULT getBank(string path, out Bank bank)
		{
			var d = data;
			bank = new Bank();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			return d.banks.TryGetValue(bank_key(path), out bank) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
		}

		public int bankCount { get { var d = data; return d != null ? d.banks.Count : 0; } }

		/// <summary>With no bank contents to check against, every event or snapshot path names an event.</summary>
		public RESULT lookupID(string path, out Guid id)
		{
			id = Guid.Empty;
			if (data == null) return RESULT.ERR_INVALID_HANDLE;
			if (string.IsNullOrEmpty(path) || !(path.StartsWith("event:/") || path.StartsWith("snapshot:/")))
				return RESULT.ERR_EVENT_NOTFOUND;
			// The ID is made from the path text alone, so one path always gives the same ID, but
			// it is not the ID that FMOD Studio stores in a bank.
			id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(path)));
			return RESULT.OK;
		}

		public RESULT getEvent(string path, out EventDescription description)
		{
			var d = data;
			Guid id;
			description = new EventDescription();
			var r = lookupID(path, out id);
			if (r != RESULT.OK) return r;
			if (!d.events.TryGetValue(path, out description))
				d.events[path] = description = new EventDescription { handle = StandInHandles.Add(new EventDescriptionData { path = path, id = id }) };
			return RESULT.OK;
		}

		public RESULT getBus(string path, out Bus bus)
		{
			var d = data;
			bus = new Bus();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			// Any path under bus:/ gives a bus, created on its first lookup, whereas FMOD Studio
			// returns an error for a bus that is not in a loaded bank.
			if (path == null || !path.StartsWith("bus:/")) return RESULT.ERR_EVENT_NOTFOUND;
			if (!d.buses.TryGetValue(path, out bus))
				d.buses[path] = bus = new Bus { handle = StandInHandles.Add(new BusData { path = path }) };
			return RESULT.OK;
		}

		public RESULT flushCommands() { return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }

		public RESULT flushSampleLoading() { return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }

		public RESULT setNumListeners(int numlisteners)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (numlisteners < 1 || numlisteners > d.listeners.Length) return RESULT.ERR_INVALID_PARAM;
			d.num_listeners = numlisteners;
			return RESULT.OK;
		}

		public RESULT getNumListeners(out int numlisteners)
		{
			var d = data;
			numlisteners = d != null ? d.num_listeners : 0;
			return d != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes)
		{
			var d = data;
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (listener < 0 || listener >= d.num_listeners) return RESULT.ERR_INVALID_PARAM;
			d.listeners[listener] = attributes;
			return RESULT.OK;
		}

		public RESULT getListenerAttributes(int listener, out ATTRIBUTES_3D attributes)
		{
			var d = data;
			attributes = new ATTRIBUTES_3D();
			if (d == null) return RESULT.ERR_INVALID_HANDLE;
			if (listener < 0 || listener >= d.num_listeners) return RESULT.ERR_INVALID_PARAM;
			attributes = d.listeners[listener];
			return RESULT.OK;
		}
	}
}
