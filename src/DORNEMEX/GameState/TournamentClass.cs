namespace DORNEMEX.GameState
{
    //WARNING: THIS ENUM IS USED FOR URL GENERATION AND FOR LOGIC DECISIONS. CHANGES
    //AND REORDERING WILL HAVE CONSEQUENCES.
    public enum TournamentClass
    {
        /// <summary>
        /// Reordering would change every value below and so alter the URLs built from them.
        /// </summary>
        Final_A,
        Final_B,
        Final_C,
        Final_D,
        RegularSeason,
        /// <summary>
        /// Separates the real classes from Invalid.
        /// </summary>
        _Delimiter,
        Invalid
    };

}
