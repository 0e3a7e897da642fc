/*
 * Editor-creatable asset listing incentive definitions, which are indexed by IncentiveId when the
 * asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DORNEMEX
{
  [System.Serializable]
  [CreateAssetMenu(fileName = "New Incentive List.asset", menuName = "DORNEMEX/Incentive List")]
  public class IncentiveResourceList : IdResourceList<IncentiveInfo,IIncentiveInfo,IncentiveId> {}
}
