using UnityEngine;

namespace DORNEMEX
{
  /// <summary>
  /// Moves a 0..1 value toward a target by at most a fixed step per call, with separate step sizes
  /// up and down.
  /// </summary>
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
      float num1 = this.m_val;
      RateControlledInput.UpdateParams updateParams;
      int num2;
      if ((double) new_val > (double) num1)
      {
        updateParams = this.m_inc_params;
        num2 = 1;
      }
      else
      {
        updateParams = this.m_dec_params;
        num2 = -1;
      }
      float num3 = new_val - num1;
      float num4 = updateParams.rate * (float) num2;
      // Example: time 0.3, fixedDeltaTime 0.02 and rate_f 1 give a step of about 0.0667, so 0 to 1
      // takes 15 calls.
      if ((double) Mathf.Abs(num3) > (double) Mathf.Abs(num4))
        num3 = num4;
      // Inputs outside 0..1 saturate at the ends.
      this.m_val = Mathf.Clamp01(num1 + num3);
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
        // A zero time gives a full step of 1 times rate_f, so the value jumps.
        if (Mathf.Approximately(time, 0.0f))
          this.rate = 1f;
        else
          this.rate = 1f / time * Time.fixedDeltaTime;
        this.rate *= rate_f;
      }
    }
  }
}
