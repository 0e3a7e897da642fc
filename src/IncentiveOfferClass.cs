/// <summary>
/// Incentive offer classes: rank A is 0, rank B is 1 and rank C is 2.
/// </summary>
public enum IncentiveOfferClass
{
    IOC_RANK_A = 0,
    IOC_RANK_B = 1,
    IOC_RANK_C = 2,
};
