/*
 * A component tagging an object with a physics surface type, with a getter and a setter; Awake
 * does nothing.
 */
using UnityEngine;

public class DORNEMEXSurfaceType : MonoBehaviour {
  [SerializeField] PhysType.SurfaceType m_surface_type;

  void Awake() {
  }

  public PhysType.SurfaceType GetSurfaceType() { return m_surface_type; }
  public void SetSurfaceType(PhysType.SurfaceType t) { m_surface_type = t; }
}
