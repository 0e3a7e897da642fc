/*
 * Stores two points in local space and returns them in world space through the object's transform.
 */
using UnityEngine;

public class MGISFLine : MonoBehaviour {
  [SerializeField] Vector3 m_a;
  [SerializeField] Vector3 m_b;

  public Vector3 GetA() { return transform.TransformPoint(m_a); }

  public Vector3 GetB() { return transform.TransformPoint(m_b); }
}
