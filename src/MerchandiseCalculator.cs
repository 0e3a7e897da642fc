/*
 * Works out the merchandise payout for one race. Each call rebuilds per-league copper and gold
 * rates, derives a rate from the field size and finishing position, multiplies it by the fan count
 * and rounds the result.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;

public class MerchandiseCalculator
{
	public static int CalcMerchPayout( LeagueType league, int racing_cars, int pos, int fan_count )
	{
		LeagueBundle<float> merch_gold = new LeagueBundle<float>();
		LeagueBundle<float> merch_copper = new LeagueBundle<float>();

		merch_copper.cup = 0.04f;
		merch_gold.cup = 0.08f;

		merch_copper.xfinity = 0.03f;
		merch_gold.xfinity = 0.07f;

		merch_copper.truck = 0.02f;
		merch_gold.truck = 0.06f;

		merch_copper.dirt = 0.01f;
		merch_gold.dirt = 0.05f;

		float copper = merch_copper.GetByLeague( league );
		float gold = merch_gold.GetByLeague( league );

		float merch_amt = DORNEMEXMath.Map( racing_cars - 1, 0.0f, copper, gold, pos );
		// The payout never drops below 10; for example, a fan_count of 0 still pays 10.
		return DORNEMEXMath.iMax( 10, Mathf.RoundToInt( merch_amt * fan_count ) );
	}
}
