namespace NHostData
{
/// <summary>
/// Options the simulation reads per player (driving assists) and per controller (input tuning).
/// Asking for an option that has no value yet stores the given default and returns it, which is
/// how the game seeds the initial options.
/// </summary>
public interface IOptionsProvider
{
bool GetPlayerBool(int player_idx, string name, bool default_value);
bool GetControllerBool(int controller_idx, string name, bool default_value);
float GetControllerReal(int controller_idx, string name, float default_value);
}
}// namespace NHostData
