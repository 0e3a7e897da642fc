using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The game booted once for the whole test run, as the Player starts it: the first scene, the
/// [RuntimeInitializeOnLoadMethod] methods, then frames until AppManager reports inited. The start
/// UI scene is a test one holding only UIInit, so no title screen takes the UI from the screen tests.
/// </summary>
public sealed class BootedGame
{
	public const string StartUiScene = "TestUIInit";
	public static readonly string UserFolder = Path.Combine(Path.GetTempPath(), "game-tests-user-" + Environment.ProcessId);
	static bool s_booted;

	public BootedGame()
	{
		if (s_booted) return;
		s_booted = true;
		Directory.CreateDirectory(UserFolder);
		Environment.SetEnvironmentVariable("USERPROFILE", UserFolder);
		Player.Start(StartUiScene);
		RunUntil(() => DORNEMEX.Globals.AppManager.IsInited(), 1200);
		// The start UI scene builds the UI services (window manager, screen history...) in UIInit.Start.
		StartUiInited = RunUntil(() => UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.UIInit>()?.IsInited() == true, 1200);
	}

	/// <summary>Whether the start UI scene loaded and its UIInit ran to its end during the boot.</summary>
	public static bool StartUiInited { get; private set; }

	/// <summary>Steps frames until the condition holds; false if it never did within max_frames.</summary>
	public static bool RunUntil(Func<bool> condition, int max_frames = 1200)
	{
		for (int i = 0; i < max_frames; i++)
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

	class CoroutineHost : MonoBehaviour { }
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<BootedGame> { }
