/*
 * Keeps a player's spendable balance and lifetime earnings, capping both at 999,999,999 whenever
 * money is added or a save loads.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DORNEMEX.GameState
{
	public class Wallet : IWallet
	{
		private int m_total_earnings;
		private int m_balance;

		private class WalletSaveable
		{
			public int totalEarnings;
			public int balance;
		}

		const int MAX_MONEY = 999999999;

		public Wallet()
		{
		}

		private static int clamp_to_max(long m)
		{
			// Results above the cap map to 999,999,999; a balance below zero stays as it is.
			if(m > MAX_MONEY)
				return MAX_MONEY;

			return (int)m;
		}

		private void clamp_money_vars()
		{
			m_balance       = clamp_to_max(m_balance);
			m_total_earnings = clamp_to_max(m_total_earnings);
		}

		public int GetBalance()
		{
			return m_balance;
		}

		public void AddMoney(int amt)
		{
			// The sums are done in long so that adding near the cap cannot overflow int:
			// 999,999,990 + 100 gives 1,000,000,090, which clamps to 999,999,999. A negative
			// amount lowers total earnings as well.
			m_balance = clamp_to_max((long)m_balance + amt);
			m_total_earnings = clamp_to_max((long)m_total_earnings + amt);

			clamp_money_vars();
		}

		/// <summary>
		/// Only the balance changes, and with no clamp, so it can go below zero.
		/// </summary>
		public void RemoveMoney(int amt)
		{
			m_balance -= amt;
		}

		public int GetTotalEarnings()
		{
			return m_total_earnings;
		}

		public int CalculateMoneySum(int valueA, int valueB)
		{
			long result = (long)valueA + valueB;
			return clamp_to_max(result);
		}

		/////////////////////////////
		//    Save System stuff    //
		/////////////////////////////
		#region Save System Stuff
		public object GetSaveData()
		{
			return new WalletSaveable()
			{
				balance = m_balance,
				totalEarnings = m_total_earnings
			};
		}
		
		/// <summary>
		/// Null or any other type is rejected and the current values stay; accepted values are
		/// capped again.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			if(data == null)
				return false;
		
			WalletSaveable saveData = null;
			if(data is WalletSaveable)
			{
				saveData = (WalletSaveable)data;
			}
			else
			{
				return false;
			}
		
			m_balance        = saveData.balance;
			m_total_earnings = saveData.totalEarnings;
		
			clamp_money_vars();
		
			return true;
		}
		#endregion
	}
}
