using System.Collections.Generic;
using System.Reflection;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The front end from the main menu and the title, with the keyboard: the keys, the shared popups, the upsell, options and news.</summary>
[Collection("Game")]
public class FrontEndFlowTests
{
	static void Step(KeyCode key, string next, int max_frames = 3000)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next, max_frames), "expected " + next + ", on " + BootedGame.TopScreen);
	}

	static IMachScreen TopScreenOf()
	{
		FieldInfo f = typeof(MachUIWindowManager).GetField("m_screen_handler_stack", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Stack<IMachScreenHandler>)f.GetValue(MachUIWindowManager.Instance)).Peek().GetScreen();
	}

	/// <summary>From the main menu, the top-left tile (Challenges), the arrows given, then Enter.</summary>
	static void OpenTile(string tile, string next, params KeyCode[] arrows)
	{
		Assert.True(BootedGame.ToMainMenu());
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow }) BootedGame.Press(k);
		foreach (KeyCode k in arrows) BootedGame.Press(k);
		Assert.Equal(tile, TopScreenOf().GetValue<string>("GetSelectedPayload"));
		Step(KeyCode.Return, next);
	}

	static int Tab() { return TopScreenOf().GetValue<int>("GetSelectedTab"); }

	[Fact]
	public void E_and_Q_page_the_options_tabs()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile("OPTIONS", "Options_TabRootHandler", KeyCode.DownArrow, KeyCode.DownArrow);
			Assert.Equal(0, Tab());
			BootedGame.Press(KeyCode.E);
			Assert.Equal(1, Tab());
			BootedGame.Press(KeyCode.E);
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(1, Tab());
			Assert.True(BootedGame.ToMainMenu());
			Assert.Empty(BootedGame.Errors);
		}
	}
}
