/*
 * Defines one bracket of a season as an asset created in the editor. It holds names, a sprite, a
 * race count, a chase flag, and the thresholds, base points and rule choices used for points and
 * advancement. Unity serializes the fields, and read-write properties expose them through
 * ISeasonBracket without checking values. SeasonInfo adds up numRaces across its bracket list to
 * map events to brackets, and uses isChase and numChaseDrivers to find playoff brackets.
 */
using System;
using UnityEngine;
using DORNEMEX.GameState;

[Serializable]
[CreateAssetMenu(fileName = "New Season Bracket.asset", menuName = "DORNEMEX/Season Bracket")]
public class SeasonBracket : ScriptableObject
  , ISeasonBracket
{
  /// <summary>
  /// Bit flags that can be combined to turn on several point sources at once. For example,
  /// FINISH_POSITION | STAGE_POINTS is 3, and NONE means no source is set.
  /// </summary>
  [Flags]
  public enum PointsRulesFlags
  {
    NONE                              = 0,
    FINISH_POSITION                   = 1 << 0,
    STAGE_POINTS                      = 1 << 1,
    PLAYOFF_POINTS                    = 1 << 2,
    PLAYOFF_STAGE_WINS                = 1 << 3,
    PLAYOFF_RACE_WIN                  = 1 << 4,
    PLAYOFF_END_BRACKET_POS           = 1 << 5,
    PLAYOFF_INCOMING_FROM_PREV_BRACKET= 1 << 6,
  }

  /// <summary>
  /// Stored as its integer value, so changing the explicit numbers would change what saved assets
  /// mean.
  /// </summary>
  [Serializable]
  public enum AdvancementRules
  {
    WIN_THEN_POINTS_WITH_POINTS_LEADER_GUARANTEED = 0,
    WIN_THEN_POINTS = 1,
    POINTS_BASED= 2,
  }


  [SerializeField]
  private string                        m_bracket_name;
  [SerializeField]
  private string                        m_display_name;
  [SerializeField]
  private Sprite                        m_bracket_sprite;
  /// <summary>
  /// Number of consecutive season events this bracket covers. SeasonInfo adds these in list order
  /// to get each bracket's event range.
  /// </summary>
  [SerializeField]
  private int                           m_num_races;
  /// <summary>
  /// FindPlayoffBracketIdxByParticipants must match this exactly when it picks a playoff bracket.
  /// </summary>
  [SerializeField]
  private int                           m_num_chase_drivers;
  [SerializeField]
  private int                           m_upper_needs_wins_threshold;
  [SerializeField]
  private int                           m_lower_needs_wins_threshold;
  [SerializeField]
  private int                           m_upper_needs_points_threshold;
  [SerializeField]
  private int                           m_base_points;
  /// <summary>
  /// Marks a playoff bracket, and SeasonInfo's playoff lookups read it.
  /// </summary>
  [SerializeField]
  private bool                          m_is_chase;
  [SerializeField]
  private PointsRulesFlags              m_points_rules;
  [SerializeField]
  private AdvancementRules              m_advancement_rules;


  public string bracketName { 
    get { return m_bracket_name; } 
    set { m_bracket_name = value; }
  }

  public string displayName { 
    get { return m_display_name; } 
    set { m_display_name = value; }
  }

  public Sprite bracketSprite { 
    get { return m_bracket_sprite; }
    set { m_bracket_sprite = value; }
  }

  public int numRaces { 
    get { return m_num_races; }
    set { m_num_races = value; }
  }

  public int numChaseDrivers { 
    get { return m_num_chase_drivers; }
    set { m_num_chase_drivers = value; }
  }

  public int upperNeedsWinsThreshold { 
    get { return m_upper_needs_wins_threshold;}
    set { m_upper_needs_wins_threshold = value; }
  }

  public int lowerNeedsWinsThreshold {
    get { return m_lower_needs_wins_threshold; } 
    set { m_lower_needs_wins_threshold = value; }
  }

  public int upperNeedsPointsThreshold { 
    get { return m_upper_needs_points_threshold; }
    set { m_upper_needs_points_threshold = value; }
  }

  public int basePoints { 
    get { return m_base_points; }
    set { m_base_points = value; }
  }

  public bool isChase {
    get { return m_is_chase; }
    set { m_is_chase = value; }
  }

  public PointsRulesFlags pointsRules {
    get { return m_points_rules; }
    set { m_points_rules = value; }
  }

  public AdvancementRules advancementRules {
    get { return m_advancement_rules; }
    set { m_advancement_rules = value; }
  }


}
