/*
 * Answers option lookups from three separate caches keyed by index and name: player flags,
 * controller flags and controller reals. Values enter the caches only through these lookups. The
 * first lookup of a key stores the default it was given.
 */
using System.Collections.Generic;
using NHostData;

/// <summary>
/// Keeps the simulation options by player or controller index and name.
/// </summary>
public class COptionsProvider : IOptionsProvider
{
    readonly Dictionary<string, bool> m_player_bools = new Dictionary<string, bool>();
    readonly Dictionary<string, bool> m_controller_bools = new Dictionary<string, bool>();
    readonly Dictionary<string, float> m_controller_reals = new Dictionary<string, float>();

    /// <summary>
    /// Joins index and name as "idx:name", so controller 2 with "invert" gives "2:invert". Each
    /// kind of option has its own dictionary, so the same key in two of them never collides.
    /// </summary>
    static string key(int idx, string name)
    {
        return idx + ":" + name;
    }

    static T get<T>(Dictionary<string, T> d, int idx, string name, T default_value)
    {
        string k = key(idx, name);
        T v;
        if (!d.TryGetValue(k, out v))
        {
            v = default_value;
            // Storing the default fixes the value for later calls. A first call with default false
            // followed by a call with default true returns false both times.
            d[k] = v;
        }
        return v;
    }

    public bool GetPlayerBool(int player_idx, string name, bool default_value)
    {
        return get(m_player_bools, player_idx, name, default_value);
    }

    public bool GetControllerBool(int controller_idx, string name, bool default_value)
    {
        return get(m_controller_bools, controller_idx, name, default_value);
    }

    public float GetControllerReal(int controller_idx, string name, float default_value)
    {
        return get(m_controller_reals, controller_idx, name, default_value);
    }
}
