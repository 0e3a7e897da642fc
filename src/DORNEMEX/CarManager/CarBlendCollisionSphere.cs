/*
 * Immutable sphere with a stored crush direction, built only through two factory methods, that
 * answers point containment.
 */
using UnityEngine;

namespace DORNEMEX.CarManager
{
  public class CarBlendCollisionSphere
  {
    public readonly Vector3   center;
    public readonly float     radius;

    public readonly Vector3   crush_vector;

    //////////////////////////////


    private CarBlendCollisionSphere(
      Vector3 c, float r, Vector3 cv )
    {
      center = c;
      radius = r;
      crush_vector = cv;
    }


    //////////////////////////////


    public static CarBlendCollisionSphere CreateWithCrushPoint(
      Vector3 c, float r, Vector3 crush_point )
    {
      // The direction runs from the center toward crush_point at unit length; a crush_point equal
      // to c gives a zero vector.
      return Create(c, r, (crush_point - c).normalized);
    }


    public static CarBlendCollisionSphere Create(
      Vector3 c, float r, Vector3 crush_vector )
    {
      return new CarBlendCollisionSphere(c, r, crush_vector);
    }
    

    //////////////////////////////


    public bool ContainsPoint(Vector3 p)
    {
      // Squared lengths avoid a square root; points exactly on the surface count as inside.
      return ( p - center ).sqrMagnitude <= radius * radius;
    }
  }
}
