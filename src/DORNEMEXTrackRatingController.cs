/*
 * Tracks the user's speed rating for one track. Ratings are held internally as offsets from
 * MINIMUM_TRACK_RATING, so a displayed 85 is stored as 0, and most public getters add 85 back. The
 * constructor seeds the base rating from the displayed rating and the recent results, and
 * UpdateRatings folds in each new best lap. The effective, qualifying and race ratings are derived
 * from the base or forced rating through the game state's speed-rating retriever. The nested
 * calculator holds the lap-time lookup, the clamp to 0..20 (85..105 displayed) and the race
 * adjustment.
 */
using System.Collections.Generic;
using UnityEngine;

public class DORNEMEXTrackRatingController
{

  private readonly DORNEMEX.TrackSettingsConfig.AIFactorType m_difficulty_choice;

  private readonly DORNEMEX.LeagueType m_league;


  private int m_current_track_display_rating;
  /// <summary>
  /// These ratings are offsets from MINIMUM_TRACK_RATING, not displayed values. m_last_base_rating
  /// stays -1 until a first rating exists, which IsFirstRating tests for.
  /// </summary>
  private int m_base_rating;
  private int m_effective_rating;
  private int m_last_base_rating;
  private int m_forced_rating;

  private bool m_has_rating;
  private bool m_is_forced;
  private bool m_is_clamped;

  private bool m_is_super_speedway;


  /// <summary>
  /// Newest entries are at the back. update_ratings trims the queue to MAX_RECENT_TIMES, but the
  /// array passed to the constructor is not trimmed until the first update.
  /// </summary>
  private Queue<int> m_recent_ratings;
  private const int MAX_RECENT_TIMES = 5;



  // Minimum rating applicable for track
  public const int MINIMUM_TRACK_RATING = 85; 

  // Maximum rating applicable for track
  public const int MAXIMUM_TRACK_RATING = 105;



  public DORNEMEXTrackRatingController(
    DORNEMEX.LeagueType league, 
    int[] recent_ratings, 
    DORNEMEX.TrackSettingsConfig.AIFactorType difficulty_choice, 
    int current_display_track_rating,
    bool is_super_speedway)
  {
    // This must run first because it sets m_last_base_rating to -1, which stays in place when the
    // passed display rating is below the minimum.
    make_default_track_ratings();

    m_is_super_speedway = is_super_speedway;
    

    m_recent_ratings = new Queue<int>( recent_ratings );

    m_difficulty_choice = difficulty_choice;
    // For example, a displayed 92 gives base 7. Any value under 85 gives a negative result and
    // leaves the user with no rating.
    int current_base_rating = current_display_track_rating - DORNEMEXTrackRatingController.MINIMUM_TRACK_RATING;

    m_league = league;

    m_current_track_display_rating = current_display_track_rating;

    if (current_base_rating >= 0) {
      m_base_rating = current_base_rating;
      m_last_base_rating = current_base_rating;
      m_has_rating = true;
    }

    bool is_qual = false;
    // This runs last because calc_effective_rating reads the recent queue and the display rating
    // set above.
    update_effective_rating(is_qual);
  }

  private static bool is_verbose() {
    return false;
  }

  /// <summary>
  /// Returns true when the game-state policy allows recording a first rating, or when a rating
  /// already exists.
  /// </summary>
  private bool is_rating_recordable() {
    bool policy_recordable = DORNEMEX.GameState.GSProxy.gameState.GetGameStatePolicy().canRecordFirstTrackRating;
    if ( policy_recordable || m_has_rating ) { 
      return true;  
    }
    return false;
  }

  /// <summary>
  /// The previous base is saved before it can change, so IsNewBaseRating and GetPreviousBaseRating
  /// can compare against it afterwards.
  /// </summary>
  private void update_ratings(float best_lap, bool won_race) {
    if (m_has_rating) { 
      m_last_base_rating = m_base_rating;
    } else {
      if ( is_rating_recordable() ) {
        m_has_rating = true;  
      }
    }
    
    int calculated_rating = DORNEMEXTrackRatingController.DORNEMEXBestLapTrackRatingCalculator.CalcBaseRating(m_league, best_lap);

    int computed_track_rating;
    // A win never lowers the result. For example, base 10 with a lap worth 7 gives 10 after a win
    // and 7 after a loss.
    if (won_race) {  
      computed_track_rating = System.Math.Max( calculated_rating, m_base_rating );
    } else {
      computed_track_rating = calculated_rating;
    }

    // This is true only when a win held the result above what the lap alone earned, as in the win
    // case of the example above.
    m_is_clamped = (calculated_rating < computed_track_rating);


    // The base only rises. A lower computed rating still enters the recent queue but does not
    // replace the base.
    if (is_rating_recordable() && (computed_track_rating >= m_base_rating))
      m_base_rating = computed_track_rating;

    m_recent_ratings.Enqueue(computed_track_rating);
    while (m_recent_ratings.Count > MAX_RECENT_TIMES) 
      m_recent_ratings.Dequeue();

    bool is_qual = false;
    update_effective_rating(is_qual);
    // The display rating follows the new clamped base, in displayed units.
    m_current_track_display_rating = GetBaseRating();
  }



