using UnityEngine;

namespace DORNEMEX
{
    // Shared container used to hold instances of all upgrades across all leagues, for runtime cross-reference.

    [System.Serializable]
    [CreateAssetMenu(fileName = "New Upgrade List.asset", menuName = "DORNEMEX/Upgrade List")]
    public class UpgradeResourceList : IdResourceList<UpgradeInfo, IUpgradeInfo, UpgradeId>
    {
    }
}
