// Stand-in for the Unity engine: small modules the code names (AI navigation, video, profiling,
// assertions, AOT callback marking, 2D sprites). Each keeps what is set on it; nothing is simulated.
using System;
using System.IO;

namespace UnityEngine.AI
{
	/// <summary>An agent on a navigation mesh. There is no nav mesh here: it keeps its destination and does not move.</summary>
	public class NavMeshAgent : Behaviour
	{
		Vector3 m_destination;
		public float speed { get; set; } = 3.5f;
		public bool updateRotation { get; set; } = true;
		public float stoppingDistance { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 desiredVelocity { get { return Vector3.zero; } }
		public Vector3 destination { get { return m_destination; } set { m_destination = value; } }
		public float remainingDistance { get { return Vector3.Distance(transform.position, m_destination); } }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
	}
}

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	/// <summary>As in Unity: a failed assertion is logged as an error (raiseExceptions: thrown instead).</summary>
	public static class Assert
	{
		public static bool raiseExceptions { get; set; }
		static void Fail(string message, string userMessage)
		{
			if (raiseExceptions) throw new AssertionException(message, userMessage);
			Debug.LogError("Assertion failed: " + message + (userMessage != null ? "\n" + userMessage : ""));
		}
		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition) { IsFalse(condition, null); }
		public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
		public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message); }
		public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message); }
	}
}

namespace AOT
{
	/// <summary>Marks a method that native code calls back (needed by ahead-of-time compilers; nothing here).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}

namespace UnityEngine.U2D
{
	/// <summary>A set of sprites packed together; it answers the sprites it was given by name.</summary>
	public class SpriteAtlas : Object
	{
		Sprite[] m_sprites = new Sprite[0];
		public Sprite GetSprite(string name) { return Array.Find(m_sprites, s => s != null && s.name == name); }
	}
}
