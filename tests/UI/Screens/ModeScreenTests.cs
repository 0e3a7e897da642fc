/*
 * Screen tests in the "Screens" collection, each starting after ScreenTestKit.EnsureUI. The hub
 * test shows a real handler and reads the value it hands back. The top bar test builds a bar and
 * gives it four header slots, each with an Animator and a text component. It then drives frames
 * around StartHeading and RemoveAllHeadings and checks which text ends in the first slot. The bar
 * is always destroyed, even when an assertion fails.
 */
using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Career_IntroHub;
using DORNEMEX.Utility;
using Xunit;

namespace Tests.UI.Screens
{
	[Collection("Screens")]
	public class ModeScreenTests
	{
		public ModeScreenTests() { ScreenTestKit.EnsureUI(); }

		[Fact]
		public void Career_hub_starts_the_career_from_its_first_card()
		{
			var handler = new Career_IntroHubHandler(LeagueType.MAX);
			Assert.True(ScreenTestKit.Show(handler));
			Assert.Equal(HandlerAction.HA_ACCEPT, handler.GetReturnValue().actionToExit);
			Assert.Equal(Career_IntroHubReturn.ReturnValue.START, handler.GetReturnValue().selection);
		}

		[Fact]
		public void Top_bar_keeps_a_new_heading_started_while_the_old_ones_go_away()
		{
			// A bar an earlier test destroyed goes at the frame's end.
			BootedGame.RunUntil(() => !ModeTopBar.isInstantiated, 2);
			UnityEngine.GameObject bar = UnityEngine.StandIn.SceneBuilder.Build(typeof(ModeTopBar).Assembly, nameof(ModeTopBar));
			try
			{
				// Its header slots, as the front end's top bar holds them.
				var slots = new TMPro.TextMeshProUGUI[4];
				for (int i = 0; i < slots.Length; i++)
				{
					var slot = new UnityEngine.GameObject("Header" + i);
					slot.AddComponent<UnityEngine.Animator>();
					slots[i] = slot.AddComponent<TMPro.TextMeshProUGUI>();
					// Passing false keeps the slot's local transform instead of its world
					// position.
					slot.transform.SetParent(ModeTopBar.Instance.transform, false);
				}
				// A condition that is never true just lets frames pass: 2 here, and 60 later so
				// the heading changes can run their course.
				BootedGame.RunUntil(() => false, 2);
				ModeTopBar.Instance.StartHeading("CAREER", "HUB");
				BootedGame.RunUntil(() => false, 2);
				ModeTopBar.Instance.RemoveAllHeadings();
				ModeTopBar.Instance.StartHeading("RACE");
				BootedGame.RunUntil(() => false, 60);
				Assert.Equal("RACE", slots[0].text);
				Assert.True(slots[0].gameObject.activeSelf);
			}
			finally
			{
				// Deferred like every Destroy, which is why the next test waits for isInstantiated
				// to clear.
				UnityEngine.Object.Destroy(bar);
			}
		}
	}
}
