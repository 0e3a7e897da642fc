/*
 * Draws a driving line along the track in a single-player race. Start builds a strip mesh once
 * from the current league's ghost points, snaps it onto terrain and subscribes to race-mode
 * changes. cb_new_race_mode decides whether the line may show. Each frame, LateUpdate sends the
 * focus car's speed and longitude to a per-instance material and draws only when the driver flags
 * include the training-line bit.
 */
using System.Collections.Generic;
using UnityEngine;

public class DORNEMEXTrainingLine : MonoBehaviour { 
  
  [SerializeField] Material m_mat;

  Material m_working_mat;
  Mesh m_mesh;
  DORNEMEXGhostData.GhostPoint[] m_gp;
  bool m_enabled;
  
  static bool is_enabled_at_all() {
    return true;
  }


  /// <summary>
  /// The ray starts 10 units above each point and reaches 20 units down, so only terrain within 10
  /// units of the point is found. Points with no hit keep their position, and the others are placed
  /// 0.1 above the hit.
  /// </summary>
  static void snap_to_terrain( List<Vector3> p ) {
    int mask = 1 << LayerMask.NameToLayer("Terrain");
    Ray ray = new Ray( new Vector3(0,0,0), Vector3.down );

    for (int i = 0;i < p.Count;i++) {
      Vector3 w = p[i];
      w.y += 10;
      ray.origin = w;
      RaycastHit hit;
      if (!Physics.Raycast( ray, out hit, 20f, mask )) {
        continue;
      }
      Vector3 new_p = hit.point;
      new_p.y += 0.1f;
      p[i] = new_p;
    }
  }

  /// <summary>
  /// Only these three race modes enable the line, and any network game turns it off.
  /// </summary>
  void cb_new_race_mode(PhysType.RaceMode rm) {
    m_enabled = rm == PhysType.RaceMode.PRM_RACE || 
      rm == PhysType.RaceMode.VRM_PLAYER_ENTERING_ACTIVE_EVENT || 
      rm == PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE;

    if ( DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel() != null ) {
      m_enabled = false;    
    }

    if (!is_enabled_at_all()) {
      m_enabled = false;
    }
  }

  bool should_draw(PhysType.LCarStats s) {
    int plrflags = (int)s.driver_status; 
    bool tl_valid = (plrflags & (int)PhysType.VRDriverFlags.DK_TRAINING_LINE) == (int)PhysType.VRDriverFlags.DK_TRAINING_LINE;
    return tl_valid;
  }


  /// <summary>
  /// m_mesh stays null when Start returned early for a game with more than one player, so nothing
  /// is drawn in that case.
  /// </summary>
  void LateUpdate() {

    if ( !m_enabled || m_mesh == null )
      return;

    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
    if ( !should_draw(gm.GetFocusCarStats( 0 )) ) {
      return;
    }

    int car = gm.GetFocusCar( 0 );
    PhysType.LCarPacket p = DORNEMEXPhysXProvider.GetGlobal().GetCarPacket( car );

    
    float speed = p.speed;
    float cl = p.longitude;

    m_working_mat.SetFloat("_CarSpeed", speed );
    m_working_mat.SetFloat("_CarLongitude", cl );
    
    // Graphics.DrawMesh submits the mesh for one frame only, so this call must be repeated every
    // LateUpdate. It draws on layer 30.
    Graphics.DrawMesh( m_mesh, Vector3.zero, Quaternion.identity, m_working_mat, 30 );
  }

  void Start() {
    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal(); 
    if ( gm.GetPlayerCount() != 1 ) 
      return;

    m_enabled = false;
    gm.RestartNewRaceModeEvent += cb_new_race_mode;

    // The material is copied so the per-frame SetFloat calls don't change the shared serialized
    // material.
    m_working_mat = new Material(m_mat);

    DORNEMEXGhostData gd = DORNEMEXGhostDataProvider.FindGhostDataForCurrentLeague();
    m_gp = gd.GetGhostPoints();
    m_working_mat.SetFloat("_TrackLength", gd.CalculateLength());

    int n_verts = m_gp.Length * 2;
    List<Vector3> pos = new List<Vector3>( n_verts );
    List<Vector2> uv = new List<Vector2>( n_verts );
    List<Vector2> uv2 = new List<Vector2>( n_verts );
    List<int> tri = new List<int>( n_verts );

    DORNEMEXGhostData.EnumerateStripVerts( m_gp, 1.0f, (Vector3 v, float lon, float speed, bool is_right) => {
      pos.Add( v ); 
      // u is 0 on the left edge and 1 on the right, and v repeats every 10 units of longitude. uv2
      // carries the raw longitude and speed for the shader.
      uv.Add( new Vector2( is_right? 1f : 0, lon * 1f/10f) );
      uv2.Add( new Vector2( lon, speed ) );
    } );

    DORNEMEXGhostData.EnumerateStripTris( pos.Count, (int a, int b, int c) => {
      tri.Add(a); tri.Add(b); tri.Add(c);
    } );

    // Snapping moves positions without changing their count or order, so the triangle indices
    // built above stay valid.
    snap_to_terrain( pos );

    m_mesh = new Mesh();
    m_mesh.vertices = pos.ToArray();
    m_mesh.uv = uv.ToArray();
    m_mesh.uv2 = uv2.ToArray();
    m_mesh.triangles = tri.ToArray();
  }

  void OnDestroy() {
    if ( m_mesh != null ) {
      MonoBehaviour.DestroyImmediate( m_mesh, true );
      m_mesh = null;  
    }
  }
}
