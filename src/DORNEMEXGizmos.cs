/*
 * Pools cube, sphere and line objects under a given parent and reuses them to draw colored debug
 * shapes. NotifyFrameStart deactivates every shape handed out and returns it to its pool. Each
 * Draw call then takes a pooled object, or makes a new one, and configures it. Call
 * NotifyFrameStart once per frame before that frame's Draw calls, or shapes from earlier frames
 * stay visible. Pools never shrink, so the object count matches the busiest frame.
 */
using DORNEMEX;
using DORNEMEX.Debug;
using System.Collections.Generic;
using System;
using UnityEngine;

/// Draws realtime world debug shapes.
/// Shapes are pooled, so they are not allocated once per frame.
/// All drawing data is given in world-space coordinates.

class DORNEMEXGizmos {

    // A poor man's generic pool of objects.
    class Pool<T> where T : class {
        List<T> m_free;
        List<T> m_allocated;

        /// <summary>
        /// Called only when the free list is empty.
        /// </summary>
        System.Func<T> m_ctor;

        public Pool(System.Func<T> ctor) {
            m_ctor = ctor;
            m_allocated = new List<T> ();
            m_free = new List<T> ();
        }

        /// <summary>
        /// Runs f on each handed-out object before moving it to the free list, here to deactivate
        /// it.
        /// </summary>
        public void FreeAll ( System.Action<T> f ) {
            for ( int i = 0; i < m_allocated.Count; i ++ ) {
                f ( m_allocated[i] );
                m_free.Add ( m_allocated[i] );
            }

            m_allocated.Clear ();
        }

        /// <summary>
        /// Takes the most recently freed object when one exists, otherwise constructs a new one. f
        /// then configures the object, so reused objects must be fully reset by f.
        /// </summary>
        public T Alloc ( System.Action<T> f ) {
            T t = null;
            if ( m_free.Count > 0 ) {
                t = m_free[m_free.Count - 1];
                m_free.RemoveAt ( m_free.Count - 1 );
            }

            if ( t == null ) {
                t = m_ctor ();
            }

            m_allocated.Add ( t );
            f ( t );
            return t;
        }
    }

    Pool<GameObject> m_cube;
    Pool<GameObject> m_sphere;
    Pool<GameObject> m_line;
    List<Pool<GameObject>> m_all;

    public DORNEMEXGizmos(Transform parent) {

        // Primitives have their colliders disabled so the debug shapes do not take part in
        // physics.
        m_cube = new Pool<GameObject> (() => {
            return disable_collider ( set_parent ( parent, GameObject.CreatePrimitive ( PrimitiveType.Cube ) ) );
        });

        m_sphere = new Pool<GameObject> (() => {
            return disable_collider ( set_parent ( parent, GameObject.CreatePrimitive ( PrimitiveType.Sphere ) ) );
        });

        m_line = new Pool<GameObject> (() => {
            return set_parent ( parent, make_line () );
        });

        // Lists all three pools so NotifyFrameStart can reset them together.
        m_all = new List<Pool<GameObject>> ();
        m_all.Add ( m_cube );
        m_all.Add ( m_sphere );
        m_all.Add ( m_line );
    }

    private static GameObject disable_collider ( GameObject o ) {
        o.GetComponent<Collider>().enabled = false;
        return o;
    }

    private static GameObject set_parent ( Transform parent, GameObject o ){
        o.transform.parent = parent;
        return o;
    }

    private static GameObject make_line () {
        GameObject g = new GameObject ( "line" );
        g.AddComponent<LineRenderer>();
        return g;
    }

    public void NotifyFrameStart () {
        for ( int i = 0; i < m_all.Count; i ++ ) {
            m_all[i].FreeAll ( o => o.SetActive ( false ) );
        }
    }

    public void DrawLine ( Color c, Vector3 a, Vector3 b ) {
        // Colors, both endpoints and a fixed width are set on every use, so no state from a
        // previous use remains.
        m_line.Alloc ( o => {
                var l = o.GetComponent<LineRenderer>();
                l.startColor = l.endColor = c;
                l.SetPositions ( new Vector3[] { a, b} );
                l.startWidth = l.endWidth = 0.0254f;
                o.SetActive ( true );
        });
    }

    public void DrawSphere ( Color c, Vector3 p, float rad ) {
        m_sphere.Alloc ( o => {
                o.transform.position = p;
                // Renderer.material gives each pooled object its own material instance, so one
                // shape's color does not change the others.
                o.gameObject.GetComponent<Renderer>().material.color = c;
                o.transform.localScale = new Vector3( rad, rad, rad );
                o.SetActive ( true );
        });
    }

    /// <summary>
    /// rad is used directly as the cube's local scale, and the rotation is applied in world space.
    /// </summary>
    public void DrawCube ( Color c, Vector3 p, Vector3 rad, Quaternion rot ) {
        m_cube.Alloc ( o => {
                o.transform.position = p;
                o.transform.localScale = rad;
                o.transform.rotation = rot;
                o.gameObject.GetComponent<Renderer>().material.color = c;
                o.SetActive ( true );
        });
    }
}
