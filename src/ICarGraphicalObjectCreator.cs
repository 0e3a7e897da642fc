/*
 * Creates Unity GameObjects for a car's shell and for a wheel, and returns instance data for each
 * wheel of a car.
 */
using UnityEngine;

public interface ICarGraphicalObjectCreator
{
    GameObject MakeCarShell(int car_idx);
    GameObject MakeCarWheel();
    WheelInstanceData GetWheelInstanceData(int car_idx, int wheel_idx);
}
