// Stand-in for the Unity player: it plays the engine's part and no more. It loads the game
// assembly, runs its [RuntimeInitializeOnLoadMethod] methods around the first scene's load, then
// steps frames until Application.Quit or the frame count given on the command line, printing the
// game's log as it goes. Keys typed at its terminal (Enter, Esc, Tab, arrows, letters) are the keyboard's;
// at a terminal the frames come at the engine's frame rate in wall time, with its input redirected (a
// check's run) as fast as they can.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Player
{
	public const string FirstScene = "Boot";
	public const string DefaultStartUiScene = "UIInit";

	/// <summary>Loads the game and its first scene, as the engine does before the first frame.</summary>
	public static Assembly Start(string start_ui_scene)
	{
		Assembly game = Assembly.Load("Assembly-CSharp");
		Engine.RunInitializeMethods(game, RuntimeInitializeLoadType.SubsystemRegistration);
		Engine.RunInitializeMethods(game, RuntimeInitializeLoadType.AfterAssembliesLoaded);
		Engine.RunInitializeMethods(game, RuntimeInitializeLoadType.BeforeSplashScreen);
		Engine.RunInitializeMethods(game, RuntimeInitializeLoadType.BeforeSceneLoad);

		// Scenes named after one of the game's MonoBehaviour classes load as one root object carrying it.
		SceneBuilder.Install(game);

		// The first scene holds one root object: LoadAfterAppManagerInits, with the start UI scene's name.
		Action<Scene> contents = SceneManager.SceneContents;
		SceneManager.SceneContents = scene =>
		{
			if (scene.name != FirstScene) { contents?.Invoke(scene); return; }
			Type boot = game.GetType("LoadAfterAppManagerInits", true);
			GameObject root = new GameObject(boot.Name);
			root.SetActive(false);
			Component c = root.AddComponent(boot);
			boot.GetField("m_startUiScene", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, start_ui_scene);
			root.SetActive(true);
		};
		Engine.LoadFirstScene(FirstScene);

		Engine.RunInitializeMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
		return game;
	}

	static KeyCode TerminalKey(ConsoleKey k)
	{
		switch (k)
		{
			case ConsoleKey.Enter: return KeyCode.Return;
			case ConsoleKey.Escape: return KeyCode.Escape;
			case ConsoleKey.UpArrow: return KeyCode.UpArrow;
			case ConsoleKey.DownArrow: return KeyCode.DownArrow;
			case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
			case ConsoleKey.RightArrow: return KeyCode.RightArrow;
			case ConsoleKey.Tab: return KeyCode.Tab;
			default: return k >= ConsoleKey.A && k <= ConsoleKey.Z ? KeyCode.A + (k - ConsoleKey.A) : KeyCode.None;
		}
	}

	static int Main(string[] args)
	{
		int frames = -1;
		string start_ui_scene = DefaultStartUiScene;
		foreach (string a in args)
		{
			if (int.TryParse(a, out int n)) frames = n;
			else if (a.StartsWith("--start-ui-scene=")) start_ui_scene = a.Substring("--start-ui-scene=".Length);
		}

		Application.logMessageReceived += (condition, stack, type) =>
		{
			Console.WriteLine("[" + type + "] " + condition);
			if (type == LogType.Exception) Console.WriteLine(stack);
		};
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Player] scene loaded: " + scene.name + " (" + mode + ")");

		Start(start_ui_scene);
		KeyCode held = KeyCode.None;
		float changed_at = -1f;
		bool paced = !Console.IsInputRedirected;
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; frames < 0 || frame < frames; frame++)
		{
			if (Engine.QuitRequested) break;
			// A key typed at the terminal is one press of the engine's keyboard: the game samples the keyboard in Update
			// and reads that sample in a later fixed step, so the key is down until a fixed step has run after an Update
			// that saw it down, then up until one has run after an Update that saw it up, before the next typed key goes down.
			bool changed = false;
			if (Time.fixedTime > changed_at)
			{
				if (held != KeyCode.None) { Input.SetKey(held, false); held = KeyCode.None; changed = true; }
				else if (!Console.IsInputRedirected && Console.KeyAvailable)
				{
					held = TerminalKey(Console.ReadKey(true).Key);
					if (held != KeyCode.None) { Input.SetKey(held, true); changed = true; }
				}
			}
			Engine.Step();
			if (changed) changed_at = Time.fixedTime;
			int ahead = (int)((frame + 1) * Time.FrameStep * 1000 - clock.ElapsedMilliseconds);
			if (paced && ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
		Engine.Shutdown();
		Console.WriteLine("[Player] stopped after " + Time.frameCount + " frames" + (Engine.QuitRequested ? " (Application.Quit)" : ""));
		return Application.ExitCode;
	}
}
