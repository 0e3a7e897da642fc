/*
 * Exposes one process-wide IInputSystem, a DORNEMEXInput2 created with the singleton, through
 * Global().
 */
using DORNEMEX.Types;
using DORNEMEX.Debug;
using DORNEMEX.Input;
using DORNEMEX.GameState;


namespace DORNEMEX
{
  public class InputSys : Singleton<InputSys>
  {
    private readonly IInputSystem m_global = new DORNEMEXInput2();

    public static IInputSystem Global()
    {
      return Instance.m_global;
    }
  }
}
