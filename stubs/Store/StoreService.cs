// Stand-in for the platform store's licence and entitlement service (the storefront the game is
// bought from). It is not rebuilt: it answers unpaid — a trial licence, no trial races left and
// nothing owned. Only a test's own call to SetForTest changes that.
using System.Collections.Generic;

namespace Store
{
	public enum Licence { None, Trial, Full }

	public static class StoreService
	{
		static Licence s_licence = Licence.Trial;
		static int s_trial_races;
		static readonly HashSet<string> s_owned = new HashSet<string>();

		public static Licence TitleLicence { get { return s_licence; } }
		public static int TrialRacesRemaining { get { return s_trial_races; } }
		public static bool Owns(string product_id) { return s_owned.Contains(product_id); }

		/// <summary>Uses up one trial race; none are left once the count reaches zero.</summary>
		public static void ConsumeTrialRace()
		{
			if (s_trial_races > 0) s_trial_races--;
		}

		/// <summary>For tests only: what the store would answer for another account.</summary>
		public static void SetForTest(Licence licence, int trial_races, params string[] owned)
		{
			s_licence = licence;
			s_trial_races = trial_races;
			s_owned.Clear();
			s_owned.UnionWith(owned);
		}
	}
}
