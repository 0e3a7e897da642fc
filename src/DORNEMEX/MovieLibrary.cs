/*
 * Holds relative movie names, each a directory prefix joined to a file name at compile time, with
 * no file extension. It offers two lookups: the career intro name for a league, and whether the
 * platform movie player can find a named movie.
 */
using DORNEMEX;
namespace DORNEMEX {

public static class MovieLibrary {
	/// <summary>
	/// Directory prefixes end with a slash so they can be concatenated directly with file names.
	/// </summary>
	public const string CAREER_DIRECTORY    = "Career/";
	public const string CHALLENGE_DIRECTORY = "Challenges/";
	public const string TWEET_DIRECTORY     = "Tweets/";
	public const string SEASON_DIRECTORY    = "Season/";

	public const string ENTERED_PLAYOFFS    = SEASON_DIRECTORY + "Season_SizzlerVideo_MadePlayoffs";
	public const string ENTERED_DIRT_PLAYOFFS = SEASON_DIRECTORY + "Season_SizzlerVideo_MadeDirtPlayoffs";
	public const string ENTERED_ROUND_OF_12 = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf12";
	public const string ENTERED_ROUND_OF_8  = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf8";
	public const string ENTERED_ROUND_OF_6  = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf6";
	public const string ENTERED_CHAMPIONSHIP_RACE = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToChampionship";
	public const string ENTERED_DIRT_FINALS = SEASON_DIRECTORY + "Season_SizzlerVideo_MadeDirtFinals";
	public const string WON_CUP_CHAMPIONSHIP    = SEASON_DIRECTORY + "Season_SizzlerVideo_MonsterChampionCongrats";
	public const string WON_XFINITY_CHAMPIONSHIP = SEASON_DIRECTORY + "Season_SizzlerVideo_NXSChampionCongrats";
	public const string WON_TRUCK_CHAMPIONSHIP  = SEASON_DIRECTORY + "Season_SizzlerVideo_TruckChampionCongrats";
	public const string WON_DIRT_CHAMPIONSHIP   = SEASON_DIRECTORY + "Season_SizzlerVideo_DirtChampionCongrats";

	//Career mode movies are not in the SEASON directory, so I made individual constants
	//for their paths.
	private const string CAREER_DIRT_INTRO = CAREER_DIRECTORY + "CareerMode_DirtIntro";
	private const string CAREER_TRUCK_INTRO = CAREER_DIRECTORY + "CareerMode_TruckIntro";
	private const string CAREER_XFINITY_INTRO = CAREER_DIRECTORY + "CareerMode_XfinityIntro";
	private const string CAREER_CUP_INTRO = CAREER_DIRECTORY + "CareerMode_CupIntro";
	public const string CHALLENGE_ALL_COMPLETE = CHALLENGE_DIRECTORY + "Challenges_Sizzler_AllChallengesComplete";

	/// <summary>
	/// Only DIRT, TRUCK, XFINITY and CUP have intros. Any other league yields string.Empty rather
	/// than null.
	/// </summary>
	public static string GetCareerSeriesIntroName(LeagueType league) {
		switch (league) {
			case LeagueType.DIRT: return CAREER_DIRT_INTRO;
			case LeagueType.TRUCK: return CAREER_TRUCK_INTRO;
			case LeagueType.XFINITY: return CAREER_XFINITY_INTRO;
			case LeagueType.CUP: return CAREER_CUP_INTRO;
		}
		return string.Empty;
	}

	//------------------------------------------------------------------------------
	public static bool MovieExists(string name) {
		// Delegates entirely to the platform movie player, so the answer depends on how that
		// platform resolves the relative name.
		return PlatformProxy.platformFeatures.GetMoviePlayer().DoesMovieExist(name);
	}
}
}
