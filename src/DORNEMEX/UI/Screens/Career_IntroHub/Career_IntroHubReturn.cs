/*
 * Result of the intro hub: the exit HandlerAction plus the chosen card, or EXIT when the player
 * backed out.
 */
namespace DORNEMEX.UI.Screens.Career_IntroHub
{
  using HandlerAction = DORNEMEX.UI.MachUI.HandlerAction;

  public class Career_IntroHubReturn : DORNEMEX.UI.MachUI.HandlerReturn
  {
    public enum ReturnValue
    {
      START = 0,
      OPTIONS,
      STARTING_SERIES,
      EXIT
    }

    public ReturnValue selection;

    public Career_IntroHubReturn(HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }
}
