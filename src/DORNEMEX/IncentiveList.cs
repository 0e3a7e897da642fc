/*
 * Id-keyed runtime view over an incentive resource asset, with no added behavior.
 */
using UnityEngine;

namespace DORNEMEX
{
  public class IncentiveList : IdDataList<IncentiveResourceList,IncentiveInfo,IIncentiveInfo,IncentiveId>, IIncentiveList
  {
    public IncentiveList(IncentiveResourceList irl) : base(irl)
    {
    }
  }
}
