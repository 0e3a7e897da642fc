using System;
using UnityEngine;
using Chassis = PhysicsObjects.Chassis;


class CarCollisionSetupData
{
    PhysicMaterial m_physmat_intercar; // used between cars
    PhysicMaterial m_physmat_wall; // used between the wall and the mesh collider and the car's spheres (but not the cubes)
    CarCollisionMeshCreator.MeshInfo m_collmesh;


    public CarCollisionSetupData(Chassis c)
    {
        m_physmat_wall = make_car_material_for_wall_collisions();
        m_physmat_intercar = make_car_material_for_intercar_collisions(c.intercar_friction);
        m_collmesh = CarCollisionMeshCreator.CreateMesh(c);
    }

    /// <summary>
    /// Friction between cars; the material applies to the car's mesh collider.
    /// </summary>
    private static PhysicMaterial make_car_material_for_intercar_collisions(float frict)
    {
        PhysicMaterial pm = new PhysicMaterial("MyCarPhysicMaterial-Intercar");
        // if friction is 0.4 then the cars get stuck under each other
        // if staticFriction is 0.15 then it helps grinding on walls
        pm.staticFriction = DORNEMEXMath.Max(frict, 0.01f);
        // The floors differ: static friction is at least 0.01 and dynamic at least 0.1, so a zero
        // chassis value still yields some sliding friction.
        pm.dynamicFriction = DORNEMEXMath.Max(frict, 0.1f);
        // "Minimum" is too bouncy on the Xbox
        pm.frictionCombine = PhysicMaterialCombine.Maximum;
        // "Minimize" gives a better cresting in the track
        pm.bounceCombine = PhysicMaterialCombine.Minimum;
        return pm;

    }

    private static PhysicMaterial make_car_material_for_wall_collisions()
    {
        PhysicMaterial pm = new PhysicMaterial("MyCarPhysicMaterial-Wall");
        pm.staticFriction = pm.dynamicFriction = 0.7f;
        // The car bounces horribly when at Average or Minimum
        pm.frictionCombine = PhysicMaterialCombine.Maximum;
        return pm;
    }

    /// <summary>
    /// Places one wall sphere of radius 0.25 at x = ix*0.8, y 0.25, z 2 at the front or -2.5 at the
    /// rear. It uses the mesh's scale and then offset so the sphere follows the resized body.
    /// Example: ix 1 at the front with no expansion or offset gives (0.8, 0.25, 2).
    /// </summary>
    private void add_sphere(GameObject g, int ix, bool is_front)
    {
        float x = ix * 0.8f;
        float z = is_front ? 2f : -2.5f;
        Vector3 offset = new Vector3(x, 0.25f, z);
        offset = Vector3.Scale(m_collmesh.scale, offset);
        offset += m_collmesh.offset;
        SphereCollider sc = g.AddComponent<SphereCollider>();
        sc.radius = 0.25f;
        sc.center = offset;
        sc.material = m_physmat_wall;
    }

    /// <summary>
    /// Visits six positions: left, centre and right, each at front and rear.
    /// </summary>
    private void for_all_spheres(Action<int, bool> f)
    {
        for (int ix = -1; ix <= 1; ++ix) {
            f(ix, true);
            f(ix, false);
        }
    }

    /// <summary>
    /// Only the front left and front right spheres are skid spheres; the centre front and all three
    /// rear spheres are not.
    /// </summary>
    private static bool does_sphere_have_skids_enabled(int ix, bool is_front)
    {
        return is_front && (ix != 0);
    }

    /// <summary>
    /// Adds either the two skid spheres or the four others, so two calls together cover all six
    /// with no duplicates.
    /// </summary>
    private void add_wall_sphere_colliders(GameObject g, bool skids_enabled)
    {
        for_all_spheres((int ix, bool is_front) => {
            if (does_sphere_have_skids_enabled(ix, is_front) == skids_enabled)
                add_sphere(g, ix, is_front);
        });
    }

    private static GameObject create_sphere_parent(GameObject parent, string name)
    {
        GameObject ret = new GameObject(name);
        // Cars are on layer 'Cars NoC NoT'
        ret.layer = LayerMask.NameToLayer("Car-NoCNoT");
        Transform xform = ret.transform;
        // 'Configure Parent' doesn't reset rotation
        xform.parent = parent.transform;
        xform.localRotation = Quaternion.identity;
        return ret;
    }

    public void AddCollisionVolumes(GameObject g, PxObject px, DORNEMEXWallScrapeClient wsc)
    {
        // With no scrape client the colliders get the built-in Untagged tag.
        string tag_name = wsc != null ? wsc.GetNoWallSkidTagName() : "Untagged";

        // Create game object for collider spheres where skids are always disabled.
        GameObject sphere_parent_noskids = create_sphere_parent(g, "sphere_colliders_no_wall_skid");
        add_wall_sphere_colliders(sphere_parent_noskids, false);
        // The tag lets the wall-scrape client skip skids for colliders carrying it; the skid
        // parent is left untagged so it can still skid.
        sphere_parent_noskids.tag = tag_name;
        px.SetWallSphereNoSkidParent(sphere_parent_noskids);

        // Create game object for collider spheres where skids are sometimes enabled.
        GameObject sphere_parent_skids = create_sphere_parent(g, "sphere_colliders_skid");
        add_wall_sphere_colliders(sphere_parent_skids, true);
        // Untagged; cannot disable skids
        px.SetWallSphereSkidParent(sphere_parent_skids);

        // Create game object for car mesh collider.
        GameObject mesh_collider_parent = new GameObject("mesh_collider");
        mesh_collider_parent.transform.parent = g.transform;
        // Reset after parenting so the mesh keeps the car's orientation, as with the sphere
        // parents.
        mesh_collider_parent.transform.localRotation = Quaternion.identity;
        MeshCollider mc = mesh_collider_parent.AddComponent<MeshCollider>();
        // Must be convex; the box corner indices do not form valid triangles as a concave mesh.
        mc.convex = true;
        mc.sharedMesh = m_collmesh.mesh;
        mc.material = m_physmat_intercar;
        mesh_collider_parent.tag = tag_name;
        px.SetColliderObject(mesh_collider_parent);
    }

    /// <summary>
    /// Destroys the shared mesh with asset destruction allowed; colliders still using it lose their
    /// shape.
    /// </summary>
    public void Destroy()
    {
        if (m_collmesh.mesh != null)
            UnityEngine.Object.DestroyImmediate(m_collmesh.mesh, true);
    }
}
