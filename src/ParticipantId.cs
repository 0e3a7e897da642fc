/// <summary>
/// Wraps an integer participant id with value equality. The value -1 marks the invalid id, and -2
/// and -3 are the two quick-race player ids.
/// </summary>
public class ParticipantId
{
  public int m_val;

  private const int INVALID_ID_VALUE = -1;

  /// <summary>
  /// A shared instance, but equality compares values, so new ParticipantId(-1) also equals
  /// INVALID_ID.
  /// </summary>
  public static ParticipantId INVALID_ID = new ParticipantId(INVALID_ID_VALUE);

  public static ParticipantId[] QUICKRACE_PLAYER_ID = new ParticipantId[] {
    new ParticipantId(-2),
    new ParticipantId(-3) };

  public ParticipantId ()
  {}

  public ParticipantId (int val)
  { m_val = val; }

  public bool IsValid ()
  { return m_val != INVALID_ID_VALUE; }

  /// <summary>
  /// The sign gives the order: negative when this id's value is lower than the other's.
  /// </summary>
  public int Compare (ParticipantId p_id)
  { return m_val - p_id.m_val; }

  public override bool Equals (object obj)
  {
    if (obj == null) 
    { return false; }

    ParticipantId part_id = obj as ParticipantId;

    if ((object)part_id == null) 
    { return false; }

    return m_val == part_id.m_val;
  }

  public override int GetHashCode ()
  { return m_val.GetHashCode (); }

  public static bool operator==(ParticipantId left, ParticipantId right)
  { 
    // A reference match covers both sides being null; the casts to object below keep the null
    // checks from re-entering this operator.
    if (System.Object.ReferenceEquals(left, right))
    { return true; }

    if ((object)left == null || (object)right == null)
    { return false; }

    return left.m_val == right.m_val;
  }

  public static bool operator!=(ParticipantId left, ParticipantId right)
  { return !(left == right); }
}
