/*
 * Caches the store's title licence and trial race count. Both are refreshed when
 * UpdateEntitlements runs, and the count is refreshed again after each consumed race. The getters
 * return only the cached values. Every entitlement type is counted and consumed as a trial race.
 */
using System.Collections;

namespace DORNEMEX.Platform.PC
{
    /// <summary>
    /// Entitlements as the platform store reports them: the title licence and the trial races left.
    /// </summary>
    public class PCPlatformEntitlements : IPlatformEntitlements
    {
        EntitlementLicenseType m_licence = EntitlementLicenseType.NONE;
        int m_trial_races;

        IEnumerator IPlatformEntitlements.UpdateEntitlements()
        {
            // Any licence other than Full or Trial maps to NONE.
            switch (Store.StoreService.TitleLicence)
            {
                case Store.Licence.Full: m_licence = EntitlementLicenseType.FULL; break;
                case Store.Licence.Trial: m_licence = EntitlementLicenseType.TRIAL; break;
                default: m_licence = EntitlementLicenseType.NONE; break;
            }
            m_trial_races = Store.StoreService.TrialRacesRemaining;
            yield break;
        }

        int IPlatformEntitlements.GetConsumableEntitlementsRemaining(EntitlementType ent)
        {
            // Returns the cached trial race count whatever ent is, so it is 0 until
            // UpdateEntitlements has run.
            return m_trial_races;
        }

        IEnumerator IPlatformEntitlements.ConsumeEntitlement(EntitlementType ent)
        {
            // The count is re-read from the store after consuming rather than decremented locally,
            // so it follows what the store reports.
            Store.StoreService.ConsumeTrialRace();
            m_trial_races = Store.StoreService.TrialRacesRemaining;
            yield break;
        }

        EntitlementLicenseType IPlatformEntitlements.GetTitleLicenseType()
        {
            return m_licence;
        }

        bool IPlatformEntitlements.PlatformUsesGameTrial()
        {
            return true;
        }
    }
}
