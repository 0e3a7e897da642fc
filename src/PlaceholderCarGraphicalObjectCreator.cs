/*
 * Supplies car graphics from the global prefab warehouse: every car index gets the same shell and
 * wheel prefabs, and wheel instance data is a default-constructed WheelInstanceData.
 */
using UnityEngine;

class
PlaceholderCarGraphicalObjectCreator :
ICarGraphicalObjectCreator
{
    GameObject
    ICarGraphicalObjectCreator.
    MakeCarShell(int car_idx)
    {
        return DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateCarShell();
    }

    GameObject
    ICarGraphicalObjectCreator.
    MakeCarWheel()
    {
        return DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateCarWheel();
    }
    
    WheelInstanceData
    ICarGraphicalObjectCreator.
    GetWheelInstanceData(int car_idx, int wheel_idx)
    {
        return new WheelInstanceData();
    }
}
