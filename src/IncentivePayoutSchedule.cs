/*
 * Computes incentive payouts from a table filled in the editor. OnEnable turns the list of columns
 * into a nested dictionary keyed first by offer class, then by difficulty. CalcPayout multiplies
 * that base rate by the multiplier of the rank band containing the standings position, then by the
 * race count, and rounds to an int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu ( fileName = "New Incentive Payout Schedule.asset", menuName = "DORNEMEX/Incentive Payout Schedule" )]
public class IncentivePayoutSchedule : ScriptableObject, IIncentivePayoutSchedule
{
  [Serializable]
  struct IncentivePayoutColumn
  {
    public IncentiveOfferClass offerClass;
    public List<IncentivePayoutRow> rows;
  }

  [Serializable]
  struct IncentivePayoutRow
  {
    public IncentiveDifficulty difficulty;
    public float basePayout;
  }


  [Serializable]
  struct RankMultiplier
  {
    public float multiplier;
    public int posStart;
    public int posEnd;
  }

  [SerializeField] 
  private List<IncentivePayoutColumn> m_base_payout_table;
  [SerializeField] 
  private RankMultiplier[] m_rank_multipliers;
  
  private Dictionary<IncentiveOfferClass,Dictionary<IncentiveDifficulty,float>> m_base_payouts;

  private float get_base_rate(IncentiveOfferClass offer_class, IncentiveDifficulty difficulty)
  {
    // Throws KeyNotFoundException when the class or difficulty is not in the table.
    return m_base_payouts[offer_class][difficulty];
  }

  private RankMultiplier find_incentive_rank(int standings_position)
  {
    // Array.Find returns the first band whose inclusive range contains the position. When no band
    // matches, it returns a default struct with multiplier 0 and posStart 0, which makes
    // CalcPayout return 0.
    var value = Array.Find<RankMultiplier>(m_rank_multipliers, m => (standings_position >= m.posStart && standings_position <= m.posEnd));
    return value;
  }

  void OnEnable() {
    m_base_payouts = new Dictionary<IncentiveOfferClass, Dictionary<IncentiveDifficulty, float>> ();
    for(int i = 0; i < m_base_payout_table.Count; i++)
    {
      var column = m_base_payout_table[i];
      // Dictionary.Add throws on a repeated key, so each offer class may appear once in the table
      // and each difficulty once per column.
      m_base_payouts.Add( column.offerClass, new Dictionary<IncentiveDifficulty,float>(column.rows.Count) );
      for( int j = 0; j < column.rows.Count; j++)
      {
        var row = column.rows[j];
        m_base_payouts[column.offerClass].Add(row.difficulty, row.basePayout);
      }
    }
  }

  int IIncentivePayoutSchedule.CalcPayout(int races, IncentiveOfferClass offer_class, IncentiveDifficulty difficulty, int standings_position)
  {
    var base_payout = get_base_rate(offer_class, difficulty);
    var multiplier = find_incentive_rank(standings_position).multiplier;
    // For example, a base of 1000 with multiplier 1.5 over 10 races gives 15000.
    return Mathf.RoundToInt( base_payout * multiplier * races );
  }

  int IIncentivePayoutSchedule.GetNextPayoutIncreasePos(int standings_position)
  {
    // For example, position 8 in a band covering 6 to 10 gives 5, the last position before this
    // band starts.
    return find_incentive_rank( standings_position ).posStart -1;
  }
}
