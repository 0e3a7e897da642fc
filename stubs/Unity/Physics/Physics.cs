// Stand-in for the Unity engine (PhysicsModule): bodies and colliders keep what is set on them; there
// is no physics scene, so nothing moves by itself and a ray hits nothing.
using System;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public struct Ray
	{
		Vector3 m_origin, m_direction;
		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
		public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
		public static void Simulate(float step) { }
		public static void SyncTransforms() { }
		static readonly bool[,] s_ignore = new bool[32, 32];
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public PhysicMaterialCombine frictionCombine { get; set; }
		public PhysicMaterialCombine bounceCombine { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public float maxDepenetrationVelocity { get; set; } = 1e32f;
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>Velocity of the body at a world point: v + w x (p - centre of mass).</summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
		/// <summary>
		/// The force and torque are dropped and velocity stays as it was. Unity applies them to the
		/// body at the next physics step.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
		/// <summary>
		/// m_sleeping is never set, so a body here never reports sleeping, unlike Unity, where
		/// bodies at rest fall asleep.
		/// </summary>
		public bool IsSleeping() { return m_sleeping; }
		bool m_sleeping;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial sharedMaterial { get; set; }
		/// <summary>
		/// Reading material gives the shared material itself. Unity instead gives the collider its
		/// own copy on first read.
		/// </summary>
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// The point is clamped to the axis-aligned bounds box, so for a sphere it can lie outside
		/// the surface. Unity returns the closest point on the collider's own shape.
		/// </summary>
		public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public override Bounds bounds { get { return sharedMesh == null ? base.bounds : Renderer.TransformBounds(transform.localToWorldMatrix, sharedMesh.bounds); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { float r = radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Max(Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z))); return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float separation { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	/// <summary>What a collision message reports. No physics scene sends one here; code or tests may build one.</summary>
	public class Collision
	{
		public Collision() { contacts = new ContactPoint[0]; }
		public Collision(Collider collider, ContactPoint[] contacts, Vector3 relativeVelocity, Vector3 impulse) { this.collider = collider; this.contacts = contacts; this.relativeVelocity = relativeVelocity; this.impulse = impulse; }
		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public Vector3 impulse { get; private set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
