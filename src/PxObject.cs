using System;
using UnityEngine;
using PhysType;
using DORNEMEX.Types;

using DORNEMEX.CarManager;

/// <summary>
/// Unity-side rigid body for one physics-engine object. It takes frames, velocities and forces from
/// the physics side and queues Unity contacts and triggers back to it through the provider.
/// </summary>
class PxObject : MonoBehaviour, NHostData.IPhysXObject
{
	Rigidbody m_rb;
	GameObject m_collider_object;
	GameObject m_wall_sphere_skid_parent;
	GameObject m_wall_sphere_no_skid_parent;
	GameObject m_gfx;
	DORNEMEXPhysXProvider m_px;
	IntPtr m_user;
	IPhysXObserver m_observer;
	CarInstance m_car_instance;
	[FlagsAttribute]
	enum CollisionMask
	{
		SCM_WALL = 1 << 0,
		SCM_TERRAIN = 1 << 1,
		SCM_CAR = 1 << 2,
	};
	void Awake()
	{
		m_rb = GetComponent<Rigidbody>();
		// Caps how fast Unity pushes overlapping colliders apart, so a deep overlap does not
		// launch the car.
		m_rb.maxDepenetrationVelocity = 2.0f;
		DORNEMEXDebug.Assert(m_rb != null);
	}
	void Start()
	{
		// Needs SetGFX to have been called before Start, since m_gfx is dereferenced here.
		m_car_instance = m_gfx.GetComponent<CarInstance>();
	}
	public void SetObserver(IPhysXObserver o)
	{
		m_observer = o;
	}
	/// <summary>
	/// Returns IntPtr.Zero for anything without a PxObject, such as track geometry. The zero is
	/// what marks a contact as non-car.
	/// </summary>
	static IntPtr get_user_from_object(GameObject g)
	{
		PxObject p = g.GetComponent<PxObject>();
		return p == null ? IntPtr.Zero : p.GetUser();
	}
	/// <summary>
	/// Triggers with no surface-type component report ST_THE_ETHER, which OnTriggerEnter then
	/// ignores.
	/// </summary>
	static Int32 get_surface_type_from_trigger(Collider c)
	{
		DORNEMEXSurfaceType ct = c.gameObject.GetComponent<DORNEMEXSurfaceType>();
		return ct == null ? (Int32)EnumSurfaceType.ST_THE_ETHER : (Int32)ct.GetSurfaceType();
	} 
	/// <summary>
	/// Splits the collision's total impulse evenly over its contact points. With 4 contacts and an
	/// impulse of (0,8,0), each queued notification carries (0,2,0).
	/// </summary>
	void queue_collision(Collision c)
	{
		// Returns early so the 1/Length normalization below never divides by zero.
		if (c.contacts.Length == 0)
			return;
		IntPtr other_user = get_user_from_object(c.gameObject);
		float normalization = 1.0f / c.contacts.Length;
		Vector3 impulse = c.impulse * normalization;
		for (int i = 0; i < c.contacts.Length; i++)
		{
			ContactPoint cp = c.contacts[i];
			
			//
			// an impulse with a direction pointing the wrong way is a wandering impulse that will throw the
			// object in a random direction.  We test the angle between the impulse and the contact point normal.
			// If it's greater than 90 degrees, we reverse the impulse, which will cause a problem if we're applying equal and opposite
			// forces in two colliders, because they're always going to be opposite, no matter how we orient the vectors
			//
			// Reverse the impulse if its opposed to the normal.
			//
			if (Vector3.Dot(cp.normal, impulse) < 0)
				impulse = -impulse;
			
			// A non-zero other_user means the other body is a car, so the contact is tagged
			// SCT_CARBODY. Anything else is SCT_POWERTRAIN.
			DORNEMEXPhysXProvider.CachedContactNotification cn = new DORNEMEXPhysXProvider.CachedContactNotification();
			
			cn.user = m_user;
			cn.impulse = new CalmeNo.Point3D(impulse);
			cn.position = new CalmeNo.Point3D(cp.point);
			cn.surface_type = other_user == IntPtr.Zero ? (Int32)MGIGSCTypeSource.SCT_POWERTRAIN : (Int32)MGIGSCTypeSource.SCT_CARBODY;			
			cn.other = other_user;
			m_px.QueueCollision(cn);			
		}		
	}
	/// <summary>
	/// Both enter and stay queue contacts, so a resting contact is reported on every physics step.
	/// </summary>
	void OnCollisionEnter(Collision c) { queue_collision(c); }
	void OnCollisionStay(Collision c) { queue_collision(c); }
	void OnTriggerEnter(Collider c)
	{		
		Int32 sc_type = get_surface_type_from_trigger(c);
		if (sc_type == (Int32)EnumSurfaceType.ST_THE_ETHER)
			return;
		DORNEMEXPhysXProvider.CachedTriggerNotification cn = new DORNEMEXPhysXProvider.CachedTriggerNotification();				
		cn.user = m_user;
		cn.surface_type = sc_type;
		m_px.QueueTrigger(cn);			
	}
	/// <summary>
	/// Teleports the body, then drops queued notifications for it, because contacts recorded at the
	/// old pose no longer apply.
	/// </summary>
	void NHostData.IPhysXObject.SetFrame(LFrame f)
	{
		m_rb.rotation = f.q.Convert();
		m_rb.position = f.pos.Convert();
		m_px.RemovePendingNotificationsForRigidbody(m_user);
	}
	void NHostData.IPhysXObject.SetVelocity(CalmeNo.Point3D v) 	{ m_rb.velocity = v.Convert(); }
    void NHostData.IPhysXObject.SetAV(CalmeNo.Point3D av) { m_rb.angularVelocity = av.Convert(); }
    void NHostData.IPhysXObject.SetMass(float mass) { m_rb.mass = mass; }
	/// <summary>
	/// Only the wall, terrain and car bits are kept. Each allowed combination maps to a named Unity
	/// layer whose collision matrix does the filtering. Combinations without the wall bit assert
	/// and fall back to "Default".
	/// </summary>
	void NHostData.IPhysXObject.SetCollisionEnabled(uint mask)
	{
		mask &= (uint)(CollisionMask.SCM_WALL | CollisionMask.SCM_TERRAIN | CollisionMask.SCM_CAR);		
		string layer_name = null;		
		switch(mask)
		{
		case (uint)(CollisionMask.SCM_WALL | CollisionMask.SCM_TERRAIN | CollisionMask.SCM_CAR): layer_name = "Car"; break;
		case (uint)(CollisionMask.SCM_WALL | CollisionMask.SCM_TERRAIN): layer_name = "Car-NoC"; break;
		case (uint)(CollisionMask.SCM_WALL | CollisionMask.SCM_CAR): layer_name = "Car-NoT"; break;
		case (uint)(CollisionMask.SCM_WALL): layer_name = "Car-NoCNoT"; break;
		default: DORNEMEXDebug.Assert(false); layer_name = "Default"; break;
		}
		// NameToLayer returns -1 for a layer missing from the project settings. Those layer names
		// must exist.
		m_collider_object.layer = LayerMask.NameToLayer(layer_name);
	}
	void NHostData.IPhysXObject.ApplyForce(CalmeNo.Point3D force, CalmeNo.Point3D world_pos) 
	{ 
		// The observer gets the force and point in the body's local space, taken from the
		// transform after the force is added.
		m_rb.AddForceAtPosition(force.Convert(), world_pos.Convert());

		// We have to make a note of the force with the ReplayRecorder, as this isn't a PhysDLL
		// call.  We have to pass to the ReplayRecorder the force/torque in local space as it's
		// easier to reconstruct for use in playback

			if (m_observer != null)
				m_observer.NotifyForce(m_rb.transform.InverseTransformVector(force.Convert()), m_rb.transform.InverseTransformPoint(world_pos.Convert()));
	}
	void NHostData.IPhysXObject.ApplyImpulse(CalmeNo.Point3D impulse, CalmeNo.Point3D world_pos) 
	{ 
		m_rb.AddForceAtPosition(impulse.Convert(), world_pos.Convert(), ForceMode.Impulse); 
	}
	void NHostData.IPhysXObject.ApplyTorque(CalmeNo.Point3D torque) 
	{ 
		m_rb.AddTorque(torque.Convert()); 
	}

