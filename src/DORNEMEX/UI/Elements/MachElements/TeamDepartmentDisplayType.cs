/*
 * Team department kinds: engine, aerodynamics, suspension, pit speed and pit accuracy.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    public enum TeamDepartmentDisplayType {
        TDT_ENGINE,
        TDT_AERODYNAMICS,
        TDT_SUSPENSION,
		TDT_PIT_SPEED,
        TDT_PIT_ACCURACY
    };

}
