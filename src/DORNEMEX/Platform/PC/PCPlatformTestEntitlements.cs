/*
 * Emulates entitlements in memory. The title is always fully licensed and the game trial is
 * reported as used. Every consumable type shares one counter, which starts at 2, and the
 * coroutines finish at once.
 */
using DORNEMEX.Globals;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.PC {
    public class PCPlatformTestEntitlements : IPlatformEntitlements {
        public PCPlatformTestEntitlements() {
            m_ent_count = INITIAL_ENT_COUNT;
        }

        IEnumerator IPlatformEntitlements.UpdateEntitlements() {
            // emulate using coroutine
            yield break;
        }

        int IPlatformEntitlements.GetConsumableEntitlementsRemaining(EntitlementType ent) {
            return m_ent_count;
        }

        IEnumerator IPlatformEntitlements.ConsumeEntitlement(EntitlementType ent) {
            // Clamped at zero, so consuming with none left keeps the count at 0.
            m_ent_count = Mathf.Max(m_ent_count - 1, 0);

            // emulate using coroutine
            yield break;
        }

        EntitlementLicenseType IPlatformEntitlements.GetTitleLicenseType() {
            return EntitlementLicenseType.FULL; 
        }

        bool IPlatformEntitlements.PlatformUsesGameTrial() { 
            return true;
        }

        const int INITIAL_ENT_COUNT = 2;
        int m_ent_count;
    }
}
