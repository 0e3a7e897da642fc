/*
 * Runs the career intro hub: it builds three fixed cards, forwards directional input to the screen
 * each frame, and exits with EXIT on cancel or with the focused card's ReturnValue on accept.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using System.Collections;
using DORNEMEX.Types;
using System.Collections.Generic;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_IntroHub
{
  public class Career_IntroHubHandler : AMachScreenHandler<Career_IntroHubReturn>
  {
    /// <summary>
    /// League forwarded to the screen; LeagueType.MAX makes it show the full-career banner.
    /// </summary>
    private LeagueType m_league;
    public Career_IntroHubHandler(LeagueType league) : base(typeof(Career_IntroHub).ToString(), HandlerAction.HA_PRESENT)
    {
      m_league = league;
    }

    protected override void mach_init()
    {
      // Card order sets grid position, and the first card, START, receives focus.
      var init_params = new IntroInitParams(
        new List<IntroItem>(new IntroItem[]
               {
                 new IntroItem(Career_IntroHubReturn.ReturnValue.START, "Start My Career"),
                 new IntroItem(Career_IntroHubReturn.ReturnValue.OPTIONS, "Career Options"),
                 new IntroItem(Career_IntroHubReturn.ReturnValue.STARTING_SERIES, "Custom Start")
               }), m_league);
      m_screen.DoImmediateAction<IntroInitParams>("InitializeButtons", init_params);
    }

    protected override IEnumerator mach_update()
    {
      // Loop until we get a return value.
      bool m_should_exit = false;
      while (!m_should_exit)
      {
        // These are independent ifs, so several directions pressed in one frame each move the
        // selection, in left, right, up, down order.
        if (m_input_state.LEFT)
        {
          m_screen.DoImmediateAction("SelectLeft");
        }
        if (m_input_state.RIGHT)
        {
          m_screen.DoImmediateAction("SelectRight");
        }
        if (m_input_state.UP)
        {
          m_screen.DoImmediateAction("SelectUp");
        }
        if (m_input_state.DOWN)
        {
          m_screen.DoImmediateAction("SelectDown");
        }
        if (m_input_state.CANCEL_BTN)
        {
          var exit_return = new Career_IntroHubReturn(HandlerAction.HA_BACK);
          exit_return.selection = Career_IntroHubReturn.ReturnValue.EXIT;
          SetReturnValue(exit_return);
          m_should_exit = true;
        }
        // Checked after cancel, so if both buttons register in the same frame the accept result
        // overwrites the back result.
        if (m_input_state.ACCEPT_BTN)
        {
          var exit_return = new Career_IntroHubReturn(HandlerAction.HA_ACCEPT);
          exit_return.selection = m_screen.GetValue<Career_IntroHubReturn.ReturnValue>("GetSelection");
          SetReturnValue(exit_return);
          m_should_exit = true;
        }

        // Wait until the next frame.
        yield return null;
      }
    }

    public override Career_IntroHubReturn GetExitValue()
    {
      // The selection field keeps its default value 0, which is START.
      return new Career_IntroHubReturn(HandlerAction.HA_EXIT);
    }

    private ICareerProgress get_career_progress()
    {
      var career_progress = GameState.GSProxy.gameState.GetCareerProgress();
      return career_progress;
    }
  }
}
