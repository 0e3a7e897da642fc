using UnityEngine;

// ID shared by resource list and upgrade info in order to create instances of all upgrades (even if not valid for this league).

[System.Serializable]
public class UpgradeId : BaseIdType<string, UpgradeId>
{
    /// <summary>
    /// Public parameterless constructor is needed so Unity serialization can create instances.
    /// </summary>
    public UpgradeId() { }
    /// <summary>
    /// Private so new IDs can only be declared here as named constants.
    /// </summary>
    private UpgradeId (string val) : base(val) { }

    /// <summary>
    /// Marks "no upgrade", for example an upgrade with no prerequisite. The field is not readonly,
    /// so it can be reassigned, which would change what hasPrerequisite compares against.
    /// </summary>
    static public UpgradeId NullUpgradeId = new UpgradeId("<NULL>");

    /// <summary>
    /// These string values have to match the ids stored in upgrade assets and data; changing one
    /// breaks the lookup for that upgrade.
    /// </summary>
    static public readonly UpgradeId MOMENTUM_UPGRADE_ID                 = new UpgradeId("momentum");
    static public readonly UpgradeId CAREER_CLASS_C_SHORT_UPGRADE_ID     = new UpgradeId("career_class_c_short");
    static public readonly UpgradeId CAREER_CLASS_C_SPEEDWAY_UPGRADE_ID  = new UpgradeId("career_class_c_speedway");
    static public readonly UpgradeId CAREER_CLASS_C_SUPER_SPEEDWAY_UPGRADE_ID = new UpgradeId("career_class_c_super_speedway");
    static public readonly UpgradeId CAREER_CLASS_C_ROAD_UPGRADE_ID      = new UpgradeId("career_class_c_road");
    static public readonly UpgradeId CAREER_CLASS_C_BANKED_UPGRADE_ID    = new UpgradeId("career_class_c_banked");
    static public readonly UpgradeId CAREER_CLASS_C_FLAT_UPGRADE_ID      = new UpgradeId("career_class_c_flat");
}

public class UpgradeIdAsset : BaseIdAsset<string, UpgradeId>
{
}
