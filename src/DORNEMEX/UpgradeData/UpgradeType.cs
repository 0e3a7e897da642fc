/*
 * Kinds of car upgrade entries: upgrade, facility, base and competition.
 */
namespace DORNEMEX.UpgradeData
{
    public enum UpgradeType
    {
        UPGRADE,
        FACILITY,
        BASE,
        COMPETITION
    }
}
