/*
 * Builds skid-mark meshes from ring buffers of vertex pairs, where each pair is one cross bar of
 * the mark. Neighbouring bars are joined by a quad of two triangles. DORNEMEXSkidController runs a
 * state machine once per contact update: a first skidding frame records the contact point, the
 * next frame starts the skid, later frames stretch the newest bar or emit a new one, and then the
 * skid fades out. When the vertex ring wraps around, the oldest quad is removed and the bar behind
 * it is made transparent, so the trail fades out at its tail. Replay and race-mode notifications
 * clear the mesh. LateUpdate draws it until it is empty.
 */
using UnityEngine;

class SkidGenerator {
  Vector3[] m_p;
  Vector2[] m_uv;
  Color32[] m_col;
  Vector3[] m_normal;
  Vector4[] m_tangent;
  int[] m_tri;

  /// <summary>
  /// Equals max_verts. Each bar takes two vertices and two triangles, so both rings wrap at the
  /// same rate. With 384 vertices, that is 192 bars.
  /// </summary>
  int m_max_tris;

  Mesh m_mesh;

  /// <summary>
  /// Seconds since the last emitted bar; should_emit_bar compares it with m_skid_delay.
  /// </summary>
  float m_pending_t;

  Vector3 m_prev_loc;
  float m_prev_tv;

  /// <summary>
  /// First vertex of the newest bar; ContinueSkid rewrites this pair in place each frame.
  /// </summary>
  int m_cur_bar;

  int m_alloc_vert;
  int m_alloc_tri;
  /// <summary>
  /// Slot of the oldest live triangle, which is the next one checked when vertices are reused.
  /// </summary>
  int m_destroy_tri;

  /// <summary>
  /// Texture v per metre of travel.
  /// </summary>
  float m_dtv;
  float m_min_len;
  float m_skid_delay;
  float m_max_len;

  public SkidGenerator(MeshFilter target_mesh_filter, int max_verts, float dtv, float min_len, float max_len, float skid_delay) {
    m_dtv = dtv;
    m_mesh = new Mesh();
    m_mesh.MarkDynamic();

    m_p = new Vector3[max_verts];
    m_p.Initialize();

    m_uv = new Vector2[max_verts];
    m_uv.Initialize();

    m_col = new Color32[max_verts];
    m_col.Initialize();

    m_normal = new Vector3[max_verts];
    m_normal.Initialize();

    m_tangent = new Vector4[max_verts];
    m_tangent.Initialize();

    m_max_tris = max_verts;
    m_tri = new int[m_max_tris * 3];
    m_min_len = min_len;
    m_max_len = max_len;
    m_skid_delay = skid_delay;
  }

  int get_tri_vert(int tri_idx, int vidx) { return m_tri[tri_idx * 3 + vidx]; }

  void write_tri(int tri_idx, int v0, int v1, int v2) {
    m_tri[tri_idx * 3] = v0;
    m_tri[tri_idx * 3 + 1] = v1;
    m_tri[tri_idx * 3 + 2] = v2;
  }

  /// <summary>
  /// A killed slot holds (0,0,0). That triangle has zero area, and is_tri_legit treats it as dead.
  /// </summary>
  void kill_tri(int tri_idx) { write_tri(tri_idx, 0, 0, 0); }

  int alloc_tri() {
    int even_idx = m_alloc_tri;
    m_alloc_tri = next_tri(m_alloc_tri);
    return even_idx;
  }

  bool is_tri_legit(int tri_idx) {
    // A live triangle always uses distinct, consecutive ring vertices, so two zero indices can
    // only mean a killed or never-written slot.
    bool degenerate_tri = (get_tri_vert(tri_idx, 0) == 0 && get_tri_vert(tri_idx, 1) == 0);
    return !degenerate_tri;
  }

  int next_tri(int tri_idx) {
    tri_idx++;

    if (tri_idx == m_max_tris) {
      tri_idx = 0;
    }

    return tri_idx;
  }

  int next_vert(int vert_idx) {
    vert_idx++;

    if (vert_idx == m_p.Length) {
      vert_idx = 0;
    }

    return vert_idx;
  }

