/*
 * Save participant split by game-year dependence: for agnostic and year-dependent data alike, it
 * resets, returns save objects and accepts loaded objects, reporting a bool.
 */
using CalmeNo;

namespace DORNEMEX.Utility.MemCard {
    public interface IMemCardSavable {
        void ResetSaveDataGameYearAgnostic();
        void ResetSaveDataGameYearDependent();
        object GetSaveDataGameYearAgnostic();
        object GetSaveDataGameYearDependent();
        bool NotifyLoadGameYearAgnostic(object data);
        bool NotifyLoadGameYearDependent(object data);
    }
}
