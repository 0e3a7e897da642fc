/*
 * Id-keyed runtime view over an incentive offer resource asset; its lookups go straight to the
 * asset's id dictionary.
 */
using UnityEngine;

namespace DORNEMEX
{
  public class IncentiveOfferList : IdDataList<IncentiveOfferResourceList,IncentiveOfferInfo,IIncentiveOfferInfo,IncentiveOfferId>, IIncentiveOfferList
  {
    public IncentiveOfferList(IncentiveOfferResourceList erl) : base(erl)
    {
    }
  }
}
