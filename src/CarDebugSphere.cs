/*
 * Editor helper for one blend shape of a CarBlender. Init binds the blender, the shape and the
 * gizmo radius, and must run before any other call. GetBlends copies the shape's drawn weights
 * into the public fields for editing, and PushBlends writes them back. DoImpact hits the shape
 * with m_crush, and ResetAllBlends clears every shape.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;

[ExecuteInEditMode]
public class CarDebugSphere : MonoBehaviour
{
    public float m_light;
    public float m_medium;
    public float m_heavy;
    public float m_crush;

    private CarBlender m_blender;
    private CarBlendShape m_shape;
    private float m_radius;

    public void Init(CarBlender blender, CarBlendShape shape, float radius)
    {
        m_blender = blender;
        m_shape = shape;
        m_radius = radius;
    }

    public void GetBlends()
    {
        m_light = m_blender.DebugGetBlendForSphere(m_shape, CarDamageLevel.LIGHT);
        m_medium = m_blender.DebugGetBlendForSphere(m_shape, CarDamageLevel.MEDIUM);
        m_heavy = m_blender.DebugGetBlendForSphere(m_shape, CarDamageLevel.HEAVY);
    }

    public void DoImpact()
    {
        m_blender.DebugImpactSphere(m_shape, m_crush);
    }

    public void PushBlends()
    {
        m_blender.DebugSetBlendsForSphere(m_shape, m_light, m_medium, m_heavy);
    }

    public void ResetAllBlends()
    {
        m_blender.DebugResetBlends();
    }

    /// <summary>
    /// Drawn only while selected, so each debug sphere shows its radius without cluttering the
    /// scene.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        Gizmos.DrawSphere(transform.position, m_radius);
    }
}
