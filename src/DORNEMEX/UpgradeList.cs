/*
 * Wraps an UpgradeResourceList in an id-keyed list of UpgradeInfo entries and adds counting by
 * upgrade type.
 */
using UnityEngine;

namespace DORNEMEX
{
    // Collection of upgrades and associated meta-info relevant to the current league.

    public class UpgradeList : IdDataList<UpgradeResourceList, UpgradeInfo, IUpgradeInfo, UpgradeId>, IUpgradeList
    {
        public UpgradeList(UpgradeResourceList url)
            : base(url)
        {
        }

        /// <summary>
        /// Walks every entry the base list enumerates and counts those whose type equals
        /// upgrade_type. An empty list or no match gives 0.
        /// </summary>
        public int FindCountByUpgradeType(DORNEMEX.UpgradeData.UpgradeType upgrade_type)
        {
            int cnt = 0;
            foreach (UpgradeInfo kvp in this) {
                if (kvp.type == upgrade_type) {
                    cnt++;
                }
            }
            return cnt;
        }

    }

}
