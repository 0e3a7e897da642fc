/*
 * Runs a coroutine loop that checks players 0 to m_num_players - 1 for a primary input device each
 * frame and stalls on the first player without one. While stalled, it turns UI input off, shows
 * the controller prompt and associates the first unowned device pressing the south button, then
 * restores both. Begin resets the player count to one and starts the loop. End requests a stop and
 * yields until the loop reports IDLE. GetDisconnectedControllerPlayerIdx exposes which player is
 * waiting.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX
{
    public class DisconnectedControllerMonitor : IDisconnectedControllerMonitor
    {
        int m_num_players = 1;
        /// <summary>
        /// Stays at -1 whenever no player is waiting; it is set only while
        /// detect_and_associate_controller_for_player runs.
        /// </summary>
        int m_player_missing_controller = -1;
        /// <summary>
        /// Shared between the loop and End: End writes END_REQUESTED, and the loop answers by
        /// writing IDLE as it exits.
        /// </summary>
        UpdateCheckState m_update_check_state;

        enum UpdateCheckState
        {
            IDLE,
            RUNNING,
            END_REQUESTED
        }

        IEnumerator detect_and_associate_controller_for_player(int player_idx)
        {
            m_player_missing_controller = player_idx;

            InputSys.Global().SetUIEnabled(false);
            PlatformCriticalMessage.Enable(UserControllerPromptType.CONTROLLER);

            DORNEMEX.Input.IPlayerControls pc = InputSys.Global().GetPlayerControls(player_idx);
            while (!pc.HasPrimaryDevice())
            {
                DORNEMEX.Input.IMGIInputDevice dev = InputSys.Global().FindDevicePressingButton(DORNEMEX.Input.ControllerDigitalControlType.SOUTH);
                // Only a device that no player owns is taken, so pressing south on another
                // player's controller does nothing here.
                if(dev != null && !InputSys.Global().AnyPlayerOwnsDevice(dev))
                {
                    pc.AssociateDevice(dev);
                }
                yield return null;
            }

            // Clears hits on the new controls so the south press that picked the device is not
            // also read as input once UI input is back on.
            pc.ClearButtonHits();
            PlatformCriticalMessage.Disable();
            InputSys.Global().SetUIEnabled(true);

            m_player_missing_controller = -1;
        }

        IEnumerator update_user_and_controller_check()
        {
            m_update_check_state = UpdateCheckState.RUNNING;
            while (true)
            {
                // End's request is checked only here, once per pass over the players; the loop
                // then exits and sets IDLE so End can return.
                if (m_update_check_state == UpdateCheckState.END_REQUESTED)
                {
                    break;
                }

                for (int i = 0; i < m_num_players; ++i)
                {
                    DORNEMEX.Input.IMGIInputDevice dev = InputSys.Global().GetPlayerControls(i).GetPrimaryDevice();
                    if (dev == null)
                    {
                        yield return detect_and_associate_controller_for_player(i);
                    }
                }
                yield return null;
            }
            m_update_check_state = UpdateCheckState.IDLE;
        }

        public void Begin()
        {
            // Resets to one player, so SetNumberPlayers must come after Begin for more players to
            // be watched.
            m_num_players = 1;
            DORNEMEXCoroutine.StartCoroutine(update_user_and_controller_check());
        }

        public IEnumerator End()
        {
            m_update_check_state = UpdateCheckState.END_REQUESTED;
            while (m_update_check_state != UpdateCheckState.IDLE)
            {
                yield return null;
            }
        }

        void IDisconnectedControllerMonitor.SetNumberPlayers(int num)
        {
            m_num_players = num;
        }

        int IDisconnectedControllerMonitor.GetDisconnectedControllerPlayerIdx()
        {
            return m_player_missing_controller;
        }
    }
}
