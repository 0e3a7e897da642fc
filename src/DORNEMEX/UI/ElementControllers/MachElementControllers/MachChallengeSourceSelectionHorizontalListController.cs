/*
 * Pairs ChallengeSourceDataElement data with Mach_ChallengePackStatusButton visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachChallengeSourceSelectionHorizontalListController : MachHorizontalListController<ChallengeSourceDataElement, Mach_ChallengePackStatusButton>
    {
    }
}