  bool tri_contains_vert(int tri_idx, int vidx) {
    for (int i = 0; i < 3; ++i) {
      if (get_tri_vert(tri_idx, i) == vidx) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Called before a reused vertex pair is overwritten. If the oldest triangle uses either vertex,
  /// it and the next triangle (the two halves of one quad) are killed. The following pair gets zero
  /// alpha, so the new oldest bar is transparent. For example, reusing vertices 0 and 1 kills
  /// triangles (0,1,2) and (1,3,2) and clears the alpha of vertices 2 and 3.
  /// </summary>
  void destroy_tris_containing_verts(int vidx0, int vidx1) {
    if (!is_tri_legit(m_destroy_tri)) {
      return;
    }

    if (tri_contains_vert(m_destroy_tri, vidx0) || tri_contains_vert(m_destroy_tri, vidx1)) {
      int next_idx = m_destroy_tri;
      int next_next_idx = next_tri(next_idx);

      DORNEMEXDebug.Assert(next_vert(vidx0) == vidx1);
      int v2a = next_vert(vidx1);
      int v2b = next_vert(v2a);

      DORNEMEXDebug.Assert(tri_contains_vert(next_idx, v2a) || tri_contains_vert(next_idx, v2b));
      DORNEMEXDebug.Assert(tri_contains_vert(next_next_idx, v2a) || tri_contains_vert(next_next_idx, v2b));

      var c = m_col[v2a];
      c.a = 0;
      m_col[v2a] = m_col[v2b] = c;

      kill_tri(next_idx);
      kill_tri(next_next_idx);
      m_destroy_tri = next_tri(next_next_idx);
    }
  }

  void alloc_two_verts(out int v0, out int v1) {
    v0 = m_alloc_vert;
    v1 = next_vert(v0);

    // Moves forward by two slots and wraps, so pairs always sit in consecutive slots.
    m_alloc_vert = next_vert(v1);
  }

  Color32 make_col(float alpha) {
    // Maps alpha 0..1 to 0..255; for example, 0.5 gives 127.
    return new Color32(255, 255, 255, (byte)(255f * alpha));
  }

  /// <summary>
  /// Distance from the last emitted bar times m_dtv; for example, 2 m at 0.25 gives 0.5.
  /// </summary>
  float calc_dtv(Vector3 p) { return (p - m_prev_loc).magnitude * m_dtv; }

  void write_segment_v(int v0, int v1, Vector3 loc, Vector3 r, Vector3 n, float wid, float alpha) {
    // v is measured from m_prev_tv, so rewriting the current bar stretches the texture instead of
    // moving it.
    float tv = m_prev_tv + calc_dtv(loc);

    m_p[v0] = loc + r * (wid * 0.5f);
    m_p[v1] = loc - r * (wid * 0.5f);

    m_col[v0] = m_col[v1] = make_col(alpha);

    m_uv[v0] = new Vector2(0, tv);
    m_uv[v1] = new Vector2(1, tv);

    m_normal[v0] = n;
    m_normal[v1] = n;

    // The tangent uses the side vector with w = 1.
    m_tangent[v0] = r;
    m_tangent[v0].w = 1;

    m_tangent[v1] = r;
    m_tangent[v1].w = 1;
  }

  int add_segment_v(Vector3 loc, Vector3 r, Vector3 n, float wid, float alpha) {
    int v0, v1;
    alloc_two_verts(out v0, out v1);

    // Removes old triangles that use these slots before their vertex data is replaced.
    destroy_tris_containing_verts(v0, v1);
    write_segment_v(v0, v1, loc, r, n, wid, alpha);

    return v0;
  }

  bool new_point_is_simply_too_close(Vector3 p) {
    // Points closer than 1 mm count as the same point. This also avoids a zero travel direction,
    // which would make get_r return a zero vector.
    return (p - m_prev_loc).sqrMagnitude < 0.001f * 0.001f;
  }

  bool new_point_is_too_far(Vector3 p) {
    return (p - m_prev_loc).sqrMagnitude > 5f * 5f;
  }

  Vector3 get_r(Vector3 p, Vector3 n) {
    Vector3 ldir = p - m_prev_loc;
    // Unit side vector, perpendicular to both the surface normal and the direction of travel.
    Vector3 r = Vector3.Cross(n, ldir).normalized;
    return r;
  }

  /// <summary>
  /// Joins the pair at v0 to the next two slots. This relies on the next bar following v0's pair
  /// directly in the ring, which holds because pairs are allocated one after another.
  /// </summary>
  void add_quad(int v0) {
    int v1 = next_vert(v0);
    int v2 = next_vert(v1);
    int v3 = next_vert(v2);

    write_tri(alloc_tri(), v0, v1, v2);
    write_tri(alloc_tri(), v1, v3, v2);
  }

  void flush_mesh() {
    // Uploads the full buffers each time; dead triangles stay in the index list as zero-area
    // triangles.
    m_mesh.Clear();

    m_mesh.vertices = m_p;
    m_mesh.colors32 = m_col;
    m_mesh.uv = m_uv;
    m_mesh.triangles = m_tri;
    m_mesh.normals = m_normal;
    m_mesh.tangents = m_tangent;
  }

  /// <summary>
  /// Emits a bar past m_max_len, or past m_min_len once m_skid_delay has passed. With the
  /// controller's values (0.1 m, 1 m, 1/15 s), 0.5 m after 0.1 s emits a bar. 0.5 m after 0.03 s
  /// does not, and the current bar is just stretched.
  /// </summary>
  bool should_emit_bar(Vector3 p) {
    float sqr_dist = (p - m_prev_loc).sqrMagnitude;

    if (sqr_dist > m_max_len * m_max_len) {
      return true;
    }

    if (sqr_dist > m_min_len * m_min_len && m_pending_t > m_skid_delay) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// The old current bar is frozen by a quad to a new pair placed at the same point; later
  /// ContinueSkid calls stretch that new pair forward. m_prev_tv must be advanced before m_prev_loc
  /// changes, because calc_dtv measures from m_prev_loc.
  /// </summary>
  void emit_bar(Vector3 p, Vector3 r, Vector3 n, float width, float alpha) {
    int v0 = m_cur_bar;
    m_cur_bar = add_segment_v(p, r, n, width, alpha);
    add_quad(v0);

    m_prev_tv += calc_dtv(p);
    m_prev_loc = p;
    m_pending_t = 0;
  }

  /// <summary>
  /// Zeroing every index makes each triangle slot read as dead. Vertex data is left in place but
  /// nothing references it.
  /// </summary>
  public void Clear() {
    m_mesh.Clear();

    for (int i = 0; i < m_tri.Length; ++i) {
      m_tri[i] = 0;
    }

    m_pending_t = 0;
    m_prev_tv = 0;

    m_cur_bar = 0;

    m_alloc_vert = m_alloc_tri = m_destroy_tri = 0;
  }

  /// <summary>
  /// prev_loc is the previous frame's contact point. The first bar has zero alpha, so the mark
  /// fades in. If the two points are within 1 mm, it returns false and writes nothing.
  /// </summary>
  public bool StartSkid(Vector3 prev_loc, Vector3 p, Vector3 n, float alpha, float width) {
    m_prev_loc = prev_loc;

    if (new_point_is_simply_too_close(p)) {
      return false;
    }

    m_prev_tv = 0;
    m_pending_t = 0;

    Vector3 r = get_r(p, n);

    var v = add_segment_v(m_prev_loc, r, n, width, 0);
    m_cur_bar = add_segment_v(p, r, n, width, alpha);

    add_quad(v);
    flush_mesh();

    return true;
  }

  public void ContinueSkid(Vector3 p, Vector3 n, float alpha, float width) {
    // Time builds up even on frames skipped for being too close, so the delay test still advances.
    m_pending_t += Time.deltaTime;

    if (new_point_is_simply_too_close(p)) {
      return;
    }

    Vector3 r = get_r(p, n);
    write_segment_v(m_cur_bar, next_vert(m_cur_bar), p, r, n, width, alpha);

    if (should_emit_bar(p)) {
      emit_bar(p, r, n, width, alpha);
    }

    flush_mesh();
  }

  /// <summary>
  /// Clears the alpha of the head bar, so the trail fades out toward its end.
  /// </summary>
  public void EndSkidInstantly() {
    m_col[m_cur_bar] = m_col[next_vert(m_cur_bar)] = make_col(0.0f);
    flush_mesh();
  }

  public void EndSkid(Vector3 p, Vector3 n, float width) {
    // An end point more than 5 m away, such as after a jump, is not joined; the head is faded
    // instead.
    if (new_point_is_simply_too_close(p) || new_point_is_too_far(p)) {
      EndSkidInstantly();
      return;
    }

    Vector3 r = get_r(p, n);
    // The last bar has zero alpha, so the mark fades out over its final quad.
    emit_bar(p, r, n, width, 0f);
    flush_mesh();
  }

  /// <summary>
  /// Measured from the last emitted bar, not from the most recent contact point.
  /// </summary>
  public bool IsNextPointToFar(Vector3 p) {
    return new_point_is_too_far(p);
  }

  public Mesh GetMesh() { return m_mesh; }

  public void DestroyMesh() {
    if (m_mesh != null) {
      // Passing true allows the destroy even when the mesh is treated as an asset.
      MonoBehaviour.DestroyImmediate(m_mesh, true);
      m_mesh = null;
    }
  }
};

public class DORNEMEXSkidController : MonoBehaviour {
  enum State {
    IdleAndEmpty,
    Idle,
    StartingSkid,
    Skidding
  }

  State m_state;
  SkidGenerator m_sg;

  [SerializeField] float m_skid_width;
  public Material m_skid_mat;

  Vector3 m_prev_loc;

  DORNEMEXPhysXProvider m_px;

  float get_width() {
    // The result is m_skid_width + 0.1; for example, 0.3 gives 0.4.
    float phys_skid_width = 0.5f;
    float skid_width = m_skid_width + 0.2f * phys_skid_width;
    return skid_width;
  }

  float calc_alpha(float skid_amount) {
    // 0 gives 0.1, 5 gives 0.45, and about 12.9 or more gives 1.
    return DORNEMEXMath.Bound(skid_amount * 0.07f + 0.1f, 0.0f, 1.0f);
  }

  void notify_replay_restarted() {
    reset();
  }

  /// <summary>
  /// Drops to Idle but keeps the mesh, so marks already drawn stay visible; the next skid starts
  /// through StartingSkid.
  /// </summary>
  void notify_replay_shuttle(float dt) {
    m_state = State.Idle;
  }

  void notify_replay_status(DORNEMEXReplayController.Mode mode) {
    reset();
  }

  void notify_new_race_mode(PhysType.RaceMode rm) {
    reset();
  }

  void reset() {
    // IdleAndEmpty also stops LateUpdate from drawing.
    m_state = State.IdleAndEmpty;
    m_sg.Clear();
  }

  private void Start() {
    m_state = State.IdleAndEmpty;
    // 384 vertices gives 192 bars; then v per metre 0.25, minimum bar 0.1 m, maximum 1 m, delay
    // 1/15 s. The generator and the listeners exist only after Start.
    m_sg = new SkidGenerator(GetComponent<MeshFilter>(), 8 * 48, 0.25f, 0.1f, 1f, 1f / 15f);

    var rc = DORNEMEXReplayController.GetGlobal();
    rc.StatusListener += notify_replay_status;
    rc.PlaybackRestartedListener += notify_replay_restarted;
    rc.ShuttleListener += notify_replay_shuttle;

    DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
    m_px = DORNEMEXPhysXProvider.GetGlobal();
  }

  private void OnDestroy() {
    // If m_sg is null, Start never ran, so nothing was subscribed and no mesh exists.
    if (m_sg != null) {
      var rc = DORNEMEXReplayController.GetGlobal();
      if (rc != null) {
        rc.StatusListener -= notify_replay_status;
        rc.PlaybackRestartedListener -= notify_replay_restarted;
        rc.ShuttleListener -= notify_replay_shuttle;
      }

      var gm = DORNEMEXGameMaster.GetGlobal();
      if (gm != null) {
        gm.RestartNewRaceModeEvent -= notify_new_race_mode;
      }

      m_sg.DestroyMesh();
    }
  }

  /// <summary>
  /// Fades the head so no bar stretches across the jump.
  /// </summary>
  public void NotifyTeleported() {
    if (m_state == State.Skidding) {
      m_sg.EndSkidInstantly();
      m_state = State.Idle;
    }
  }

  public void UpdateSkid(bool is_skidding, float skid_amount, Vector3 contact_loc, Vector3 contact_n) {
    // Skids that are not allowed end the current mark and force is_skidding to false, so
    // StartingSkid falls back to Idle below.
    if (!m_px.AreSkidsAllowed()) {
      is_skidding = false;

      if (m_state == State.Skidding) {
        m_sg.EndSkidInstantly();
        m_state = State.Idle;
      }
    }

    switch (m_state) {
    case State.StartingSkid:
      if (is_skidding) {
        // If the two contacts are within 1 mm, the state stays StartingSkid and the next frame
        // tries again from the same m_prev_loc.
        if (m_sg.StartSkid(m_prev_loc, contact_loc, contact_n, calc_alpha(skid_amount), get_width())) {
          m_state = State.Skidding;
        }
      } else {
        m_state = State.Idle;
      }

      break;
    case State.Skidding:
      if (is_skidding) {
        m_sg.ContinueSkid(contact_loc, contact_n, calc_alpha(skid_amount), get_width());
      } else {
        m_sg.EndSkid(contact_loc, contact_n, get_width());
        m_state = State.Idle;
      }

      break;
    case State.IdleAndEmpty:
    case State.Idle:
      // A skid needs two frames of contact: this frame records the start point, and StartingSkid
      // draws from it on the next frame.
      if (is_skidding) {
        m_state = State.StartingSkid;
        m_prev_loc = contact_loc;
      }

      break;
    }
  }

  public void OverrideMaterial(Material new_mat) {
    m_skid_mat = new_mat;
  }

  void LateUpdate() {
    if (m_state != State.IdleAndEmpty) {
      // Drawn at the world origin with identity rotation, so the vertices are in world space; the
      // layer is 27.
      Graphics.DrawMesh(m_sg.GetMesh(), Vector3.zero, Quaternion.identity, m_skid_mat, 27);
    }
  }
}
