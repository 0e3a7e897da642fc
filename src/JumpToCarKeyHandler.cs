/*
 * Lets the user type a two-digit car index with Shift held: the first digit sets the tens, the
 * second adds the units and, if the result is below the racing car count, calls vm.SetFocusCar(0,
 * index), after which the buffer resets. Shift+Backspace clears a half-typed index.
 */
using UnityEngine;

public class JumpToCarKeyHandler
{
    private enum JumpToCarState { EMPTY, TENS };
    JumpToCarState m_jump_to_car_state = JumpToCarState.EMPTY;
    int m_jump_to_car_idx = -1;

    public JumpToCarKeyHandler()
    {
        clear_camera_jump_to_car_buffer();
    }

    void clear_camera_jump_to_car_buffer()
    {
        m_jump_to_car_state = JumpToCarState.EMPTY;
        m_jump_to_car_idx = -1;
    }

    /// <summary>
    /// Shift+1 then Shift+2 gives 1 * 10 + 2 = 12; an index at or above the racing car count is
    /// dropped, and the buffer clears either way.
    /// </summary>
    void handle_camera_jump_to_car_key(ViewportManager vm, int k)
    {
        switch (m_jump_to_car_state)
        {
            case JumpToCarState.EMPTY:
                m_jump_to_car_idx = k * 10;
                m_jump_to_car_state = JumpToCarState.TENS;
                break;
            case JumpToCarState.TENS:
                m_jump_to_car_idx += k;
                if (m_jump_to_car_idx < CarList.GetGlobal().GetRacingCarCount())
                {
                    vm.SetFocusCar(0, m_jump_to_car_idx);
                }

                clear_camera_jump_to_car_buffer();
                break;
        }
    }

    /// <summary>
    /// Returns true only when a digit was consumed; Shift+Backspace clears the buffer yet still
    /// returns false.
    /// </summary>
    public bool NotifyKeyEvent(ViewportManager vm)
    {
        bool shift = Event.current.shift;
        if (!shift)
        {
            return false;
        }

        if (Event.current.keyCode == KeyCode.Backspace)
        {
            clear_camera_jump_to_car_buffer();
            return false;
        }

        int k = GetDigitKey();
        if (k < 0)
        {
            return false;
        }

        handle_camera_jump_to_car_key(vm, k);
        return true;
    }

    /// <summary>
    /// Only the top-row number keys count; any other key gives -1.
    /// </summary>
    public static int GetDigitKey()
    {
        int code = (int)Event.current.keyCode;
        if (code >= (int)KeyCode.Alpha0 && code <= (int)KeyCode.Alpha9)
        {
            int digit = code - (int)KeyCode.Alpha0;
            return digit;
        }
        return -1;
    }
}