	/// <summary>
	/// The colliders and wall-sphere parents sit 0.18 below the graphics model. For an offset of
	/// (0,0.5,0), the colliders go to (0,0.32,0) and the model to (0,0.5,0).
	/// </summary>
	public void SetModelOffset(CalmeNo.Point3D raw_model_offset)
	{
		Vector3 extra_wheel_height_offset = new Vector3(0,-0.18f,0);
		Vector3 model_offset = raw_model_offset.Convert();
		m_collider_object.transform.localPosition = model_offset + extra_wheel_height_offset;
		m_wall_sphere_skid_parent.transform.localPosition = model_offset + extra_wheel_height_offset;
		m_wall_sphere_no_skid_parent.transform.localPosition = model_offset + extra_wheel_height_offset;
		m_gfx.transform.localPosition = model_offset;
		// Null until Start has run, so an offset set earlier is not forwarded to CarInstance.
		if (m_car_instance != null)
			m_car_instance.UpdateModelOffset(model_offset);
	}

	public void SetGFX(GameObject g) { m_gfx = g; }
	public void SetWallSphereSkidParent(GameObject g) { m_wall_sphere_skid_parent = g; }
	public void SetWallSphereNoSkidParent(GameObject g) { m_wall_sphere_no_skid_parent = g; }
	public void SetColliderObject(GameObject g) { m_collider_object = g; }
	public void SetUser(System.IntPtr u) { m_user = u; }
	IntPtr GetUser()	{ return m_user; }
	public void SetPX(DORNEMEXPhysXProvider p) { m_px = p; }
	/// <summary>
	/// Pushes Unity's current pose and velocities back to the physics client once per tick. The
	/// asserts require a zero centre of mass and no drag, so Unity adds nothing the physics side
	/// doesn't model.
	/// </summary>
	public void UpdatePXObject(NHostData.IPhysXClient c)
	{
			LFrame f = new LFrame();						
			f.pos = new CalmeNo.Point3D(m_rb.position);
			f.q = new CalmeNo.Quat(m_rb.rotation);
		c.UpdatePXObject(m_user, f, new CalmeNo.Point3D(m_rb.velocity), new CalmeNo.Point3D(m_rb.angularVelocity));		
			DORNEMEXDebug.Assert(m_rb.centerOfMass.sqrMagnitude < 0.00000001f);
			DORNEMEXDebug.Assert(m_rb.angularDrag < 0.000001f);
			DORNEMEXDebug.Assert(m_rb.drag < 0.000001f);			// THIS SHOULD STAY SMALL
			if (m_observer != null)
				m_observer.NotifyTick();
	}	
	public Rigidbody GetRigidBody() { return m_rb; }
}
