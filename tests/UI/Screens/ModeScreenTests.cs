using DORNEMEX;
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
	}
}
