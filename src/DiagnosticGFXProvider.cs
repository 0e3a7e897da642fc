/*
 * Collects debug triangles and spheres sent through NHostData.IDiagnosticGFXProvider and draws
 * them with Unity gizmos. Triangles are kept as parallel per-vertex lists plus an index list, and
 * spheres are kept in their own list; everything stays until Clear empties it. RenderGizmos draws
 * each stored sphere, then packs all triangles into one temporary mesh.
 */
using UnityEngine;

using System.Runtime.CompilerServices;
using CalmeNo;

internal class DiagnosticGFXProvider : NHostData.IDiagnosticGFXProvider
{
    struct Sphere
    {
        public Color32 col;
        public Vector3 center;
        public float rad;
        public Sphere(Color32 _col, Vector3 _center, float _rad)
        {
            col     = _col; 
            center  = _center;
            rad     = _rad;
        }
    }

    /// <summary>
    /// m_p, m_n, m_uv and m_col are parallel, so entry i of each describes vertex i, and m_tri
    /// holds three vertex indices per triangle.
    /// </summary>
    System.Collections.Generic.List< Vector3 >  m_p;
    System.Collections.Generic.List< Vector3 >  m_n;
    System.Collections.Generic.List< Vector2 >  m_uv;
    System.Collections.Generic.List< Color32 >  m_col;
    System.Collections.Generic.List< int >      m_tri;
    System.Collections.Generic.List< Sphere >   m_sphere;

    public DiagnosticGFXProvider()
    {
        m_p         = new System.Collections.Generic.List<Vector3>(1024);
        m_n         = new System.Collections.Generic.List<Vector3>(1024);
        m_uv        = new System.Collections.Generic.List<Vector2>(1024);
        m_col       = new System.Collections.Generic.List<Color32>(1024);
        m_tri       = new System.Collections.Generic.List<int>(3072);
        m_sphere    = new System.Collections.Generic.List<Sphere>(128);
    }

    /// <summary>
    /// Reads the int as alpha, red, green and blue from the high byte down, so 0x80FF0000 gives
    /// r=255, g=0, b=0 and a=128.
    /// </summary>
    static Color32 make_color32(int argb_color)
    {
        byte r      = (byte)( (argb_color >> 16) & 0xff );
        byte g      = (byte)( (argb_color >> 8) & 0xff );
        byte b      = (byte)( (argb_color >> 0) & 0xff );
        byte a      = (byte)( (argb_color >> 24) & 0xff );
        return new Color32( r,g,b,a );
    }

    #region Implement NHostData.IDiagnosticGFXProvider
    void NHostData.IDiagnosticGFXProvider.AddTriangle(int argb_color, Point3D a, Point3D b, Point3D c)
    {
        // Vertices are never shared: each triangle appends three new ones, and idx0 is the index
        // the first of them gets, so the indices added below point at exactly these three.
        int idx0 = m_p.Count;

        m_p.Add( a.Convert() );
        m_p.Add( b.Convert() );
        m_p.Add( c.Convert() );

        var uv = new Vector2(0,0);
        m_uv.Add(uv);
        m_uv.Add(uv);
        m_uv.Add(uv);

        // Every vertex gets the same upward normal (0,1,0) and a zero uv, whatever the triangle's
        // orientation.
        var n = (Vector2)(new Vector3(0,1,0));
        m_n.Add(n);
        m_n.Add(n);
        m_n.Add(n);

        var col = make_color32(argb_color);
        m_col.Add(col);
        m_col.Add(col);
        m_col.Add(col);

        m_tri.Add(idx0);
        m_tri.Add(idx0+1);
        m_tri.Add(idx0+2);
    }

    void NHostData.IDiagnosticGFXProvider.AddSphere(int argb_color, Point3D center, float rad)
    {
        m_sphere.Add( new Sphere(make_color32(argb_color), center.Convert(), rad) );
    }

    void NHostData.IDiagnosticGFXProvider.Clear()
    {
        m_p.Clear();
        m_uv.Clear();
        m_col.Clear();
        m_sphere.Clear();

        m_tri.Clear();
        m_n.Clear();
    }
    #endregion

    public void RenderGizmos()
    {
        for(int i=0; i<m_sphere.Count; i++)
        {
            Gizmos.color = m_sphere[i].col;
            Gizmos.DrawSphere(m_sphere[i].center, m_sphere[i].rad);
        }

        if(m_p.Count > 0)
        {
            // The mesh is rebuilt from all stored triangles on every call and destroyed right
            // after drawing.
            var mesh = new Mesh();
            mesh.vertices   = m_p.ToArray();
            mesh.uv         = m_uv.ToArray();
            mesh.colors32   = m_col.ToArray();
            mesh.triangles  = m_tri.ToArray();
            mesh.normals    = m_n.ToArray();
            Gizmos.DrawMesh(mesh);

            Object.Destroy(mesh);
        }
    }
}
