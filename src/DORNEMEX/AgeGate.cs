using System; // for DateTime.Now
using UnityEngine;

namespace DORNEMEX
{
	public static class AgeGate
	{
		private const int VALID_AGE = 21;

		// works because of time-zones, country boundaries would make this wonky if ever large scale
		public static bool IsValidAge(DateTime birthday)
		{
			// Uses local time and compares calendar parts, so the age is reached on the birthday
			// itself: born 15 Mar, valid from 15 Mar twenty-one years later.
			DateTime now = DateTime.Now;

			if(now.Year - birthday.Year > VALID_AGE)
			{
				return true;
			}
			else if(now.Year - birthday.Year == VALID_AGE)
			{
				if(now.Month > birthday.Month)
				{
					return true;
				}
				else if(now.Month == birthday.Month)
				{
					return now.Day >= birthday.Day;
				}
			}
			return false;
		}

		public static int GetValidAge()
		{
			return VALID_AGE;
		}

		public static DateTime GetDefaultBirthday()
		{
			return DateTime.Now;
		}
	}
}
