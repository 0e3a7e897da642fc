/*
 * Prompt kinds: none, controller, user, and a save-version mismatch with its confirmation.
 */
#pragma warning disable 649

public enum UserControllerPromptType
{
    NONE,
    CONTROLLER,
    USER,
    SAVE_VERSION_MISMATCH,
    SAVE_VERSION_MISMATCH_CONFIRM
}
