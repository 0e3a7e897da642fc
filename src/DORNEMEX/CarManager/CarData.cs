/*
 * Holds one car model's shell prefab and its vertex blend buffers, indexed by LOD and damage
 * level.
 */
using UnityEngine;

namespace DORNEMEX.CarManager
{

public class CarData
{
    public GameObject                 shell;
    public ComputeBuffer[,]           blend_buffers = new ComputeBuffer[(int)CarLOD.MAX, (int)CarDamageLevel.MAX];
} // CarData
} // DORNEMEX.CarManager
