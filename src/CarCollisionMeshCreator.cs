/*
 * Builds a fixed collision mesh for a car out of twelve axis-aligned boxes and adapts it to one
 * chassis. CreateMesh collects every box corner into one vertex list, measures the bounding box of
 * all corners, and scales the corners so each extent grows by the chassis expansion. It then
 * shifts them by the chassis offset and appends one small triangle per extra chassis point, left
 * unscaled and unshifted. The scale and offset it returns let CarCollisionSetupData place its
 * sphere colliders in the same frame as the mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Chassis = PhysicsObjects.Chassis;
class CarCollisionMeshCreator
{
    /// <summary>
    /// Result of CreateMesh: the finished mesh plus the transform already baked into its box
    /// vertices.
    /// </summary>
    public class MeshInfo
    {
        /// <summary>
        /// Holds the scaled and shifted box corners followed by the extra-point triangles;
        /// CarCollisionSetupData.Destroy frees it.
        /// </summary>
        public Mesh mesh;
        /// <summary>
        /// Per-axis factor each box corner was multiplied by; add_sphere applies the same factor to
        /// its sphere centres.
        /// </summary>
        public Vector3 scale;
        /// <summary>
        /// Shift added to each box corner after scaling; add_sphere adds it to sphere centres too.
        /// </summary>
        public Vector3 offset;
    }

    /// <summary>
    /// Divides component by component; a zero component of b yields an infinite or NaN float rather
    /// than an exception.
    /// </summary>
    private static Vector3 vector3_div(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    /// <summary>
    /// Create the collision mesh for the specified car.
    /// </summary>
    /// <param name="chassis">the chassis data for the specified car</param>
    public static MeshInfo CreateMesh(Chassis chassis)
    {
        // Filled only at the end, after all vertices and indices are final.
        Mesh mesh = new Mesh();

        //This points array gives the points on the car body before any modifications are made
        List<Vector3> verts = new List<Vector3>(1024);
        // Each box adds eight vertices and nine indices, so the twelve boxes give 96 vertices and
        // 108 indices before the extra points.
        List<int> tri_pt_idxs = new List<int>(1024);

        //Create cuboids
        int idx = verts.Count;
        // Front left box, shifted 0.15 back so its z range becomes 1.39966 to 2.11966.
        Vector3 offset = new Vector3(0f, 0f, -0.15f);
        // Corners follow one pattern in every box: a is the low x, y and z corner; b moves to high
        // x, c to high y, d to both; e to h repeat a to d at high z.
        Vector3 a = new Vector3(-0.798576f, 0f, 1.54966f) + offset;
        Vector3 b = new Vector3(-0.078576f, 0f, 1.54966f) + offset;
        Vector3 c = new Vector3(-0.798576f, 0.42000002f, 1.54966f) + offset;
        Vector3 d = new Vector3(-0.078576f, 0.42000002f, 1.54966f) + offset;
        Vector3 e = new Vector3(-0.798576f, 0f, 2.26966f) + offset;
        Vector3 f = new Vector3(-0.078576f, 0f, 2.26966f) + offset;
        Vector3 g = new Vector3(-0.798576f, 0.42000002f, 2.26966f) + offset;
        Vector3 h = new Vector3(-0.078576f, 0.42000002f, 2.26966f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        // The nine indices 0 to 7 and 0 form three triangles (0,1,2), (3,4,5), (6,7,0) that
        // between them use all eight corners and keep the index count a multiple of three.
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        // Taking idx from the current count makes the indices relative to this box, so boxes can
        // be added or reordered without renumbering.
        idx = verts.Count;
        // Front centre box, moved 0.05 forward; its far face at z 2.31966 is the largest z of all
        // the boxes.
        offset = new Vector3(0f, 0f, 0.05f);
        a = new Vector3(-0.36f, 0f, 1.54966f) + offset;
        b = new Vector3(0.36f, 0f, 1.54966f) + offset;
        c = new Vector3(-0.36f, 0.42000002f, 1.54966f) + offset;
        d = new Vector3(0.36f, 0.42000002f, 1.54966f) + offset;
        e = new Vector3(-0.36f, 0f, 2.26966f) + offset;
        f = new Vector3(0.36f, 0f, 2.26966f) + offset;
        g = new Vector3(-0.36f, 0.42000002f, 2.26966f) + offset;
        h = new Vector3(0.36f, 0.42000002f, 2.26966f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        // Front right box, mirroring the front left one in x with the same 0.15 backward shift.
        offset = new Vector3(0f, 0f, -0.15f);
        a = new Vector3(0.078576f, 0f, 1.54966f) + offset;
        b = new Vector3(0.798576f, 0f, 1.54966f) + offset;
        c = new Vector3(0.078576f, 0.42000002f, 1.54966f) + offset;
        d = new Vector3(0.798576f, 0.42000002f, 1.54966f) + offset;
        e = new Vector3(0.078576f, 0f, 2.26966f) + offset;
        f = new Vector3(0.798576f, 0f, 2.26966f) + offset;
        g = new Vector3(0.078576f, 0.42000002f, 2.26966f) + offset;
        h = new Vector3(0.798576f, 0.42000002f, 2.26966f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(-0.99822f, 0f, 0.398785f);
        b = new Vector3(-0.09822f, 0f, 0.398785f);
        c = new Vector3(-0.99822f, 0.59999996f, 0.398785f);
        d = new Vector3(-0.09822f, 0.59999996f, 0.398785f);
        e = new Vector3(-0.99822f, 0f, 1.298785f);
        f = new Vector3(-0.09822f, 0f, 1.298785f);
        g = new Vector3(-0.99822f, 0.59999996f, 1.298785f);
        h = new Vector3(-0.09822f, 0.59999996f, 1.298785f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(0.09822f, 0f, 0.398785f);
        b = new Vector3(0.99822f, 0f, 0.398785f);
        c = new Vector3(0.09822f, 0.59999996f, 0.398785f);
        d = new Vector3(0.99822f, 0.59999996f, 0.398785f);
        e = new Vector3(0.09822f, 0f, 1.298785f);
        f = new Vector3(0.99822f, 0f, 1.298785f);
        g = new Vector3(0.09822f, 0.59999996f, 1.298785f);
        h = new Vector3(0.99822f, 0.59999996f, 1.298785f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(-0.921004f, 0f, -0.82423f);
        b = new Vector3(0.303276f, 0f, -0.82423f);
        c = new Vector3(-0.921004f, 1.22428f, -0.82423f);
        d = new Vector3(0.303276f, 1.22428f, -0.82423f);
        e = new Vector3(-0.921004f, 0f, 0.40005f);
        f = new Vector3(0.303276f, 0f, 0.40005f);
        g = new Vector3(-0.921004f, 1.22428f, 0.40005f);
        h = new Vector3(0.303276f, 1.22428f, 0.40005f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(-0.303276f, 0f, -0.82423f);
        b = new Vector3(0.921004f, 0f, -0.82423f);
        c = new Vector3(-0.303276f, 1.22428f, -0.82423f);
        d = new Vector3(0.921004f, 1.22428f, -0.82423f);
        e = new Vector3(-0.303276f, 0f, 0.40005f);
        f = new Vector3(0.921004f, 0f, 0.40005f);
        g = new Vector3(-0.303276f, 1.22428f, 0.40005f);
        h = new Vector3(0.921004f, 1.22428f, 0.40005f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(-0.99822f, 0f, -1.722965f);
        b = new Vector3(-0.09822f, 0f, -1.722965f);
        c = new Vector3(-0.99822f, 0.9f, -1.722965f);
        d = new Vector3(-0.09822f, 0.9f, -1.722965f);
        e = new Vector3(-0.99822f, 0f, -0.822965f);
        f = new Vector3(-0.09822f, 0f, -0.822965f);
        g = new Vector3(-0.99822f, 0.9f, -0.822965f);
        h = new Vector3(-0.09822f, 0.9f, -0.822965f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        //Null offset
        a = new Vector3(0.09822f, 0f, -1.722965f);
        b = new Vector3(0.99822f, 0f, -1.722965f);
        c = new Vector3(0.09822f, 0.9f, -1.722965f);
        d = new Vector3(0.99822f, 0.9f, -1.722965f);
        e = new Vector3(0.09822f, 0f, -0.822965f);
        f = new Vector3(0.99822f, 0f, -0.822965f);
        g = new Vector3(0.09822f, 0.9f, -0.822965f);
        h = new Vector3(0.99822f, 0.9f, -0.822965f);
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        // Back left box, shifted 0.15 inward in x and 0.15 forward; its z start of -2.63384 is
        // shared with the other two back boxes as the minimum z.
        offset = new Vector3(0.15f, 0f, 0.15f);
        a = new Vector3(-0.99822f, 0f, -2.78384f) + offset;
        b = new Vector3(-0.09822f, 0f, -2.78384f) + offset;
        c = new Vector3(-0.99822f, 0.9f, -2.78384f) + offset;
        d = new Vector3(-0.09822f, 0.9f, -2.78384f) + offset;
        e = new Vector3(-0.99822f, 0f, -1.88384f) + offset;
        f = new Vector3(-0.09822f, 0f, -1.88384f) + offset;
        g = new Vector3(-0.99822f, 0.9f, -1.88384f) + offset;
        h = new Vector3(-0.09822f, 0.9f, -1.88384f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        // Back centre box, shifted 0.15 forward only.
        offset = new Vector3(0.0f, 0.0f, 0.15f);
        a = new Vector3(-0.45f, 0f, -2.78384f) + offset;
        b = new Vector3(0.45f, 0f, -2.78384f) + offset;
        c = new Vector3(-0.45f, 0.9f, -2.78384f) + offset;
        d = new Vector3(0.45f, 0.9f, -2.78384f) + offset;
        e = new Vector3(-0.45f, 0f, -1.88384f) + offset;
        f = new Vector3(0.45f, 0f, -1.88384f) + offset;
        g = new Vector3(-0.45f, 0.9f, -1.88384f) + offset;
        h = new Vector3(0.45f, 0.9f, -1.88384f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        idx = verts.Count;
        // Back right box, shifted 0.15 inward (negative x) and forward.
        offset = new Vector3(-0.15f, 0f, 0.15f);
        a = new Vector3(0.09822f, 0f, -2.78384f) + offset;
        b = new Vector3(0.99822f, 0f, -2.78384f) + offset;
        c = new Vector3(0.09822f, 0.9f, -2.78384f) + offset;
        d = new Vector3(0.99822f, 0.9f, -2.78384f) + offset;
        e = new Vector3(0.09822f, 0f, -1.88384f) + offset;
        f = new Vector3(0.99822f, 0f, -1.88384f) + offset;
        g = new Vector3(0.09822f, 0.9f, -1.88384f) + offset;
        h = new Vector3(0.99822f, 0.9f, -1.88384f) + offset;
        verts.Add(a);
        verts.Add(b);
        verts.Add(c);
        verts.Add(d);
        verts.Add(e);
        verts.Add(f);
        verts.Add(g);
        verts.Add(h);
        tri_pt_idxs.Add(idx + 0);
        tri_pt_idxs.Add(idx + 1);
        tri_pt_idxs.Add(idx + 2);
        tri_pt_idxs.Add(idx + 3);
        tri_pt_idxs.Add(idx + 4);
        tri_pt_idxs.Add(idx + 5);
        tri_pt_idxs.Add(idx + 6);
        tri_pt_idxs.Add(idx + 7);
        tri_pt_idxs.Add(idx + 0);

        MeshInfo mi = new MeshInfo();

        Vector3 min, max;
        // Seeding with the first corner avoids sentinel values; the loop only covers box corners,
        // because the extra points are not added yet.
        min = max = verts[0];
        for (int i = 1; i < verts.Count; ++i) {
            min = Vector3.Min(verts[i], min);
            max = Vector3.Max(verts[i], max);
        }
        // For these boxes extents are (1.99644, 1.22428, 4.9535), for example x = 0.99822 -
        // (-0.99822); none is zero, so the division below is defined.
        Vector3 extents = max - min;
        // The chassis expansion is multiplied by 0.0254 and added to the full extents, so it is a
        // total growth per axis rather than a growth per side.
        Vector3 extra_dimensions = extents + chassis.collision_expansion.Convert() * 0.0254f;

        // Example: an expansion x of 10 adds 0.254, giving scale.x = 2.25044 / 1.99644, about
        // 1.127.
        Vector3 scale = vector3_div(extra_dimensions, extents);
        for (int i = 0; i < verts.Count; ++i) {
            // Scaling is about the origin, not the box centre, so with y starting at 0 the mesh
            // grows upward only, while x and z grow on both sides in proportion to each corner's
            // distance from the origin.
            verts[i] = Vector3.Scale(scale, verts[i]);
        }
        mi.scale = scale;

        Vector3 offset_to_move_collision_volume_to_proper_place =
            chassis.collision_offset.Convert() * 0.0254f;
        for (int i = 0; i < verts.Count; ++i) {
            verts[i] = verts[i] + offset_to_move_collision_volume_to_proper_place;
        }
        mi.offset = offset_to_move_collision_volume_to_proper_place;

        // Extra points are added after scaling and offsetting, so they stay exactly where
        // Convert() puts them, and they are not counted in the bounding box.
        if (chassis.collision_extra_points != null) {
            for (int i = 0; i < chassis.collision_extra_points.Length; ++i) {
                int off = verts.Count;
                Vector3 oo = chassis.collision_extra_points[i].Convert();
                // Vector3 is a value type, so each Add stores a copy; changing oo afterwards
                // leaves the stored vertex unchanged.
                verts.Add(oo);         oo.y -= 0.0254f;
                // Second vertex is 0.0254 below the point; the third is also 0.0254 further back
                // in z, so the triangle has a small nonzero area.
                verts.Add(oo);         oo.z -= 0.0254f;
                verts.Add(oo);
                // off is the first of this point's three vertices, so the triangle references them
                // in the order they were added.
                tri_pt_idxs.Add(off);
                tri_pt_idxs.Add(off + 1);
                tri_pt_idxs.Add(off + 2);
            }
        }

        // Vertices must be assigned before triangles, because Unity rejects triangle indices
        // beyond the current vertex count.
        mesh.vertices = verts.ToArray();
        mesh.triangles = tri_pt_idxs.ToArray();
        // UV array is sized to the vertex count, as Unity requires for per-vertex channels.
        mesh.uv = new Vector2[verts.Count];
        for (int i = 0; i < verts.Count; ++i) {
            mesh.uv[i] = new Vector2();
        }

        mi.mesh = mesh;
        return mi;
    }
}
