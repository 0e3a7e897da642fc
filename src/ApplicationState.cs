/*
 * Holds global app state as static accessors over one singleton instance: the current error state,
 * the current screen, and a pending screen to return to. ReturnToScreen starts a return by
 * blacking out the display, raising an event and cancelling any open message dialog and keyboard.
 * Each screen then reports itself through EnterScreen, which ends the return, lifts the black
 * screen and raises a second event once the target is reached. A game-year switch sends the return
 * through TITLE first and only completes at MAIN_MENU.
 */
using System;
using DORNEMEX;
using DORNEMEX.Types;

public class ApplicationState : Singleton<ApplicationState>
{
    public enum ErrorState
    {
        NONE,
        NETWORK,
        NO_USER,
        SAVE_VERSION_MISMATCH
    }

    public enum ScreenState
    {
        NONE,
        TITLE,
        MAIN_MENU,
        BEYOND_MAIN_MENU,
        OTHER
    }

    ErrorState m_error_state;
    ScreenState m_screen;
    /// <summary>
    /// NONE means no return is pending; any other value is the screen that EnterScreen waits for.
    /// </summary>
    ScreenState m_return_screen;

    /// <summary>
    /// Only meaningful while m_switching_game_year is true; EnterScreen resets it to INVALID once
    /// TITLE is reached, so after that GetDesiredGameYear returns INVALID.
    /// </summary>
    GameYearManager.GameYear m_desired_game_year = GameYearManager.GameYear.INVALID;
    bool m_switching_game_year = false;

    public static event Action e_returning_to_screen;
    public static event Action e_screen_returned_to;

    public static void ReturnToScreen(ScreenState screen)
    {
        Instance.m_return_screen = screen;

        // The black screen stays on until EnterScreen completes the return and disables it.
        PlatformCriticalMessage.EnableBlackScreen();

        if( e_returning_to_screen != null )
        {
            e_returning_to_screen.Invoke();
        }

        PlatformProxy.platformFeatures.GetMessageDialog().CancelMessage();
        // The keyboard is only cancelled once PlatformProxy reports that a user has begun.
        if (PlatformProxy.hasUserBegun)
        {
            PlatformProxy.platformUserFeatures.GetKeyboard().CancelKeyboard();
        }
    }

    public static bool ShouldReturnToScreen()
    {
        return Instance.m_return_screen != ScreenState.NONE;
    }

    public static ScreenState GetScreenToReturnTo()
    {
        return Instance.m_return_screen;
    }

    public static void SwitchGameYearAndReturnToMainMenu( GameYearManager.GameYear desired_year )
    {
        Instance.m_switching_game_year = true;
        Instance.m_desired_game_year = desired_year;
        ReturnToScreen( ScreenState.TITLE );
    }

    public static bool IsSwitchingGameYear()
    {
        return Instance.m_switching_game_year;
    }

    public static GameYearManager.GameYear GetDesiredGameYear()
    {
        return Instance.m_desired_game_year;
    }

    public static void EnterScreen(ScreenState screen)
    {
        Instance.m_screen = screen;

        // Entering any other screen only records it, and the pending return stays in place.
        if( screen == Instance.m_return_screen )
        {
            var fully_returned = false;

            // Example: SwitchGameYearAndReturnToMainMenu targets TITLE. Entering TITLE retargets
            // MAIN_MENU and clears the desired year without completing. Entering MAIN_MENU then
            // finds INVALID, ends the switch and completes the return.
            if (Instance.m_switching_game_year)
            {
                if (screen == ScreenState.TITLE)
                {
                    Instance.m_return_screen = ScreenState.MAIN_MENU;
                    Instance.m_desired_game_year = GameYearManager.GameYear.INVALID;
                }
                else if (screen == ScreenState.MAIN_MENU && Instance.m_desired_game_year == GameYearManager.GameYear.INVALID)
                {
                    Instance.m_switching_game_year = false;
                    fully_returned = true;
                }
            }
            else
            {
                fully_returned = true;
            }

            if (fully_returned)
            {
                Instance.m_return_screen = ScreenState.NONE;

                PlatformCriticalMessage.DisableBlackScreen();

                if( e_screen_returned_to != null )
                {
                    e_screen_returned_to.Invoke();
                }
            }
        }
    }

    public static ScreenState GetScreenState()
    {
        return Instance.m_screen;
    }

    public static void SetErrorState(ErrorState state)
    {
        Instance.m_error_state = state;
    }

    public static ErrorState GetErrorState()
    {
        return Instance.m_error_state;
    }

    public static void ClearErrorState()
    {
        Instance.m_error_state = ErrorState.NONE;
    }
}
