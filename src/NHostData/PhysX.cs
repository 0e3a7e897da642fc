// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
/// <summary>
/// A rigid body the simulation drives (one per simulated car).
/// </summary>
public interface IPhysXObject
{
	void SetFrame(PhysType.LFrame f);
	void SetVelocity(Point3D v);
	void SetAV(Point3D av);
	void SetMass(float mass);
	void SetCollisionEnabled(uint mask);
	void ApplyForce(Point3D force, Point3D world_pos);
	void ApplyImpulse(Point3D impulse, Point3D world_pos);
	void ApplyTorque(Point3D torque);
}

/// <summary>
/// The simulation side of the rigid-body exchange: contacts, triggers and poses go to it.
/// </summary>
public interface IPhysXClient
{
	void NotifyContact(System.IntPtr user, Point3D impulse, Point3D position, int surftype, System.IntPtr other);
	void NotifyTrigger(System.IntPtr user, int surftype);
	void UpdatePXObject(System.IntPtr user, PhysType.LFrame f, Point3D v, Point3D av);
}

public interface IPhysXProvider
{
	void SetClient(NHostData.IPhysXClient c);
	NHostData.IPhysXObject CreateCar(PhysType.LFrame f, float mass, Point3D inertia_tensor, Point3D model_offset, System.IntPtr user);
	void CreateGhostCar(PhysType.LFrame f, Point3D model_offset);
}
}// namespace NHostData
