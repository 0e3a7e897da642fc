/*
 * A scripted event for a scenario car: a type, a float payload and a wait time. Flush queues it
 * with the physics side, and Get and Set copy it to and from SerializedData.
 */
using DORNEMEX;
using UnityEngine;

public class DORNEMEXScenarioEvent : MonoBehaviour, ISerializableScenarioObject {
  public enum EventType {
    None = 0,
    BlowTire = 1,
    Spin = 2,
    GotoPit = 3,
    Skill = 4,
    SetTireWear = 5,
    SetFuel = 6
  }

  public float m_wait;
  public EventType m_type;
  public float m_data;

  /// <summary>
  /// m_wait is not read here; the caller supplies the car index and the action time. All four
  /// fields of the struct are set before it is passed by ref.
  /// </summary>
  public void Flush(int car, float action_time) {
    PhysType.ScenarioEvent e;
    e.action_time = action_time;
    e.car = car;
    e.type = m_type;
    e.data = m_data;
    PhysDLL.ScenarioAddEvent(ref e);
  }

  public class SerializedData {
    public string name;
    public float wait;
    public EventType type;
    public float data;
  }

  object ISerializableScenarioObject.Get() {
    return new SerializedData() {
      name = this.name,
      wait = m_wait,
      type = m_type,
      data = m_data
    };
  }

  bool ISerializableScenarioObject.Set(object o) {
    SerializedData sd = o as SerializedData;

    if (sd == null) {
      return false;
    }

    name = sd.name;
    m_wait = sd.wait;
    m_type = sd.type;
    m_data = sd.data;

    return true;
  }
}
