/*
 * Platform licence and entitlement access: refreshing and consuming entitlements run as
 * coroutines, while remaining counts, licence type and trial use are read directly.
 */
using System.Collections;

namespace DORNEMEX
{
    public enum EntitlementLicenseType
    {
        NONE,
        TRIAL,
        FULL,
    }

    public enum EntitlementType
    {
        TRIAL_RACE,
    }

    public interface IPlatformEntitlements
    {
        IEnumerator UpdateEntitlements();
        int GetConsumableEntitlementsRemaining(EntitlementType ent);
        IEnumerator ConsumeEntitlement(EntitlementType ent);
        EntitlementLicenseType GetTitleLicenseType();
        bool PlatformUsesGameTrial();
    }
}