  private void make_default_track_ratings() {
    m_base_rating = 0;
    m_last_base_rating = -1;
    m_effective_rating = 0;
  }

  /// <summary>
  /// A custom AI value in the track settings switches the controller into forced mode, and
  /// m_is_forced stays set until SetIsForced clears it. For example, custom_ai 95 forces offset 10,
  /// and anything under 85 becomes 0.
  /// </summary>
  private int calc_effective_rating( bool is_qualifying ) {
    var ts = DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData();
    if (ts != null && ts.ShouldUseCustomAI()) {
      m_is_forced = true;
      m_forced_rating = DORNEMEXMath.iMax( 0, ts.custom_ai - MINIMUM_TRACK_RATING );
    }

    int rating = m_is_forced ? m_forced_rating : m_base_rating;
    return DORNEMEXBestLapTrackRatingCalculator.CalcEffectiveRating( 
      rating, 
      m_recent_ratings.ToArray(), 
      m_difficulty_choice, 
      is_qualifying, 
      m_is_forced, 
      m_is_super_speedway, 
      m_current_track_display_rating );
  }

  private void update_effective_rating(bool is_qualifying) {
    m_effective_rating = calc_effective_rating(is_qualifying);
  }


  //! Get the rating that the user should SEE when asking 'what rating am I on this track'
  public int GetBaseRating() {
    // For example, a stored base of 25 clamps to 20 and displays as 105, and a negative base
    // displays as 85.
    return MINIMUM_TRACK_RATING + DORNEMEXBestLapTrackRatingCalculator.ClampRating( m_base_rating );
  }

  //! Gets the 'current' or 'effective' rating for this track taking into account the user's
  //! speed configuration and the difficulty configuration
  public int GetEffectiveRating() {
    return MINIMUM_TRACK_RATING + DORNEMEXBestLapTrackRatingCalculator.ClampRating(m_effective_rating);
  }

  public int CalcQualifyRating() {
    // This is computed fresh with qualifying enabled and leaves m_effective_rating unchanged.
    return MINIMUM_TRACK_RATING + DORNEMEXBestLapTrackRatingCalculator.ClampRating( calc_effective_rating(true) );
  }

  public int CalcRaceRating(int qualify_pos) {
    // The race adjustment is applied to the stored effective rating first, and the clamp comes
    // after it.
    return MINIMUM_TRACK_RATING + DORNEMEXBestLapTrackRatingCalculator.ClampRating(
      DORNEMEXBestLapTrackRatingCalculator.CalcRaceRating(m_effective_rating, qualify_pos ) );
  }

  public int GetReturnRating() {
    // Unlike GetBaseRating, this value is not clamped, and 0 means no rating may be recorded.
    return is_rating_recordable() ? MINIMUM_TRACK_RATING + m_base_rating : 0;
  }

  public bool IsNewBaseRating() {
    return ( DORNEMEX.Game.RaceResultsHandler.IsRecordable() &&  is_rating_recordable() && m_base_rating != m_last_base_rating) ;
  }


  public int GetRecentSpeedRating() {
    if (m_recent_ratings.Count == 0) {
      // An empty queue gives this fixed value instead of a rating built from an offset.
      return 321;
    } else {
      return MINIMUM_TRACK_RATING + m_recent_ratings.ToArray()[m_recent_ratings.Count - 1];	
    }
  }

  public int GetPreviousBaseRating() {
    // Before any rating exists, this returns 84 because of the -1 default.
    return MINIMUM_TRACK_RATING + m_last_base_rating;
  }

  public bool IsFirstRating() {
    return ( DORNEMEX.Game.RaceResultsHandler.IsRecordable() && is_rating_recordable() && m_last_base_rating < 0);
  }

  public void UpdateRatings(
    float best_lap, 
    bool won_race) 
  { 
    update_ratings(best_lap, won_race);
  }


  // Set the 'forced rating' of the track: because some tracks have a forced rating
  public void SetIsForced(bool is_forced) {
    m_is_forced = is_forced;

  }

  public bool GetIsForced() {
    return m_is_forced;
  }

  // Set the 'forced rating' of the track: because some tracks have a forced rating
  public void SetForcedRating(int forced_rating) {
    // Incoming forced rating is actual (eg: displayed) rating (eg: between 85 to 105) 
    if (forced_rating >= MINIMUM_TRACK_RATING) {
      // Values at or above 85 are treated as displayed and converted, and values below are kept as
      // offsets. For example, 95 becomes 10 and 7 stays 7.
      forced_rating -= MINIMUM_TRACK_RATING;
    }
    
    m_forced_rating = forced_rating;
  }

  public bool IsClamped() {  
    return m_is_clamped; 
  }
  // Update our effective rating (due to resetting user speed setting or configuration change) 
  public void UpdateEffectiveRating(bool is_qualifying) {
    update_effective_rating(is_qualifying);
  }


