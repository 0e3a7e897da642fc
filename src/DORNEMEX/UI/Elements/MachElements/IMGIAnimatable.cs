/*
 * Lets a UI element receive the animation system it should use.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    public interface IMGIAnimatable {
        void SetAnimSystem(DORNEMEXAnimationSystem anim_system);
    }
}
