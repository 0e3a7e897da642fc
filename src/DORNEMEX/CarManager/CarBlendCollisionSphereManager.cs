/*
 * Holds one fixed collision sphere per car blend shape, stored at the shape's integer value. It
 * answers which shapes a point falls into, gives single lookups and walks all spheres. The
 * constructor sizes the array to eight, and init makes eight assignments, one per shape.
 */
using System;
using UnityEngine;


namespace DORNEMEX.CarManager
{
  public class CarBlendCollisionSphereManager
  {
    //
    // field

    CarBlendCollisionSphere[] m_spheres;

    //
    // set sphere

    private void set_sphere(CarBlendShape bs, CarBlendCollisionSphere s)
    {
      m_spheres[(int)bs] = s;
    }

    //
    // init

    private void init()
    {
      // Each crush vector points inward: LEFT sits at negative x and crushes along +x, and FRONT
      // sits at positive z and crushes along -z. Corner vectors are already unit length, for
      // example 0.8625² + 0.5060² ≈ 1.
      set_sphere(CarBlendShape.REAR_RIGHT,
        CarBlendCollisionSphere.Create(
          new Vector3(0.9682f, 0, -2.3335f), 0.7785f,
          new Vector3(-0.8625252f, 0, 0.5060141f)));

      set_sphere(CarBlendShape.REAR_LEFT,
        CarBlendCollisionSphere.Create(
          new Vector3(-0.9568f, 0, -2.3335f), 0.7785f,
          new Vector3(0.8122655f, 0, 0.5832879f)));

      set_sphere(CarBlendShape.REAR,
        CarBlendCollisionSphere.Create(
          new Vector3(0, 0.3f, -2.4534f), 0.8f,
          new Vector3(0, 0, 1)));

      set_sphere(CarBlendShape.LEFT,
        CarBlendCollisionSphere.Create(
          new Vector3(-0.9682f, 0, -0.4342f), 1.6144f,
          new Vector3(1, 0, 0)));

      set_sphere(CarBlendShape.RIGHT,
        CarBlendCollisionSphere.Create(
          new Vector3(0.9682f, 0, -0.4342f), 1.6144f,
          new Vector3(-1, 0, 0)));

      set_sphere(CarBlendShape.FRONT_RIGHT,
        CarBlendCollisionSphere.Create(
          new Vector3(0.9682f, 0, 1.727f), 1.0f,
          new Vector3(-0.8031804f, 0, -0.5957359f)));

      set_sphere(CarBlendShape.FRONT_LEFT,
        CarBlendCollisionSphere.Create(
          new Vector3(-0.9568f, 0, 1.727f), 1.0f,
          new Vector3(0.5891717f, 0, -0.8080078f)));

      set_sphere(CarBlendShape.FRONT,
        CarBlendCollisionSphere.Create(
          new Vector3(0, 0f, 2.0844998f), 0.85f,
          new Vector3(0, 0, -1)));
    }

    //
    // ctor

    public CarBlendCollisionSphereManager()
    {
      // Eight slots, one per shape set in init, indexed by the enum value.
      m_spheres = new CarBlendCollisionSphere[8];

      init();
    }

    //
    // for spheres containing

    public void ForSpheresContaining(Vector3 p, Action<CarBlendShape> f)
    {
      // A point can fall in several spheres, and f runs once per match in index order. The origin,
      // for example, is inside LEFT and RIGHT (squared distance about 1.126 against a squared
      // radius of about 2.606) and inside no other sphere.
      for(int i = 0; i < m_spheres.Length; i++)
      {
        if(m_spheres[i].ContainsPoint(p))
        {
          f((CarBlendShape)i);
        }
      }
    }

    //
    // get

    public CarBlendCollisionSphere GetSphereForShape(CarBlendShape t)
    {
      int i = (int)t;
      // Only the upper bound is checked; values at or past the array length return null.
      if(i < m_spheres.Length)
      {
        return m_spheres[i];
      }
      else
      {
        return null;
      }
    }

    //
    // for all

    public void ForAllSpheres(Action<CarBlendShape, CarBlendCollisionSphere> f)
    {
      for(int i = 0; i < m_spheres.Length; i++)
      {
        // f gets every slot together with its shape, matching or not.
        f((CarBlendShape)i, m_spheres[i]);
      }
    }
  }
}
