/*
 * Smooths an analog value in the range 0 to 1 by letting it move toward each new target by at most
 * a fixed step per call, with separate step sizes for rising and falling. UpdateParams turns a
 * ramp time into a step per fixed timestep, so one UpdateVal call per FixedUpdate gives that ramp
 * time.
 */
using UnityEngine;

namespace DORNEMEX
{
  public class RateControlledInput
  {
    private RateControlledInput.UpdateParams m_inc_params;
    private RateControlledInput.UpdateParams m_dec_params;
    private float m_val;

    public RateControlledInput(float inc_time, float dec_time, float rate_f)
    {
      this.m_val = 0.0f;
      this.m_inc_params = new RateControlledInput.UpdateParams(inc_time, rate_f);
      this.m_dec_params = new RateControlledInput.UpdateParams(dec_time, rate_f);
    }

    public void UpdateVal(float new_val)
    {
      float old_val = this.m_val;
      RateControlledInput.UpdateParams updateParams;
      int direction;
      if (new_val > old_val)
      {
        updateParams = this.m_inc_params;
        direction = 1;
      }
      else
      {
        updateParams = this.m_dec_params;
        direction = -1;
      }
      float delta = new_val - old_val;
      float max_step = updateParams.rate * (float) direction;
      // A move larger than one step is cut to exactly one step in the chosen direction.
      if (Mathf.Abs(delta) > Mathf.Abs(max_step))
        delta = max_step;
      this.m_val = Mathf.Clamp01(old_val + delta);
    }

    public float GetVal()
    {
      return this.m_val;
    }

    private struct UpdateParams
    {
      public readonly float rate;

      public UpdateParams(float time, float rate_f)
      {
        if (Mathf.Approximately(time, 0.0f))
          this.rate = 1f;
        else
          this.rate = 1f / time * Time.fixedDeltaTime;
        this.rate *= rate_f;
      }
    }
  }
}
