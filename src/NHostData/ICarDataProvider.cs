// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ======================================================================== //
// SECTION ::                        Types                                :: //
// ======================================================================== //
public interface ICarDataProvider
{
/// <summary>
/// Fills a setup for the given car number. As an out parameter, every field must be assigned by the
/// implementation before it returns.
/// </summary>
void GetSetupByCarNumber(out NHostData.GarageSetup setup, int car_number);
/// <summary>
/// Same pattern for CarUpgrades: the caller's struct is always fully overwritten, so its earlier
/// contents never survive the call.
/// </summary>
void GetUpgradesByCarNumber(out NHostData.CarUpgrades up, int car_number);
}
}// namespace NHostData
