// Stand-in for the FMOD Unity integration (namespace FMODUnity): RuntimeManager, RuntimeUtils,
// StudioListener and the EventRef/BankRef inspector attributes. Banks are counted, not read; see
// fmod_studio.cs for what the studio stand-in keeps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
	[AttributeUsage(AttributeTargets.Field)]
	public class EventRefAttribute : PropertyAttribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class BankRefAttribute : PropertyAttribute { }

	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path) : base("FMOD Studio event not found '" + path + "'") { }
	}

	public class BusNotFoundException : Exception
	{
		public BusNotFoundException(string path) : base("FMOD Studio bus not found '" + path + "'") { }
	}

	public static class RuntimeUtils
	{
		public static FMOD.VECTOR ToFMODVector(this Vector3 vec)
		{
			return new FMOD.VECTOR { x = vec.x, y = vec.y, z = vec.z };
		}

		public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
		{
			return new FMOD.ATTRIBUTES_3D
			{
				forward = Vector3.forward.ToFMODVector(),
				up = Vector3.up.ToFMODVector(),
				position = pos.ToFMODVector(),
			};
		}

		public static FMOD.ATTRIBUTES_3D To3DAttributes(this Transform transform)
		{
			return new FMOD.ATTRIBUTES_3D
			{
				forward = transform.forward.ToFMODVector(),
				up = transform.up.ToFMODVector(),
				position = transform.position.ToFMODVector(),
			};
		}
	}

	public static class RuntimeManager
	{
		static FMOD.Studio.System s_studio;
		static FMOD.System s_lowlevel;
		static readonly Dictionary<string, int> s_bank_refs = new Dictionary<string, int>();

		public static bool IsInitialized { get { return s_studio.isValid(); } }

		public static FMOD.Studio.System StudioSystem
		{
			get
			{
				if (!s_studio.isValid())
				{
					FMOD.Studio.System.create(out s_studio);
					s_lowlevel = new FMOD.System { handle = FMOD.StandInHandles.Add(new object()) };
				}
				return s_studio;
			}
		}

		public static FMOD.System LowlevelSystem { get { var s = StudioSystem; return s_lowlevel; } }

		public static bool LiveUpdateIsEnabled() { return false; }

		/// <summary>Loads are counted per bank, as the integration does; a bank goes on the last unload.</summary>
		public static void LoadBank(string bankName, bool loadSamples = false)
		{
			int n;
			s_bank_refs.TryGetValue(bankName, out n);
			s_bank_refs[bankName] = n + 1;
			if (n > 0) return;
			FMOD.Studio.Bank bank;
			StudioSystem.loadBankFile(bankName + ".bank", out bank);
			if (loadSamples) bank.loadSampleData();
		}

		public static void UnloadBank(string bankName)
		{
			int n;
			if (!s_bank_refs.TryGetValue(bankName, out n)) return;
			if (--n > 0) { s_bank_refs[bankName] = n; return; }
			s_bank_refs.Remove(bankName);
			StudioSystem.unloadBank(bankName);
		}

		public static bool HasBankLoaded(string bankName) { return s_bank_refs.ContainsKey(bankName); }

		/// <summary>Loads finish at once, so none is ever pending.</summary>
		public static bool AnyBankLoading() { return false; }

		public static FMOD.Studio.EventDescription GetEventDescription(string path)
		{
			FMOD.Studio.EventDescription desc;
			if (StudioSystem.getEvent(path, out desc) != FMOD.RESULT.OK) throw new EventNotFoundException(path);
			return desc;
		}

		public static FMOD.Studio.EventInstance CreateInstance(string path)
		{
			FMOD.Studio.EventInstance inst;
			GetEventDescription(path).createInstance(out inst);
			return inst;
		}

		public static FMOD.Studio.Bus GetBus(string path)
		{
			FMOD.Studio.Bus bus;
			if (StudioSystem.getBus(path, out bus) != FMOD.RESULT.OK) throw new BusNotFoundException(path);
			return bus;
		}

		public static void PlayOneShot(string path, Vector3 position = new Vector3())
		{
			var inst = CreateInstance(path);
			inst.set3DAttributes(position.To3DAttributes());
			inst.start();
			inst.release();
		}

		public static void PlayOneShotAttached(string path, GameObject gameObject)
		{
			var inst = CreateInstance(path);
			inst.set3DAttributes(gameObject.transform.To3DAttributes());
			inst.start();
			inst.release();
		}

		/// <summary>The instance's 3D position follows the transform from now on.</summary>
		public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Component rigidBody)
		{
			// rigidBody is ignored here, so an attached instance gets no velocity, unlike the
			// integration, which takes velocity from a Rigidbody.
			instance.attach(transform);
		}

		public static void DetachInstanceFromGameObject(FMOD.Studio.EventInstance instance)
		{
			instance.attach(null);
		}
	}

	/// <summary>Hands its object's position to the studio system's listener ListenerNumber every frame.</summary>
	public class StudioListener : MonoBehaviour
	{
		public int ListenerNumber = 0;

		void Update()
		{
			RuntimeManager.StudioSystem.setListenerAttributes(ListenerNumber, transform.To3DAttributes());
		}
	}
}
