using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTitle;
using Xunit;

namespace Tests.UI.Screens
{
	[Collection("Screens")]
	public class ScreenTests
	{
		public ScreenTests() { ScreenTestKit.EnsureUI(); }

		[Fact]
		public void Title_accepts_on_a_pressed_affirm()
		{
			var handler = new Common_MachTitleHandler();
			Assert.True(ScreenTestKit.Show(handler));
			Assert.Equal(HandlerAction.HA_ACCEPT_NO_ANIM, handler.GetReturnValue().actionToExit);
			Assert.False(handler.GetReturnValue().please_quit);
		}
	}
}
