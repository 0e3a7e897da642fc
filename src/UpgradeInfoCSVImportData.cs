/// <summary>
/// Holds one record of upgrade data in the shape that UpgradeInfo's CSV import takes. It carries
/// identity, type, sort value, price and display text, followed by one upg_ float for each
/// adjustment in CarUpgradeDeltas. Both the upgrade's own id and its prerequisite arrive as plain
/// strings rather than as UpgradeId or UpgradeIdAsset values.
/// </summary>
public class UpgradeInfoCSVImportData
{
    public string id;
    public DORNEMEX.UpgradeData.UpgradeType type;
    public int sortValue;
    public string prerequisiteId;
    public int price;
    public string upgradeName;
    public string shortName;
    public string displayBenefit;
    public string displayDescription;

    public float upg_powerFactor;
    public float upg_redlineFactor;
    public float upg_torquePeakRpmFactor;
    public float upg_powerPeakRpmFactor;
    public float upg_massFactor;
    public float upg_dragFactor;
    public float upg_frontGrip;
    public float upg_rearGrip;
    public float upg_frontDownforce;
    public float upg_rearDownforce;
    public float upg_frontCompliance;
    public float upg_rearCompliance;
    public float upg_brakeForce;
    public float upg_damageFactor;
    public float upg_breakdownFactor;
    public float upg_pitcrewSpeed;
    public float upg_pitcrewAccuracy;

    public float upg_ss_dragFactor;
    public float upg_ss_powerFactor;

    public float upg_dirt_powerFactor;
    public float upg_dirt_frontGrip;
    public float upg_dirt_rearGrip;

}
