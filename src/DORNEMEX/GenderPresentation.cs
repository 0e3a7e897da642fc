namespace DORNEMEX
{
	/// <summary>
	/// How a team employee presents (picks the portrait set and wording).
	/// </summary>
	public enum GenderPresentation
	{
		MASC,
		FEMME,
		MAN = MASC,
		WOMAN = FEMME,
	}
}
