/*
 * Asset that holds a car shell object together with its blend data, one entry per LOD.
 */
using UnityEngine;

namespace DORNEMEX
{
  [System.Serializable]
  public class BundledCarData : ScriptableObject
  {
    public GameObject shell;

    // indexed by LOD
    public CarLODBlendData[] lods;
    
  }

}
