/*
 * When its rigidbody starts touching something, decides whether and how much debris to throw and
 * passes each contact to the global debris controller. Hits on static geometry need a higher
 * squared relative speed than hits on another rigidbody, and only wall-like contacts count for
 * them. Bursts are rate-limited by the time since the last burst began.
 */
using DORNEMEX.TrackSupport;
using UnityEngine;

public class DORNEMEXCollisionDebrisClient : MonoBehaviour
{
    DORNEMEXCollisionDebrisController m_cdc;
    Rigidbody m_rb;

    float last_debris_time;

    const float TIME_BEFORE_NEXT_DEBRIS = 0.75f;
    const float TIME_TO_CONTINUE_DEBRIS = 0.15f;

    // Use this for initialization
    void Start()
    {
        m_cdc = DORNEMEXCollisionDebrisController.GetGlobal();
        m_rb = GetComponent<Rigidbody>();

        last_debris_time = Time.time;
    }

    /// <summary>
    /// A normal with a small vertical part faces sideways, like a wall rather than a floor or
    /// ceiling.
    /// </summary>
    static bool is_normal_a_plausible_wall_collision( Vector3 n ) {
        return DORNEMEXMath.Abs( n.y ) < 0.7f;
    }

    void handle_collision( Collision c )
    {
        if (m_cdc == null)
            return;

        float time_from_last_debris = Time.time - last_debris_time;

        int chunks_to_throw = 0;
        bool wall_collision = false;

        if( c.rigidbody == null )
        {
            // Squared speeds are compared, which avoids a square root; below the threshold no
            // debris is thrown.
            if( c.relativeVelocity.sqrMagnitude < 316.0494f )
                return;

            // DORNEMEXMath.Map scales the squared speed between the two bounds onto 6 to 30
            // chunks.
            chunks_to_throw = (int) DORNEMEXMath.Map( 316.0494f, 2844.4443f, 6, 30, c.relativeVelocity.sqrMagnitude );

            wall_collision = true;
        }
        else
        {
            if( c.relativeVelocity.sqrMagnitude < 19.753088f )
                return;

            chunks_to_throw = (int) DORNEMEXMath.Map( 19.753088f, 493.8272f, 6, 30, c.relativeVelocity.sqrMagnitude );
        }

        // A new burst starts after 0.75 s of quiet; hits within 0.15 s of a burst's start add to
        // it; hits in between are dropped.
        bool need_next_debris_event = time_from_last_debris > TIME_BEFORE_NEXT_DEBRIS;
        bool ok_to_continue_debris = time_from_last_debris < TIME_TO_CONTINUE_DEBRIS;

        if( !need_next_debris_event && !ok_to_continue_debris )
            return;

        // Only a new burst resets the clock, so the 0.15 s window counts from the burst's start.
        if( need_next_debris_event )
            last_debris_time = Time.time;

        // Splits the chunks across contacts with at least one each: 30 chunks over 4 contacts
        // gives 7.
        int chunks_per_contact = Mathf.Max( 1, chunks_to_throw / c.contacts.Length );

        for( int i = 0; i < c.contacts.Length; i++ )
        {
            ContactPoint cp = c.contacts[i];

            // For static hits, floor-like contacts throw nothing.
            if( wall_collision && !is_normal_a_plausible_wall_collision(cp.normal)) {
                continue;
            }

            Vector3 p = m_rb.GetPointVelocity( cp.point );

            m_cdc.NotifyCollision( cp.point, p, m_rb.transform.up, chunks_per_contact );
        }
    }

    void OnCollisionEnter( Collision c )
    {
        handle_collision(c);
    }
}
