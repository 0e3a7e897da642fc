using System;
using UnityEngine;


namespace DORNEMEX
{
  /// <summary>
  /// Blend data for one LOD, one entry per damage level.
  /// </summary>
  [Serializable]
  public class CarLODBlendData
  {
    // actually indexed by damage level
    public CarDamageLevelBlendData[] damage_levels;
  }
}
