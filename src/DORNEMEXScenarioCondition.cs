/*
 * A pass/fail condition for a scenario, checked against the finishing position of player car 0.
 * m_val defaults to 3, so the default condition is a finish in the top three.
 */
using UnityEngine;
using DORNEMEX;

public class DORNEMEXScenarioCondition : MonoBehaviour, ISerializableScenarioObject {
  public enum Condition {
    FinishPositionEqualToOrBetterThan,
    /// <summary>
    /// Has the same value as FinishPositionEqualToOrBetterThan, so both names go to the same case
    /// in IsSatisfied.
    /// </summary>
    FinishInPositionOrLower = FinishPositionEqualToOrBetterThan
  };

  public Condition m_condition;
  public int m_val;

  public DORNEMEXScenarioCondition() {
    m_condition = Condition.FinishPositionEqualToOrBetterThan;
    m_val = 3;
  }

  public bool IsSatisfied() {
    switch (m_condition) {
    case Condition.FinishPositionEqualToOrBetterThan: {
        var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        int pc = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
        // The +1 turns the place from GetPlaceByCar into the position compared with m_val. For
        // example, a place of 2 gives position 3, which passes when m_val is 3.
        int pos = 1 + rp.GetPlaceByCar(pc);
        return pos <= m_val;
      }
    default:
      return false;
    }
  }

  public class SerializedData {
    public string name;
    public DORNEMEXScenarioCondition.Condition condition;
    public int val;
  }

  object ISerializableScenarioObject.Get() {
    return new SerializedData() {
      name = this.name,
      condition = m_condition,
      val = m_val
    };
  }

  bool ISerializableScenarioObject.Set(object o) {
    SerializedData sd = o as SerializedData;

    if (sd == null) {
      return false;
    }

    name = sd.name;
    m_condition = sd.condition;
    m_val = sd.val;

    return true;
  }
}
