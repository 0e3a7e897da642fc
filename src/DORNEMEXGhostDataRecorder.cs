/*
 * Records a ghost lap for the player car. While RECORDING, FixedUpdate samples the rigidbody's
 * position and velocity into a list about once per record interval, and NotifyNewPlayerLap moves a
 * finished lap into a pending slot before starting the next one. The pending lap stays in memory
 * until the GUI button passes it, with its lap time and the current league, to the ghost data
 * object found in Awake. SetPlayerCar must supply the rigidbody before a lap is recorded, because
 * FixedUpdate and OnGUI read it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DORNEMEXGhostDataRecorder: MonoBehaviour {
  static float get_record_interval() { return 0.1f; }
  static float get_max_supported_laptime() { return 120.0f; }
  /// <summary>
  /// 120 / 0.1 gives roughly 1200 points. The value is used only as the initial capacity of each
  /// new recording list.
  /// </summary>
  static int get_max_frames() { return (int)(get_max_supported_laptime() / get_record_interval()); }

  public void SetPlayerCar(Rigidbody b, int player_idx) {
    m_player_rbody = b;
    m_player_idx = player_idx;
  }

  /// <summary>
  /// Either state ends in RECORDING, because the first block falls through into the second. A lap
  /// boundary therefore both stashes the last lap and starts a fresh one, and a pending lap that
  /// was never accepted is replaced by the newer one.
  /// </summary>
  public void NotifyNewPlayerLap() {

    // !stash the current ghost and keep it in memory until we confirm we want to keep it
    if (this.m_state == State.RECORDING) {
      m_pending_laptime = m_active_laptime;
      m_pending_recording = m_active_recording;
      m_state = State.WAITING_FOR_LAP_START;
    }

    // !start recording the new ghost
    if(this.m_state == State.WAITING_FOR_LAP_START) {
      m_active_recording = new List<DORNEMEXGhostData.GhostPoint>(get_max_frames());
      m_active_laptime = 0f;
      m_per_point_accum = 0f;
      m_state = State.RECORDING;
    }
  }

  void OnGUI() {
    GUILayout.BeginVertical("Ghostcar Recording", GUIStyle.none);
    if (m_ghostdata == null) {
      GUILayout.Label("No target DORNEMEXGhostData object.");
    } else if (m_player_rbody == null) {
      GUILayout.Label("No target car.");
    } else {
      if (m_state == State.WAITING_FOR_LAP_START) {
        GUILayout.Label("Waiting for lap to start");
      } else if (m_state == State.RECORDING) {
        GUILayout.Label("Recording current lap");
      }

      if (m_pending_recording != null) {
        GUILayout.Label("Pending Ghostcar " + m_pending_laptime);
        // Clearing the pending list hides this button, so each recorded lap is handed over at most
        // once.
        if (GUILayout.Button("Use it!")) {
          m_ghostdata.NotifyRecordedData(m_pending_recording.ToArray(), m_pending_laptime, DORNEMEXOptionsHub.GetGlobal().GetLeague());
          m_pending_recording = null;
        }
      }

      int car_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(m_player_idx);
      PhysType.LCarComponentStatus comp_stat;
      PhysDLL.LMPhysicsGetCarComponentStatus(out comp_stat, car_idx);
      GUILayout.Label($"Oil Temp {(int)comp_stat.oil_temp}");
    }
    GUILayout.EndVertical();
  }

  void Awake() {
    m_ghostdata = DORNEMEXGhostDataProvider.FindGhostDataForCurrentLeague();
    m_player_rbody = null;
    m_active_recording = null;
    m_pending_recording = null;
    m_state = State.WAITING_FOR_LAP_START;
  }

  void Start() {
  }

  void FixedUpdate () {
    if (this.m_state == State.RECORDING) {
      // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
      m_active_laptime += Time.deltaTime;
      m_per_point_accum += Time.deltaTime;
      // The interval is subtracted instead of zeroing the accumulator, so the remainder carries
      // over and samples stay near 0.1 s apart. At most one point is added per step, and the speed
      // check only runs on sampling steps.
      if (m_per_point_accum > get_record_interval()) {
        // 20 MPH cutoff
        const float cutoff_speed_mps = 8.888889f;
        if (m_player_rbody.velocity.magnitude > cutoff_speed_mps) {
          m_per_point_accum -= get_record_interval();
          DORNEMEXGhostData.GhostPoint gp = new DORNEMEXGhostData.GhostPoint(m_player_rbody.position, m_player_rbody.velocity);
          m_active_recording.Add(gp);
        } else {
          // player had pit speed. invalidate run.
          m_active_recording = null;
          m_state = State.WAITING_FOR_LAP_START;
        }
      }
    }
  }

  DORNEMEXGhostData m_ghostdata;

  enum State {
    WAITING_FOR_LAP_START,
    RECORDING
  }

  State m_state;
  List<DORNEMEXGhostData.GhostPoint> m_pending_recording;
  float                         m_pending_laptime;
  
  float                       m_per_point_accum;
  float                       m_active_laptime;
  
  List<DORNEMEXGhostData.GhostPoint>  m_active_recording;
  
  Rigidbody m_player_rbody;
  int       m_player_idx;
}
