/*
 * Turns its rigidbody's collisions, on first contact and on each physics step while touching, into
 * spark requests to the global spark controller. Hits with another rigidbody and hits with static
 * geometry take separate branches, and each reports every contact whose point velocity is above 5.
 * The big-spark flag needs an impulse above 600 and is rate-limited. It starts only after 0.9 s
 * without any handled collision, then stays allowed for 0.2 s after it starts. Static hits are
 * reported only for mesh colliders whose surface is not grass, sand or dirt.
 */
using DORNEMEX.TrackSupport;
using UnityEngine;

public class DORNEMEXCollisionSparkClient : MonoBehaviour
{
    DORNEMEXCollisionSparkController m_csc;
    Rigidbody m_rb;

    float last_spark_time;
    float last_big_spark_time;

    const float BIG_ENOUGH_IMPULSE_FOR_EXPLOSION = 600f;
    const float DELAY_UNTIL_NEXT_BIG_SPARK = 0.9f;
    const float KEEP_BIG_SPARKING_TIME = 0.2f;

    // Use this for initialization
    void Start()
    {
        m_csc = DORNEMEXCollisionSparkController.GetGlobal();
        m_rb = GetComponent<Rigidbody>();
    }

    void handle_collision( Collision c )
    {
        if (m_csc == null)
            return;

        // Measured before last_spark_time is overwritten below.
        float time_from_last_spark = Time.time - last_spark_time;

        bool big_spark = ( c.impulse.magnitude > BIG_ENOUGH_IMPULSE_FOR_EXPLOSION );


        // Updated on every handled collision, sparks or not; during steady contact the gap stays
        // short, so only the 0.2 s continuation can keep big sparks going.
        last_spark_time = Time.time;

        if( c.rigidbody != null )
        {
            bool car_to_car_big_spark = false;

            for( int i = 0; i < c.contacts.Length; i++ )
            {
                ContactPoint cp = c.contacts[i];

                Vector3 p = m_rb.GetPointVelocity( cp.point );

                // Once set for this collision, the flag holds for the rest of its contacts and the
                // timing is not checked again.
                if( !car_to_car_big_spark && big_spark )
                {
                    if( time_from_last_spark > DELAY_UNTIL_NEXT_BIG_SPARK )
                    {
                        car_to_car_big_spark = true;

                        last_big_spark_time = Time.time;
                    }
                    else if( ( Time.time - last_big_spark_time ) < KEEP_BIG_SPARKING_TIME )
                    {
                        car_to_car_big_spark = true;
                    }
                }

                const float minimum_velocity_to_be_worthy = 5.0f;

                // Squared comparison, so the threshold is a point speed above 5.
                if( p.sqrMagnitude > minimum_velocity_to_be_worthy * minimum_velocity_to_be_worthy )
                {
                    m_csc.NotifyCarOnCarCollision( cp.point, p, car_to_car_big_spark, m_rb.transform.up, m_rb.transform.forward );
                }
            }
        }
        else
        {
            bool ground_collision_big_spark = false;

            for( int i = 0; i < c.contacts.Length; i++ )
            {
                ContactPoint cp = c.contacts[i];

                Vector3 p = m_rb.GetPointVelocity( cp.point );

                // A contact counts as terrain when its normal's dot with world up exceeds 0.2, the
                // value of KEEP_BIG_SPARKING_TIME.
                bool on_terrain = ( Vector3.Dot( cp.normal, Vector3.up ) > KEEP_BIG_SPARKING_TIME );

                // Big sparks apply only to contacts that are not terrain.
                if( !ground_collision_big_spark && !on_terrain && big_spark )
                {
                    if( time_from_last_spark > DELAY_UNTIL_NEXT_BIG_SPARK )
                    {
                        ground_collision_big_spark = true;

                        last_big_spark_time = Time.time;
                    }
                    else if( ( Time.time - last_big_spark_time ) < KEEP_BIG_SPARKING_TIME )
                    {
                        ground_collision_big_spark = true;
                    }
                }

                const float minimum_velocity_to_be_worthy = 5.0f;

                if( p.sqrMagnitude > minimum_velocity_to_be_worthy * minimum_velocity_to_be_worthy )
                {
                    // Only mesh colliders are reported, since the surface type is looked up per
                    // collider.
                    MeshCollider mc = c.gameObject.GetComponent<MeshCollider>();

                    if( mc != null )
                    {
                        DORNEMEXTerrainProvider m_trackTerrainProvider = DORNEMEXProviderManager.GetGlobal().GetTerrainProvider();
						PhysType.SurfaceType type = m_trackTerrainProvider.GetSurfaceTypeForCollider(mc);

						bool bDoSparks = true;
						// These soft surfaces make no sparks.
						if(type == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS ||
							type == PhysType.SurfaceType.TERRAIN_PENALTY_SAND ||
							type == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
						{
							bDoSparks = false;
						}
						if(bDoSparks == true)
						{
							// The big flag is passed only for contacts that are not terrain.
							m_csc.NotifyCollision( cp.point, p, on_terrain, !on_terrain && ground_collision_big_spark, m_rb.transform.up, m_rb.transform.forward );
						}
                    }
                }
            }
        }
    }

    void OnCollisionEnter( Collision c )
    {
        handle_collision(c);
    }

    void OnCollisionStay( Collision c )
    {
        handle_collision(c);
    }
}
