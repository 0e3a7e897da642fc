/*
 * Exit result of the join-or-own choice: the HandlerAction passed to the base, the selected
 * ReturnValue, whose JOIN and OWN values match the screen's card payloads, and an accept flag.
 */
namespace DORNEMEX.UI.Screens.Career_JoinOrOwn
{
  using UnityEngine;
  using HandlerAction = DORNEMEX.UI.MachUI.HandlerAction;
  using RetVal = DORNEMEX.UI.Screens.Career_JoinOrOwn.Career_JoinOrOwnReturn;

  public class Career_JoinOrOwnReturn : DORNEMEX.UI.MachUI.HandlerReturn
	{
    public enum ReturnValue
    {
      JOIN = 0,
      OWN,
      EXIT
    }

    public ReturnValue selection;

    public bool accept;

    public Career_JoinOrOwnReturn(HandlerAction action_to_exit)
      : base(action_to_exit)
		{
		}
	}
}
