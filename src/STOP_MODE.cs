/// <summary>
/// Three stop behaviours: AllowFadeout is 0, Immediate is 1 and None is 2.
/// </summary>
public enum STOP_MODE { AllowFadeout, Immediate, None }
