/*
 * Carries the character creator's exit result, passing a handler action to the base type alongside
 * the chosen exit mode.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
public class Common_CharacterCreatorReturn : HandlerReturn {
/// <summary>
/// The constructor leaves this unset, so it stays SAVE_AND_EXIT, the enum's zero value, until
/// assigned.
/// </summary>
public ReturnValue selection;
public enum ReturnValue {
SAVE_AND_EXIT,
EXIT
}
public Common_CharacterCreatorReturn(HandlerAction action_to_exit) : base(action_to_exit) {}
}
}
