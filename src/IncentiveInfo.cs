/*
 * Defines the IncentiveId type, with a NONE value, and an incentive asset made of a race count and
 * a goal list. The goals property returns the serialized list itself, so changes made through it
 * alter the asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IncentiveId : BaseIdType<string, IncentiveId>
{
  public static readonly IncentiveId NONE_INCENTIVE_ID = new IncentiveId("NONE");

  public IncentiveId(){}

  IncentiveId(string val) : base(val){}
}

[System.Serializable]
[CreateAssetMenu(fileName = "New Incentive Info Asset.asset", menuName = "DORNEMEX/IncentiveInfo")]
public class IncentiveInfo : ScriptableObject, IIncentiveInfo
{
  
  [SerializeField]
  IncentiveId _id;
  [SerializeField]
  int _races;
  [SerializeField]
  List<IncentiveGoal> _goals;
  
  public int               races { get { return _races; } }
  public List<IncentiveGoal> goals { get { return _goals; } }
  public IncentiveId id {
    get {
      return _id;
    }
  }
}
