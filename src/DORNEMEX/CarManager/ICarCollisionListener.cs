/*
 * Callback contract that hands a listener a car index, that car's rigidbody and the Unity
 * collision.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.CarManager
{
    public interface ICarCollisionListener
    {
        void NotifyCollision(int car_idx, Rigidbody rb, Collision c);
    }
}
