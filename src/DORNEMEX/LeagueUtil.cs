/*
 * Maps each league type to its resource id string, and falls back to "Cup" for any value the
 * switch does not list.
 */
using UnityEngine;

namespace DORNEMEX
{
	public static class LeagueUtil
	{
		public static string GetResourceId(LeagueType t)
		{
			switch(t)
			{
				case LeagueType.CUP:
				{
					return "Cup";
				}

				case LeagueType.XFINITY:
				{
					return "Xfinity";
				}

				case LeagueType.TRUCK:
				{
					return "Truck";
				}

				case LeagueType.DIRT:
				{
					return "Dirt";
				}
			}
			
			return "Cup";
		}
	}
}
