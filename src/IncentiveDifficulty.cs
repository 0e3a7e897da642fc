/// <summary>
/// Incentive difficulty levels: easy is 0, medium is 1 and hard is 2.
/// </summary>
public enum IncentiveDifficulty
{
    ID_EASY = 0,
    ID_MEDIUM = 1,
    ID_HARD = 2,
};
