/*
 * Draws every collision sphere as a half-transparent yellow gizmo, building a new
 * CarBlendCollisionSphereManager on each draw.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;

public class CarSphereViewer : MonoBehaviour
{
	void OnDrawGizmos() 
    {
        var norm_c = Color.yellow;
        norm_c.a = 0.5f;
        Gizmos.color = norm_c;

        var mgr = new CarBlendCollisionSphereManager();

        mgr.ForAllSpheres(
            (CarBlendShape bs, CarBlendCollisionSphere src) => 
            {
                Gizmos.DrawSphere(src.center, src.radius);
            }
        );
	}
}
