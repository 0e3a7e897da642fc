using System;
using UnityEngine;


namespace DORNEMEX
{
  /// <summary>
  /// Blend data for one damage level, one entry per damage area.
  /// </summary>
  [Serializable]
  public class CarDamageLevelBlendData
  {
    // actually indexed by DamageAreaType, but this is still written to bundles, so allowing explicit enumeration here
    public VertexBlendData[] vertex_data;
  }
}
