using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The game booted once for the whole test run, as the Player starts it: the first scene, the
/// [RuntimeInitializeOnLoadMethod] methods, then frames until AppManager reports inited. The flow
/// tests (tests/Flow, a process of their own) boot the real start UI scene and drive the program from
/// its title screen with keys; the other tests boot a start UI scene holding only UIInit, so no title
/// screen takes the UI from the screens they open.
/// </summary>
public sealed class BootedGame
{
#if FLOW
	public const string StartUiScene = Player.DefaultStartUiScene;
#else
	public const string StartUiScene = "TestUIInit";
#endif
	/// <summary>A new user folder for each test run (a process id may come again, with an old run's saves).</summary>
	public static readonly string UserFolder = Directory.CreateTempSubdirectory("game-tests-user-").FullName;
	static bool s_booted;

	public BootedGame()
	{
		if (s_booted) return;
		s_booted = true;
		Directory.CreateDirectory(UserFolder);
		Environment.SetEnvironmentVariable("USERPROFILE", UserFolder);
		// The engine's temporary cache (the news feed's) is the machine's otherwise, shared by test processes.
		Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(UserFolder, "Temp"));
		Application.logMessageReceived += (condition, stack, type) =>
		{
			if (type == LogType.Exception || type == LogType.Error) Errors.Add(condition + Environment.NewLine + stack);
		};
		Player.Start(StartUiScene);
		RunUntil(() => DORNEMEX.Globals.AppManager.IsInited(), 1200);
		// The start UI scene builds the UI services (window manager, screen history...) in UIInit.Start.
		StartUiInited = RunUntil(() => UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.UIInit>()?.IsInited() == true, 1200);
#if FLOW
		RunUntil(() => TopScreen == "Common_MachTitleHandler", 1200);
#endif
	}

	/// <summary>Whether the start UI scene loaded and its UIInit ran to its end during the boot.</summary>
	public static bool StartUiInited { get; private set; }

	/// <summary>The exceptions and errors the game has logged since the boot.</summary>
	public static readonly List<string> Errors = new List<string>();

	/// <summary>
	/// Steps frames until the condition holds; false if it never did within max_frames. Frames a save
	/// takes don't count: the game writes its save on a thread, which takes its time however fast the
	/// frames are stepped.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, int max_frames = 1200)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < max_frames || DORNEMEX.Utility.MemCard.MemCardSystem.IsSaving() && clock.Elapsed.TotalMinutes < 2; i++)
		{
			if (condition()) return true;
			Engine.Step();
		}
		return condition();
	}

	/// <summary>Runs a coroutine of the game's to its end, frame by frame, as the engine would.</summary>
	public static bool Run(IEnumerator routine, int max_frames = 1200)
	{
		bool done = false;
		GameObject host = new GameObject("test coroutine");
		host.AddComponent<CoroutineHost>().StartCoroutine(Wrap(routine, () => done = true));
		bool finished = RunUntil(() => done, max_frames);
		UnityEngine.Object.Destroy(host);
		return finished;
	}

	/// <summary>The routine, then on_done once it has ended.</summary>
	public static IEnumerator Wrap(IEnumerator routine, Action on_done)
	{
		yield return routine;
		on_done();
	}

	/// <summary>The window manager's stack of screen handlers (null before there is one).</summary>
	public static Stack<IMachScreenHandler> ScreenHandlers
	{
		get
		{
			MachUIWindowManager wm = MachUIWindowManager.Instance;
			FieldInfo f = typeof(MachUIWindowManager).GetField("m_screen_handler_stack", BindingFlags.NonPublic | BindingFlags.Instance);
			return wm == null ? null : (Stack<IMachScreenHandler>)f.GetValue(wm);
		}
	}

	/// <summary>The screen handler on top of the window manager's stack ("" when none).</summary>
	public static string TopScreen
	{
		get
		{
			Stack<IMachScreenHandler> stack = ScreenHandlers;
			return stack == null || stack.Count == 0 ? "" : stack.Peek().GetType().Name;
		}
	}

	/// <summary>The screen of the handler of this type on the window manager's stack, the topmost one (null when none).</summary>
	public static IMachScreen ScreenOf(string handler)
	{
		Stack<IMachScreenHandler> stack = ScreenHandlers;
		if (stack != null)
			foreach (IMachScreenHandler h in stack)
				if (h.GetType().Name == handler) return h.GetScreen();
		return null;
	}

	/// <summary>Steps frames until that screen handler is on top and has stayed there a few frames (its screen shown).</summary>
	public static bool RunUntilTop(string handler, int max_frames = 3000)
	{
		int settled = 0;
		return RunUntil(() => (settled = TopScreen == handler ? settled + 1 : 0) > 20, max_frames);
	}

	/// <summary>A key of the keyboard pressed as a user does: held for a few frames, then let go.</summary>
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		for (int i = 0; i < 10; i++) Engine.Step();
		Input.SetKey(key, false);
		for (int i = 0; i < 20; i++) Engine.Step();
	}

	/// <summary>A key pressed, then the screen it should bring up on top (the flow tests' step).</summary>
	public static void Step(KeyCode key, string next, int max_frames = 3000)
	{
		Press(key);
		Assert.True(RunUntilTop(next, max_frames), "expected " + next + ", on " + TopScreen);
	}

	/// <summary>
	/// From wherever the last test left the program to the main menu waiting for input, with Career
	/// selected as on its first showing (the menu remembers the last tile: the arrows take it to the
	/// top left, then one to the right): Enter on the title and through a first-run setup, Escape out
	/// of anything else (Enter on a popup asking to leave). The licence is the test's to set.
	/// Between screens and on the loading screen it waits, up to two minutes, pressing nothing: the
	/// program loads the save data and assets on threads, in wall time however fast the frames are stepped.
	/// </summary>
	public static bool ToMainMenu(int max_presses = 40)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < max_presses && clock.Elapsed.TotalMinutes < 2; )
		{
			if (RunUntilTop("Common_GridMainMenuHandler", 600))
			{
				foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.RightArrow }) Press(k);
				return true;
			}
			string top = TopScreen;
			// The main menu itself may have opened in the last frames of the wait: wait on (Escape would take it back to the title).
			if (top == "" || top == "Common_LoadingAssetsHandler" || top == "Common_GridMainMenuHandler") continue;
			bool enter = top == "Common_MachTitleHandler" || top.StartsWith("Intro_") || top == "Common_MachWinJingleHandler" || top == "MachPopupHandler";
			Press(enter ? KeyCode.Return : KeyCode.Escape);
			i++;
		}
		return false;
	}

	/// <summary>A paid licence for the length of a test (the test's own call); unpaid again on dispose.</summary>
	public static IDisposable PaidLicence()
	{
		Store.StoreService.SetForTest(Store.Licence.Full, 0);
		return new Unpaid();
	}

	sealed class Unpaid : IDisposable { public void Dispose() { Store.StoreService.SetForTest(Store.Licence.Trial, 0); } }

	/// <summary>A local port free now (the system's pick for a listener, let go at once): for a test's own web service, or an address nothing answers.</summary>
	public static int FreePort()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>
	/// The web service stand-in started on a free local port. Test processes start side by side: one
	/// may take the port another probed before that one's service binds it, which then takes another.
	/// </summary>
	public static WebServiceStandIn.Server StartWebService()
	{
		for (int i = 0; ; i++)
		{
			var server = new WebServiceStandIn.Server(FreePort());
			try { server.Start(); return server; }
			catch (Exception) when (i < 9) { server.Dispose(); }
		}
	}

	class CoroutineHost : MonoBehaviour { }
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<BootedGame> { }
