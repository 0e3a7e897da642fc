/*
 * Describes an upgrade by its id: type, sort value, price, names and display text, a prerequisite
 * upgrade flagged by hasPrerequisite, and car upgrade deltas.
 */
using DORNEMEX.UpgradeData;

public interface IUpgradeInfo : IIdResourceType<UpgradeId>
{
    UpgradeType type { get; }
    int sortValue { get; }
    int price { get; }
    string upgradeName { get; }
    string shortName { get; }
    string displayBenefit { get; }
    string displayDescription { get; }
    bool hasPrerequisite { get; }
    UpgradeId prerequisite { get; }
    ICarUpgradeDeltas upgradeDeltas { get; }
}
