using DORNEMEX;

namespace GarneVio
{
	/// <summary>
	/// AI skill band: speed_factor is the top skill and skill_range is its distance down to the
	/// lowest. It is built only through the static factories, because the constructor is private.
	/// </summary>
	public class SkillTable
	{
		public float speed_factor;
		public float skill_range;
		public float draft_skill_f;
		public float max_adjusted_skill;
		public float speedrating_laptime_override;
    	public enum DifficultyMod 
    	{
        	INCREASE,
        	DECREASE,
        	NONE
    	}
		public enum DuctPackage
		{
			WITH_DUCTS,
			NO_DUCTS
		}

		// lower drives higher rated cars, bumping them up on speed rating
		// allowing them to find grip that otherwise would not be there
		private const float AI_DRAFT_SKILL_WITH_DUCTS = 1.0025f;

		// lower drives higher rated cars, bumping them up on speed rating
		// allowing them to find grip that otherwise would not be there
		private const float AI_DRAFT_SKILL_NO_DUCTS = 1.0012f;

		// attempt to match published laptimes of similar cars
		private const float SRO_LAPTIME_ADJUST_WITH_DUCTS = 0.10f;
		private const float SRO_LAPTIME_ADJUST_NO_DUCTS = 0.05f;
		/// <summary>
		/// The raise is smaller than the cut, so INCREASE then DECREASE would not cancel out.
		/// </summary>
		private const float DIFFICULTY_MOD_INCREASE = 0.01f;
		private const float DIFFICULTY_MOD_DECREASE = 0.02f;

		private SkillTable()
		{
			speed_factor = 0f;
			skill_range = 0f;
			draft_skill_f = 1f;	// lower drives higher rated cars
			max_adjusted_skill = 1.05f;
			// This stays -1 unless MakeMinMaxWithSRO sets it.
			speedrating_laptime_override = -1f;
		}

		public static SkillTable MakeMinMaxWithSRO (
		  float min_skill,
		  float max_skill,
		  float sr_laptime
		)
		{
		  	SkillTable st = MakeMinMax (min_skill, max_skill);

  			st.speedrating_laptime_override = sr_laptime;

  			return (st);
		}

		/// <summary>
		/// Only Cup uses dp, dm and sr_laptime. Other leagues get a plain MakeMinMax table and
		/// ignore them.
		/// </summary>
		public static SkillTable MakeMinMaxWithSRO_2019Rules ( 
		  float min_skill,
		  float max_skill,
		  float sr_laptime,
		  DuctPackage dp,
		  DifficultyMod dm,
		  LeagueType lt
		)
		{
		  	SkillTable st = null;

			// These tweaks to AI apply only to the Cup league
			if (lt == LeagueType.CUP)
			{
				if (dm == DifficultyMod.INCREASE)
				{
					// For example, 0.93/1.00 with INCREASE becomes 0.94/1.01, which gives
					// speed_factor 1.01 and skill_range 0.07.
					min_skill += DIFFICULTY_MOD_INCREASE;
					max_skill += DIFFICULTY_MOD_INCREASE;
				}
				if (dm == DifficultyMod.DECREASE)
				{
					min_skill -= DIFFICULTY_MOD_DECREASE;
					max_skill -= DIFFICULTY_MOD_DECREASE;
				}
				// A lap time of 20.0 with ducts becomes 19.9.
				var laptime_adjust = ( dp==DuctPackage.WITH_DUCTS ? SRO_LAPTIME_ADJUST_WITH_DUCTS : SRO_LAPTIME_ADJUST_NO_DUCTS);
		  		st = MakeMinMaxWithSRO ( 
			  		min_skill, max_skill,
			  		sr_laptime - laptime_adjust
		  		);
				// This replaces the default 1.0 set in the constructor.
				st.draft_skill_f = (dp == DuctPackage.WITH_DUCTS ? AI_DRAFT_SKILL_WITH_DUCTS : AI_DRAFT_SKILL_NO_DUCTS);
  			}
		  	else
		  	{
		  		st = MakeMinMax ( 
			  		min_skill, max_skill
		  		);
		  	}
		  	
		  	return (st);
		}

		public static SkillTable MakeMinMax (
		  float min_skill,
		  float max_skill
		)
		{
  			// Nothing checks that min is at or below max. Swapped values give a negative
  			// skill_range.
  			return ( new SkillTable () {
    			speed_factor = max_skill,
    			skill_range = (max_skill - min_skill)
  			} );
		}

		/// <summary>
		/// max_adjusted_skill replaces the 1.05 default.
		/// </summary>
		public static SkillTable Make (
		  float min_skill,
		  float max_skill,
		  float draft_skill_f,
		  float max_adjusted_skill
		)
		{
  			SkillTable st = MakeMinMax (min_skill, max_skill);

  			st.draft_skill_f = draft_skill_f;
  			st.max_adjusted_skill = max_adjusted_skill;

  			return (st);
		}

		/// <summary>
		/// This returns the same instance so calls can be chained onto a factory.
		/// </summary>
		public SkillTable SetDraftSkillF(float f) {
			draft_skill_f = f;
			return this;
		}

		public SkillTable SetMaxAdjustedSkill(float f) {
			max_adjusted_skill = f;
			return this;
		}

/*
  give us the ability to adjust the skill factor
  from outside knowledge, to allow for driver
  effect on laptimes over a season.
*/
		public void AdjustSkillFactor(
		  float f
		)
		{
  			float high_bound = speed_factor;
  			float low_bound = speed_factor - skill_range;

  			// Both ends are scaled, so the range grows with f too. For example, speed 0.96 and
  			// range 0.09 give a low of 0.87. With f = 1.05 that becomes 1.008 and 0.9135, a range
  			// of 0.0945.
  			high_bound *= f;
  			low_bound *= f;

  			speed_factor = high_bound;
  			// If f is 0, both fields become 0.
  			skill_range = (high_bound - low_bound);
		}
	}
}
