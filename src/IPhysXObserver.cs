/*
 * Receives forces applied at points in local space, and receives a tick notification.
 */
using UnityEngine;

interface IPhysXObserver
{
    void NotifyForce(Vector3 local_force, Vector3 local_pt);
    void NotifyTick();
}
