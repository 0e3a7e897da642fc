/*
 * Shows one player's throttle, brake and steering inputs as sliders. Throttle and brake pass
 * through rate-limited ramps built from that player's settings and are advanced in FixedUpdate,
 * while Update copies the ramped values and the raw steering value to the sliders. Nothing runs
 * until the handler sends SetPlayerIdx, since the index starts at -1.
 */
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.TestInput_Popup
{
  public class TestInput_Popup : AMachScreen
  {
    [SerializeField]
    private MUI_Slider m_brake_slider;
    [SerializeField]
    private MUI_Slider m_throttle_slider;
    [SerializeField]
    private MUI_Slider m_steering_slider;
    private RateControlledInput m_throttle_input;
    private RateControlledInput m_brake_input;
    private int m_player_idx;

    public TestInput_Popup()
    {
      this.m_player_idx = -1;
    }

    private void set_player_idx(int idx)
    {
      this.m_player_idx = idx;
      DORNEMEX.GameState.Settings.PerPlayerSettings perPlayerSettingsData = GSProxy.playerState.GetPerPlayerSettingsData(idx);
      // Throttle rises over 0.3 seconds and falls over 0.075 seconds, while brake takes 0.3
      // seconds both ways, each step then scaled by the player's rate setting.
      this.m_throttle_input = new RateControlledInput(0.3f, 0.075f, perPlayerSettingsData.throttleRate);
      this.m_brake_input = new RateControlledInput(0.3f, 0.3f, perPlayerSettingsData.brakeRate);
    }

    protected override void mach_init()
    {
      this.m_msg_handler_registry.RegisterImmediateAction<int>("SetPlayerIdx", new System.Action<int>(this.set_player_idx));
      base.mach_init();
    }

    private void FixedUpdate()
    {
      // Skips work until a player is set; the ramps advance here so their per-fixed-step rates
      // match real time.
      if (this.m_player_idx < 0)
        return;
      IGameControllerState gameControllerState = InputSys.Global().GetPlayerControls(this.m_player_idx).GetGameControllerState();
      if (this.m_throttle_input != null)
        this.m_throttle_input.UpdateVal(gameControllerState.GetAnalog(GameAnalogControlType.THROTTLE));
      if (this.m_brake_input == null)
        return;
      this.m_brake_input.UpdateVal(gameControllerState.GetAnalog(GameAnalogControlType.BRAKE));
    }

    private void Update()
    {
      if (this.m_player_idx < 0)
        return;
      IGameControllerState gameControllerState = InputSys.Global().GetPlayerControls(this.m_player_idx).GetGameControllerState();
      if (this.m_brake_input != null)
        this.m_brake_slider.selectedAmt = this.m_brake_input.GetVal();
      if (this.m_throttle_input != null)
        this.m_throttle_slider.selectedAmt = this.m_throttle_input.GetVal();
      // Steering bypasses any ramp and shows the controller's value directly.
      this.m_steering_slider.selectedAmt = gameControllerState.GetAnalog(GameAnalogControlType.STEER);
    }
  }
}
