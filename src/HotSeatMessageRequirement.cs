/// <summary>
/// Whether a message may be sent only during a hot seat, only outside one, or either way.
/// </summary>
public enum HotSeatMessageRequirement
{
    DOESNT_MATTER,
    IS_A_HOT_SEAT,
    NOT_A_HOT_SEAT,
}
