/*
 * Runs the standalone options menu. It refreshes DLC, shows the options tab root screen with the
 * top bar in options mode and blur, and then exits, so the state loop passes through only once.
 */
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.Game;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_TabRoot;

namespace DORNEMEX.UI
{
	public class OptionsRunner : AModeRunner
	{
		public OptionsRunner() 
		{
		}

    	private enum STATE
		{
			OPTIONS_MENU,
			EXIT
		}

		public override IEnumerator Run()
		{
			STATE state = STATE.OPTIONS_MENU;

			while(state != STATE.EXIT)
			{
				switch(state)
				{
				case STATE.OPTIONS_MENU:
					yield return DLCManager.UpdateDLC();
					
					var handler = new Options_TabRootHandler(DORNEMEX.UI.Screens.Options_MachAdjustSettings.ScreenSource.OPTIONS);
					yield return MachUIWindowManager.DoScreen(handler, ModeTopBar.Instance.SetStartingMode(ModeTopBar.BarMode.OPTIONS, ModeTopBar.BlurMode.ON));
					
					state = STATE.EXIT;
					break;
				}
				yield return null;
			}
		}
	}
}