  /// <summary>
  /// Works in offset units, keeps no state of its own, and reads game state where it needs
  /// settings.
  /// </summary>
  private static class DORNEMEXBestLapTrackRatingCalculator
  {
    private const int MIN_RAW_TRACK_RATING = 0;
    private const int MAX_RAW_TRACK_RATING = 20;

    
    /// <summary>
    /// Subtracting -1 adds one, so unforced effective ratings end up one higher than the retriever
    /// returns.
    /// </summary>
    private const int GLOBAL_RATING_ADJUSTMENT = -1;


    /// <summary>
    /// Places the displayed effective rating between two reference values that the retriever gives
    /// for 100 and 92, as a fraction of their difference.
    /// </summary>
    private static float get_qualify_fade_factor(int effective_rating) {
      DORNEMEX.GameState.ISpeedRatingRetriever speedRetrValue = DORNEMEX.GameState.GSProxy.gameState.GetSpeedRatingRetriever();
      int min = speedRetrValue.GetOldRating(MAXIMUM_TRACK_RATING - 5) - GLOBAL_RATING_ADJUSTMENT;
      int max = speedRetrValue.GetOldRating(MINIMUM_TRACK_RATING + 7) - GLOBAL_RATING_ADJUSTMENT;

      int track_rating = effective_rating + MINIMUM_TRACK_RATING; 

      return (float)(track_rating - min) / (float)(max - min);    
    }

    private static int lookup_rating_by_time( float time ) {
      // The physics library returns a rating on the displayed scale for the lap time, and
      // subtracting 85 turns it into an offset.
      int best_lap_rating = PhysDLL.AIGetCustomSkillForLapTime( time ) - MINIMUM_TRACK_RATING;
      return best_lap_rating;
    }

    
    public static int CalcBaseRating(
      DORNEMEX.LeagueType league, 
      float time
    ) {
      return lookup_rating_by_time(time);
    }


    public static int CalcEffectiveRating( 
      int rating,
      int[] recent_ratings,
      DORNEMEX.TrackSettingsConfig.AIFactorType difficulty_choice,
      bool is_qualifying,
      bool is_forced,
      bool is_super_speedway,
      int current_base_rating )
    {
      DORNEMEX.GameState.ISpeedRatingRetriever speedRetrValue = DORNEMEX.GameState.GSProxy.gameState.GetSpeedRatingRetriever();
      rating = speedRetrValue.GetEffectiveSpeedRating(
        rating, 
        recent_ratings,
        difficulty_choice,
        is_qualifying,
        is_forced,
        is_super_speedway,
        current_base_rating);

      if (!is_forced) {
        rating -= GLOBAL_RATING_ADJUSTMENT;
      }

      return rating;
    }

    
    /// <summary>
    /// For example, -3 becomes 0 and 24 becomes 20. Both limits are offsets, matching 85 and 105
    /// displayed.
    /// </summary>
    public static int ClampRating(int rating) {
      if (rating < MIN_RAW_TRACK_RATING) {
        rating = MIN_RAW_TRACK_RATING;
      }
      else if (rating > MAX_RAW_TRACK_RATING) { 				
        rating = MAX_RAW_TRACK_RATING;
      }
      return rating;
    }


    /// <summary>
    /// Lowers the rating by a fraction of its displayed value. Both parts of the fraction apply
    /// only when the race-length percentage is under 4: a flat 0.01, plus a qualifying term from
    /// DORNEMEXMath.Map over positions 0..n and the range -0.01..0.03. For example, rating 10 (95
    /// displayed) with a total factor of 0.02 loses round(1.9) = 2 and becomes 8.
    /// </summary>
    public static int CalcRaceRating( int rating, int qualify_position )
    {
        var rl = DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData().raceLength; 
        float league_adjust_factor = DORNEMEX.TrackSettingsConfig.GetRaceLengthPercentage(rl);

        float race_grace_factor = league_adjust_factor < 4f ? 0.01f : 0f;

        int n = CarList.GetGlobal().GetRacingCarCount();
        float league_qual_rating_factor = league_adjust_factor < 4f ? DORNEMEXMath.Map(0,n,-0.01f,0.03f,qualify_position) : 0f;

        float qualify_fade = get_qualify_fade_factor(rating);
        // Taking the minimum means a positive term is never increased by the fade, and a negative
        // term is never reduced in size. For example, with fade 0.5, 0.02 becomes 0.01 while -0.01
        // stays -0.01.
        league_qual_rating_factor = DORNEMEXMath.Min(league_qual_rating_factor, qualify_fade * league_qual_rating_factor);

        int effective_track_rating = MINIMUM_TRACK_RATING + rating;

        float factor_adjust = (race_grace_factor + league_qual_rating_factor);
        int rating_adjust = Mathf.RoundToInt(effective_track_rating * factor_adjust);

        rating -= rating_adjust;

        return rating;
    }
  }
}
