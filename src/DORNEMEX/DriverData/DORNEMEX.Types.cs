/*
 * Defines two small enums: car makes for driver data, and day or night for events, where DAY is 0
 * and so the default.
 */
using UnityEngine;


namespace DORNEMEX.DriverData
{
  public enum CarModel { FORD, CHEVY, TOYOTA };
}


namespace DORNEMEX.EventData
{
  public enum TimeOfDay
  {
    DAY = 0,
    NIGHT
  }
} // namespace DORNEMEX.EventData
