/*
 * Describes one car in a scenario and how it is saved and loaded. ScenarioCarConfig holds the
 * start location, orientation and velocity modes, plus raw values taken from the object's
 * transform. DORNEMEXScenarioCar keeps that config along with a driver number and a player flag.
 * Flush sends the config to the physics side for one car slot. Get and Set copy the car, its pose
 * and its child DORNEMEXScenarioEvent objects to and from a SerializedData snapshot.
 */
using System.Collections.Generic;
using DORNEMEX;
using UnityEngine;

[System.Serializable]
public struct ScenarioCarConfig {
  public ScenarioStartLocation ss_loc;
  /// <summary>
  /// Private, so in the shown code it is set only by UpdateFromUnityObject and SetDefaults; it
  /// still travels with the struct when the struct is passed by ref or copied.
  /// </summary>
  CalmeNo.Point3D raw_loc;
  public ScenarioStartOrientation ss_or;
  CalmeNo.Point3D raw_or;

  public ScenarioStartVelocity ss_v0;
  public float v0;
  public int lap;

  /// <summary>
  /// Takes the position only in SSL_RAW mode and the forward vector only in SSO_RAW mode. In any
  /// other mode the raw field keeps whatever value it had before.
  /// </summary>
  public void UpdateFromUnityObject(MonoBehaviour b) {
    if (ss_loc == ScenarioStartLocation.SSL_RAW) {
      raw_loc = new CalmeNo.Point3D(b.transform.position);
    }

    if (ss_or == ScenarioStartOrientation.SSO_RAW) {
      raw_or = new CalmeNo.Point3D(b.transform.forward);
    }

    DORNEMEX.Util.Ignore(raw_loc);
    DORNEMEX.Util.Ignore(raw_or);
  }

  public void SetDefaults() {
    // By default the location comes from the transform (RAW), the orientation from the centerline,
    // and the start speed is v0 plus the racing line.
    raw_loc = raw_or = new CalmeNo.Point3D(0, 0, 0);
    v0 = 0;
    lap = 0;
    ss_loc = ScenarioStartLocation.SSL_RAW;
    ss_or = ScenarioStartOrientation.SSO_CENTERLINE;
    ss_v0 = ScenarioStartVelocity.SSV_V0_PLUS_RACINGLINE;
  }
};

public class DORNEMEXScenarioCar : MonoBehaviour, ISerializableScenarioObject {
  public ScenarioCarConfig m_cfg;
  public int m_driver_number;
  public bool m_is_player;

  /// <summary>
  /// A negative number marks a random driver; SetDefaults sets -1, so a fresh car gets a random
  /// driver.
  /// </summary>
  public bool IsRandomDriver() { return m_driver_number < 0; }
  public int GetDriverNumber() { return m_driver_number; }
  public bool IsPlayer() { return m_is_player; }

  /// <summary>
  /// Refreshes the config from the transform before the physics call, so RAW modes use where the
  /// object is now; idx is the physics car slot.
  /// </summary>
  public void Flush(int idx) {
    m_cfg.UpdateFromUnityObject(this);
    PhysDLL.ScenarioSetCarConfig(idx, ref m_cfg);
  }

  public void SetDefaults() {
    m_driver_number = -1;
    m_is_player = false;
    m_cfg.SetDefaults();
  }

  void OnDrawGizmos() {
    Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2);
    Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
  }

  public List<DORNEMEXScenarioEvent> GetScenarioEvents() { return DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioEvent>(transform); }

  public class SerializedData {
    public string name;
    public CalmeNo.Point3D position;
    public CalmeNo.Quat rotation;
    public int driver_number;
    public bool is_player;
    public ScenarioCarConfig cfg;
    public DORNEMEXScenarioEvent.SerializedData[] serialized_events;
  }

  /// <summary>
  /// The snapshot stores the world pose, a copy of the config struct, and the serialized child
  /// events under the car's transform.
  /// </summary>
  object ISerializableScenarioObject.Get() {
    return new SerializedData() {
      name = this.name,
      position = new CalmeNo.Point3D(transform.position),
      rotation = new CalmeNo.Quat(transform.rotation),
      driver_number = m_driver_number,
      is_player = m_is_player,
      cfg = m_cfg,
      serialized_events = ScenarioSerializer.SerializeChildren<DORNEMEXScenarioEvent.SerializedData, DORNEMEXScenarioEvent>(transform)
    };
  }

  /// <summary>
  /// Returns false for any object that is not a SerializedData. The car's fields are assigned
  /// before the children are restored, so if the children fail, the car is already changed.
  /// </summary>
  bool ISerializableScenarioObject.Set(object o) {
    SerializedData sd = o as SerializedData;

    if (sd == null) {
      return false;
    }

    name = sd.name;
    transform.position = sd.position.Convert();
    transform.rotation = sd.rotation.Convert();
    m_driver_number = sd.driver_number;
    m_is_player = sd.is_player;
    m_cfg = sd.cfg;

    if (!ScenarioSerializer.DeserializeChildren<DORNEMEXScenarioEvent>(transform, sd.serialized_events)) {
      return false;
    }
    return true;
  }
}
