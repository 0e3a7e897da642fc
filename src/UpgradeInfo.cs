/*
 * Defines one upgrade as a ScriptableObject asset. It holds the type, sort value, price, display
 * strings, an optional prerequisite and a CarUpgradeDeltas block, all read-only through
 * properties. The id that IIdResourceType requires is read through a separate UpgradeIdAsset. The
 * prerequisite, by contrast, is stored directly as an UpgradeId.
 */
using System;
using UnityEngine;
using PhysType;
using DORNEMEX.UpgradeData;

// Upgrade definitions.

[Serializable]
public class UpgradeInfo : ScriptableObject, IUpgradeInfo, ICSVImporter<UpgradeInfoCSVImportData>, IIdResourceType<UpgradeId>
{
    // member variables

    [SerializeField] private UpgradeIdAsset _id_asset;
    [SerializeField] private UpgradeType _type;
    [SerializeField] private int _sortValue;
    [SerializeField] private UpgradeId _prerequisite;
    [SerializeField] private int _price;
    [SerializeField] private string _upgradeName;
    [SerializeField] private string _shortName;
    [SerializeField] private string _displayBenefit;
    [SerializeField] private string _displayDescription;
    [SerializeField] private CarUpgradeDeltas _upgradeDeltas;

    private const string BASE_PATH = "Assets/DORNEMEX/Data/GameData/Upgrades/";

    // public methods

    public bool ImportFromCSVData(UpgradeInfoCSVImportData csv)
    {
        return true;
    }

    public UpgradeType type { get { return _type; } }
    public int sortValue { get { return _sortValue; } }
    public int price { get { return _price; } }
    public string upgradeName { get { return _upgradeName; } }
    public string shortName { get { return _shortName; } }
    public string displayBenefit { get { return _displayBenefit; } }
    public string displayDescription { get { return _displayDescription; } }

    /// <summary>
    /// The upgrade counts as having no prerequisite only when _prerequisite compares equal to
    /// UpgradeId.NullUpgradeId. Any other stored value counts as a prerequisite.
    /// </summary>
    public bool hasPrerequisite { get { return (_prerequisite != UpgradeId.NullUpgradeId); } }
    public UpgradeId prerequisite { get { return _prerequisite; } }

    public ICarUpgradeDeltas upgradeDeltas { get { return _upgradeDeltas; } }

    #region IIDResourceType

    /// <summary>
    /// Requires _id_asset to be assigned on the asset, because the id value lives on that separate
    /// object.
    /// </summary>
    public UpgradeId id { get { return _id_asset.id; } }

    #endregion
}
