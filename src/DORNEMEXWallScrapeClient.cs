/*
 * Watches the car's collisions for fast side contacts with static geometry and reports the first
 * qualifying contact to a wall scrape controller spawned in Start. SetCarIdx must be called so the
 * speed test reads this car's physics packet.
 */
using UnityEngine;

public class DORNEMEXWallScrapeClient : MonoBehaviour {
    private DORNEMEXWallScrapeController m_sc;
    private Rigidbody m_rbody;
    private int m_car_idx = -1;

    private string noWallSkidsTag = "NoWallSkids";

    private void Start() {
        m_sc = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateWallScrapeController();
        m_sc.name = "wallscrape_ctrl";
        // Parented to the car's parent so the controller sits beside the car, not under it.
        m_sc.transform.parent = transform.parent;
        m_rbody = GetComponent<Rigidbody>();
    }

    //
    // Private static functions
    //

    private static bool is_wall(Collision c) {
        // A contact without a rigidbody counts as a wall.
        return c.rigidbody == null;
    }

    private static bool is_normal_a_plausible_wall_collision(Vector3 n) {
        // Rejects normals with a large vertical part, e.g. (0, 1, 0) from the ground.
        return DORNEMEXMath.Abs(n.y) < 0.7f;
    }

    private void handle_collision(Collision c) {
        if (m_sc == null)
            return;

        if (!is_wall(c))
            return;

        PhysType.LCarPacket pkt = DORNEMEXPhysXProvider.GetGlobal().GetCarPacket(m_car_idx);
        // Only reports above a speed of 10, compared as a squared magnitude against 100.
        if (pkt.velocity.Convert().sqrMagnitude < 100.0f)
            return;

        for (int i = 0; i < c.contacts.Length; ++i) {
            ContactPoint cp = c.contacts[i];

            if (cp.otherCollider.CompareTag(noWallSkidsTag) || cp.thisCollider.CompareTag(noWallSkidsTag))
                continue;

            if (!is_normal_a_plausible_wall_collision(cp.normal))
                continue;

            // The normal must lie mostly along the car's right axis, i.e. a side hit.
            if (Mathf.Abs(Vector3.Dot(this.transform.right, cp.normal)) < 0.8f)
                continue;

            // Moves the contact point along the normal by the negated separation; e.g. separation
            // -0.02 with normal (1, 0, 0) adds 0.02 on x.
            Vector3 effect_p = cp.point + (cp.normal.normalized * -cp.separation);
            m_sc.NotifyWallScrape(effect_p, cp.normal);
            // Only one scrape is reported per collision callback.
            break;
        }
    }

    private void OnCollisionEnter(Collision c) {
        handle_collision(c);
    }

    /// <summary>
    /// Stay keeps reporting on every physics step while contact lasts.
    /// </summary>
    private void OnCollisionStay(Collision c) {
        handle_collision(c);
    }

    public void SetCarIdx(int car_idx) {
        m_car_idx = car_idx;
    }

    public string GetNoWallSkidTagName() {
        return noWallSkidsTag;
    }
}
