/*
 * Static helpers for race UI text: a depth-first search for a component on a named descendant,
 * formatters for gaps, time limits, lap, race, behind and pit times and ordinals, and lookups of
 * the first focus or player car in a results array.
 */
using UnityEngine;

public class VSUtil
{
    // constants
    public const string EMPTY_TIME_STRING = "---";
    /// <summary>
    /// Gaps below -0.5 are shown as whole laps, and ShouldUseMonoFontForAheadBehind is true at or
    /// above this value.
    /// </summary>
    public const float AHEAD_BEHIND_LAP_THRESHOLD = -0.5f;

    // functions

    public static T find_child_component<T>(Transform t, string s) where T : Component
    {
        // Preorder depth-first: the node is checked before its children, in index order. A node
        // with the name but no T does not stop the search. Returns null when nothing matches.
        if (t.gameObject.name == s)
        {
            T c = t.GetComponent<T>();
            if (c != null)
            {
                return c;
            }
        }

        for (int i = 0; i < t.childCount; ++i)
        {
            T tmp = find_child_component<T>(t.GetChild(i), s);
            if (tmp != null)
            {
                return tmp;
            }
        }

        return null;
    }

    public static T FindChildComponent<T>(GameObject g, string s) where T : Component
    {
        T c = find_child_component<T>(g.transform, s);
        return c;
    }

    public static T FindOptionalChildComponent<T>(GameObject g, string s) where T : Component
    {
        // Same search as FindChildComponent; the caller must handle a null result.
        T c = find_child_component<T>(g.transform, s);
        return c;
    }

    public static string FormatAheadBehindTime(bool is_ahead, float f)
    {
        char prefix = is_ahead ? '+' : '-';

        // Gaps between 0.01 and 99 show one decimal, so ahead 1.26 gives +1.3. A gap below -0.5
        // shows laps truncated toward zero, so -2.7 gives 2L after the prefix. Anything else gives
        // an empty string.
        if (f > 0.01f && f < 99.0f)
        {
            return string.Format("{0}{1:F1}", prefix, f);
        }
        else if (f < AHEAD_BEHIND_LAP_THRESHOLD) // lap down displays actual # of laps down
        {
            return string.Format("{0}{1:F0}L", prefix, -((int)f));
        }

        return string.Empty;
    }

    public static string FormatTimeLimit(float time)
    {
		time = DORNEMEXMath.Max(0.0f, time);
        // Rounds up after clamping negatives to 0: 59.2 gives 60 and 1:00, and -3 gives 0:00.
        int rounded = Mathf.CeilToInt(time);
        int minutes = rounded / 60;
        int seconds = rounded % 60;

        return string.Format("{0}:{1:00}", minutes, seconds);
    }

    static string format_lap_time(float time, string empty_string)
    {
        if (time <= 0.0f)
        {
            return empty_string;
        }

        // Splits whole minutes from the remaining seconds: 75.5 gives 1:15.500 and 42.25 gives
        // 42.250. Zero or negative time gives the placeholder.
        int m = (int)(time / 60.0f);
        float s = time % 60.0f;

        if (m >= 1)
        {
            return string.Format("{0}:{1:00.000}", m, s);
        }
        else
        {
            return string.Format("{0:00.000}", s);
        }
    }

    public static string FormatLapTime(float time, string empty_string)
    {
        // Times under one second also count as empty here, unlike FormatElapsedLapTime, where 0.5
        // gives 00.500.
        if (time < 1.0f)
        {
            return empty_string;
        }
        return format_lap_time(time, empty_string);
    }

    public static string FormatLapTime(float time)
    {
        if (time < 1.0f)
        {
            return "--:--.---";
        }
        return format_lap_time(time, "--:--.---");
    }

    public static string FormatElapsedLapTime(float time)
    {
        return format_lap_time(time, "--:--.---");
    }

    static string format_race_time(float time)
    {
        return format_lap_time(time, "--:--.---");
    }

    public static string FormatRaceTime(float time)
    {
        return format_race_time(time);
    }

    public static string FormatRaceTime(double time)
    {
        // The double is narrowed to float before formatting.
        return format_race_time((float)time);
    }

    public static string FormatBehindTime(float time, string empty_string)
    {
        if (time <= 0.0f)
        {
            return empty_string;
        }

        int m = (int)(time / 60.0f);
        float s = time % 60.0f;

        // Over a minute is prefixed + and under a minute -, so 65.25 gives +1:05.250 and 3.5 gives
        // -3.500.
        if (m >= 1)
        {
            return string.Format("+{0}:{1:00.000}", m, s);
        }
        else
        {
            return string.Format("-{0:0.000}", s);
        }
    }

    public static string FormatPitTime(float time, string empty_string)
    {
        if (time <= 0.0f)
        {
            return empty_string;
        }

        int m = (int)(time / 60.0f);
        float s = time % 60.0f;

        // One decimal: 8.26 gives 8.3, and 70 gives 1:10.0.
        if (m >= 1)
        {
            return string.Format("{0}:{1:00.0}", m, s);
        }
        else
        {
            return string.Format("{0:0.0}", s);
        }
    }

    static string get_ordinal_suffix(int q)
    {
        // Only the last two digits matter. 11 to 19 take th, so 112 gives th; otherwise the last
        // digit decides, so 21 gives st and 103 gives rd.
        q %= 100;
        if (q >= 11 && q <= 19)
        {
            return "th";
        }
        int d = q % 10;
        if (d == 1) return "st";
        else if (d == 2) return "nd";
        else if (d == 3) return "rd";
        else return "th";
    }

    public static string GetOrdinalSuffix(int q)
    {
        return get_ordinal_suffix(q);
    }

    public static string FormatOrdinal(int q)
    {
        return string.Format("{0}{1}", q, get_ordinal_suffix(q));
    }


    public static bool ShouldUseMonoFontForAheadBehind(float ahead_behind)
    {
        return (ahead_behind >= AHEAD_BEHIND_LAP_THRESHOLD);
    }

    /// <summary>
    /// Returns the car of the earliest entry that the game master marks as a focus car, or 0 when
    /// none matches or the array is empty.
    /// </summary>
    public static int GetLeadmostFocusCar(DORNEMEX.ResultsDisplay.ContestResult[] l)
    {
        var global = DORNEMEXGameMaster.GetGlobal();
        for (int i = 0; i < l.Length; i++)
        {
            if (global.IsFocusCar(l[i].car))
            {
                return l[i].car;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same scan, matching player cars instead; 0 when none.
    /// </summary>
    public static int GetLeadmostPlayerCar(DORNEMEX.ResultsDisplay.ContestResult[] l)
    {
        var global = DORNEMEXGameMaster.GetGlobal();
        for (int i = 0; i < l.Length; i++)
        {
            if (global.IsPlayerCar(l[i].car))
            {
                return l[i].car;
            }
        }
        return 0;
    }
}
