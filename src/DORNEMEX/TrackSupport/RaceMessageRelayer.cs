/*
 * Relays Unity lifecycle callbacks from one singleton object to subscribers through C# events.
 * Nothing is broadcast until every registered restrictor allows messages. Update then walks a
 * start sequence, one step per frame: first the black screen, then AWAKE, then START, then
 * LATE_START. Only after all four steps do Update, FixedUpdate, LateUpdate and OnGUI raise their
 * events. GenericMessageRestrictor lets a plain delegate act as a restrictor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Types;

namespace DORNEMEX.TrackSupport
{
	public class GenericMessageRestrictor : IMGIRaceMessageRelayRestrictor
	{
		Func<bool> m_are_messages_allowed_f;

		public GenericMessageRestrictor(Func<bool> are_messages_allowed_f)
		{
			m_are_messages_allowed_f = are_messages_allowed_f;
		}

		public bool MessagesAreAllowed()
		{
			return m_are_messages_allowed_f();
		}
	}

	//Somewhat dangerously centralizes execution ordering of scripts,
	//but saves a silly amount of GC life.
	public class DORNEMEXRaceMessageRelayer : MonoLazySingleton<DORNEMEXRaceMessageRelayer>
	{
		//These are flags so that when awake etc finish the next event can begin.
		//We do this because event handlers can trigger coroutines with waits that prevent the second event from popping up.
		private bool m_did_pre_awake = false;
		private bool m_did_awake = false;
		private bool m_did_start = false;
		private bool m_did_late_start = false;

		private GameObject m_blackscreen = null;

		private List<IMGIRaceMessageRelayRestrictor> m_restrictors = new List<IMGIRaceMessageRelayRestrictor>();
		/// <summary>
		/// Starts true, but with no restrictors registered, broadcasting proceeds anyway. Once
		/// cleared it is never set again, so restrictors added later have no effect.
		/// </summary>
		private bool m_is_restricted = true;

		public enum RaceMessage
		{
			AWAKE,
			START,
			LATE_START,
			FIXED_UPDATE,
			UPDATE,
			LATE_UPDATE,
			GUI,
		}

		public event Action e_OnAwake;
		public event Action e_OnStart;
		public event Action e_OnLateStart;
		public event Action e_OnEarlyFixedUpdate;
		public event Action e_OnFixedUpdate;
		public event Action e_OnUpdate;
		public event Action e_OnLateUpdate;
		public event Action e_OnGUI;

		//because we can't initialize these to nulls, we gotta wrap calls in null-checks...
		private void raise_event(Action a)
		{
			Action e = a;
			if (e != null)
			{
				e();
			}
		}

		/// <summary>
		/// True only after the pre-awake step and all three start messages have gone out.
		/// </summary>
		private bool did_start_seq()
		{
			return m_did_pre_awake && m_did_awake && m_did_start && m_did_late_start;
		}

		private bool can_broadcast_start_seq()
		{
			// The start sequence needs only the restriction lifted, while can_broadcast also needs
			// the sequence finished.
			if (m_restrictors.Count == 0 || !m_is_restricted) { return true; }
			return false;
		}

		private bool can_broadcast()
		{
			if (m_restrictors.Count == 0 || !m_is_restricted)
			{
				//dish out
				if (did_start_seq())
				{
					return true;
				}
			}
			return false;
		}

		private void broadcast_message(RaceMessage msg)
		{
			switch (msg)
			{
				case RaceMessage.AWAKE: raise_event(e_OnAwake); break;
				case RaceMessage.START: raise_event(e_OnStart); break;
				case RaceMessage.LATE_START: raise_event(e_OnLateStart); break;
				// Early fixed-update subscribers run before the normal fixed-update ones in the
				// same step.
				case RaceMessage.FIXED_UPDATE: raise_event(e_OnEarlyFixedUpdate); raise_event(e_OnFixedUpdate); break;
				case RaceMessage.UPDATE: raise_event(e_OnUpdate); break;
				case RaceMessage.LATE_UPDATE: raise_event(e_OnLateUpdate); break;
				case RaceMessage.GUI: raise_event(e_OnGUI); break;
				default: DORNEMEXDebug.Panic( "DORNEMEXRaceMessageRelayer: unhandled message " + msg ); break;
			}
		}

		private bool should_use_loading_indicator()
		{
			return DORNEMEXOptionsHub.GlobalObjectExists();
		}

		override protected void Awake()
		{
			base.Awake();
			name = "RaceMessageRelayer";
		}

		private void Start()
		{
			// Paired with the PopLoad in the pre-awake step of Update.
			if ( should_use_loading_indicator() )
				LoadingIndicator.PushLoad("DORNEMEXRaceMessageRelayer");
		}

		private void Update()
		{
			if (!AppManager.IsInited())
				return;

			//Detect when restriction is done.
			if (m_restrictors.Count > 0 && m_is_restricted)
			{
				// Ends up true when any restrictor still refuses, which keeps m_is_restricted set;
				// only a pass in which all of them allow lifts the restriction.
				bool all_allowed = false;
				for (int i = 0; i < m_restrictors.Count; ++i)
				{
					if (!m_restrictors[i].MessagesAreAllowed())
					{
						all_allowed = true;
						break;
					}
				}
				m_is_restricted = all_allowed;
			}

			if (can_broadcast_start_seq())
			{
				// Each step returns, so the start sequence spreads over four frames and no UPDATE
				// is raised until the frame after LATE_START.
				if (!m_did_pre_awake)
				{
					if ( should_use_loading_indicator() )
						LoadingIndicator.PopLoad("DORNEMEXRaceMessageRelayer");

					if ( should_use_loading_indicator() )
					{
						// The black screen stays until KillBlackScreen is called.
						m_blackscreen = DORNEMEXPhysicsPrefabWarehouse.InstantiateBlackScreen();
					}
					m_did_pre_awake = true;
					return;
				}
				if (m_did_pre_awake && !m_did_awake) {
					broadcast_message(RaceMessage.AWAKE);
					m_did_awake = true;
					return;
				}
				if (m_did_awake && !m_did_start) {
					broadcast_message(RaceMessage.START);
					m_did_start = true;
					return;
				}
				if (m_did_start && !m_did_late_start) {
					broadcast_message(RaceMessage.LATE_START);
					m_did_late_start = true;
					return;
				}
			}

			if (can_broadcast())
			{
				broadcast_message(RaceMessage.UPDATE);
			}
		}

		private void FixedUpdate()
		{
			if (can_broadcast())
			{
				broadcast_message(RaceMessage.FIXED_UPDATE);
			}
		}

		private void LateUpdate()
		{
			if (can_broadcast())
			{
				broadcast_message(RaceMessage.LATE_UPDATE);
			}
		}

		private void OnGUI()
		{
			if (can_broadcast())
			{
				broadcast_message(RaceMessage.GUI);
			}
		}

		protected override void OnDestroy()
		{
			// Dropping all subscribers here keeps the destroyed relayer from holding on to them.
			ClearEvents();
			base.OnDestroy();
		}

		//static so we don't have to instance who knows about this when the instance is created and consumes whatever might be presend ATM
		public static void TryAddRestrictor(IMGIRaceMessageRelayRestrictor restrictor)
		{
			// Restrictors take part only while the relayer is still restricted; see Update.
			Util.Ignore(DORNEMEXRaceMessageRelayer.Instance);
			DORNEMEXRaceMessageRelayer.Instance.m_restrictors.Add(restrictor);
		}

		public void KillBlackScreen()
		{
			if (m_blackscreen != null)
			{
				GameObject.Destroy(m_blackscreen);
				m_blackscreen = null;
			}
		}

		public void ClearEvents()
		{
			e_OnAwake = null;
			e_OnStart = null;
			e_OnLateStart = null;
			e_OnEarlyFixedUpdate = null;
			e_OnFixedUpdate = null;
			e_OnUpdate = null;
			e_OnLateUpdate = null;
			e_OnGUI = null;
		}
	}
}
