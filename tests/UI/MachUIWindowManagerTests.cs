/*
 * Drives MachUIWindowManager.DoScreen on the booted game with a handler that pushes a second
 * screen over itself, and checks that each screen loads the "TestScreen" scene under UI_Attach's
 * screen attach point and that only the top screen sees accept input. The test swaps
 * SceneManager.SceneContents so that loading "TestScreen" builds it from the TestScreen class. It
 * records loaded scene names and logged errors, and feeds accept through an AffirmingInputDevice
 * bound to player 0. The finally block undoes every hook, the device registration and the created
 * objects, so later tests in the shared "Game" collection start clean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace DORNEMEX.UI
{
	/// <summary>
	/// The screen the library maps to the scene "TestScreen"; that scene is built from this class.
	/// Silent: the booted game holds no DORNEMEXAudio to play UI sounds with.
	/// </summary>
	public class TestScreen : AMachScreen { public TestScreen() { m_is_silent = true; } }
}

namespace Tests.UI
{
	[Collection("Game")]
	public class MachUIWindowManagerTests
	{
		/// <summary>Waits for accept; pushes a second screen over itself first, if asked to.</summary>
		class AcceptHandler : AMachScreenHandler<HandlerReturn>
		{
			public AcceptHandler child;
			public bool push_child;
			public bool updating;
			public AcceptHandler(bool push, string screen) : base(screen, HandlerAction.HA_PRESENT) { push_child = push; }
			protected override IEnumerator mach_update()
			{
				updating = true;
				// Only the outer handler pushes; the child is built with push false, so nesting
				// stops at one level.
				if (push_child)
				{
					// A screen type missing from the library's map falls back to the test screen scene.
					child = new AcceptHandler(false, "Tests.UI.UnmappedScreen");
					yield return MachUIWindowManager.DoScreen(child);
				}
				while (!m_input_state.ACCEPT_BTN) yield return null;
				SetReturnValue(new HandlerReturn(HandlerAction.HA_ACCEPT));
			}
			public override HandlerReturn GetExitValue() { return new HandlerReturn(HandlerAction.HA_EXIT); }
			public IMachScreen Screen { get { return m_screen; } }
			public bool HasAccept { get { return m_input_state.ACCEPT_BTN; } }
		}

		[Fact]
		public void DoScreenLoadsTheMappedSceneRunsTheHandlerAndOnlyTheTopOneGetsInput()
		{
			Assert.True(BootedGame.StartUiInited);
			SceneBuilder.Build(typeof(UIInit).Assembly, nameof(UI_Attach));
			GameObject attach = UI_Attach.Instance.gameObject;
			Action<Scene> contents = SceneManager.SceneContents;
			// The previous SceneContents callback still runs, so other scenes build as before. The
			// mapped TestScreen and the unmapped child both resolve to "TestScreen", so two loads
			// of it are expected.
			SceneManager.SceneContents = s => { contents?.Invoke(s); if (s.name == "TestScreen") SceneBuilder.Build(typeof(TestScreen).Assembly, s.name); };
			List<string> loaded = new List<string>();
			UnityEngine.Events.UnityAction<Scene, LoadSceneMode> on_loaded = (s, m) => loaded.Add(s.name);
			SceneManager.sceneLoaded += on_loaded;
			List<string> faults = new List<string>();
			Application.LogCallback on_log = (c, st, t) => { if (t == LogType.Exception || t == LogType.Error) faults.Add(c); };
			Application.logMessageReceived += on_log;
			IMGIInputDevice affirm = new AffirmingInputDevice();
			GameObject runner = new GameObject("runner", typeof(Runner));
			try
			{
				AcceptHandler h = new AcceptHandler(true, typeof(TestScreen).ToString());
				runner.GetComponent<Runner>().StartCoroutine(MachUIWindowManager.DoScreen(h));
				// The child updating means the outer handler is suspended inside the child's
				// DoScreen, with both scenes loaded.
				Assert.True(BootedGame.RunUntil(() => h.child != null && h.child.updating, 120));
				Assert.Equal(new[] { "TestScreen", "TestScreen" }, loaded);
				Assert.Equal(UI_Attach.Instance.GetScreenAttachPoint().transform, ((TestScreen)h.Screen).transform.parent);
				GameObject parent_screen = ((TestScreen)h.Screen).gameObject;

				// One press of accept: the screen on top returns, the one below it stays.
				InputSys.Global().RegisterDevice(affirm);
				InputSys.Global().GetPlayerControls(0).AssociateDevice(affirm);
				bool below_got_it = false;
				// below_got_it is OR-ed over every frame, so even a single frame of accept
				// reaching the lower screen fails the check.
				Assert.True(BootedGame.RunUntil(() => { below_got_it |= h.HasAccept; return h.child.GetReturnValue() != null; }, 60));
				Assert.Equal(HandlerAction.HA_ACCEPT, h.child.GetReturnValue().actionToExit);
				Assert.False(below_got_it);
				// These 100 extra frames show that the press that closed the child did not also
				// close the screen below.
				BootedGame.RunUntil(() => false, 100);
				Assert.Null(h.GetReturnValue());

				// The next press reaches the screen below; it returns and is popped.
				Assert.True(BootedGame.RunUntil(() => h.GetReturnValue() != null, 300));
				Assert.Equal(HandlerAction.HA_ACCEPT, h.GetReturnValue().actionToExit);
				// The transition-offs run inside a coroutine on the runner; the popped outer
				// screen's GameObject then has to be destroyed and its scene unloaded.
				runner.GetComponent<Runner>().StartCoroutine(StartOffs());
				Assert.True(BootedGame.RunUntil(() => parent_screen == null, 60));
				Assert.False(SceneManager.GetSceneByName("TestScreen").isLoaded);
				// faults holds every error or exception logged during the whole run, not just this
				// last step.
				Assert.Empty(faults);
			}
			finally
			{
				InputSys.Global().ClearDeviceAssociations(affirm);
				InputSys.Global().DeregisterDevice(affirm);
				Application.logMessageReceived -= on_log;
				SceneManager.sceneLoaded -= on_loaded;
				SceneManager.SceneContents = contents;
				UnityEngine.Object.Destroy(runner);
				UnityEngine.Object.Destroy(attach);
			}
		}

		static IEnumerator StartOffs() { MachUIWindowManager.StartTransitionOffs(); yield break; }

		public class Runner : MonoBehaviour { }
	}
}
