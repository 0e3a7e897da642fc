/*
 * Editor-creatable asset holding incentive offers, which are indexed by IncentiveOfferId when the
 * asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DORNEMEX
{
  [System.Serializable]
  [CreateAssetMenu(fileName = "New IncentiveOffer List.asset", menuName = "DORNEMEX/IncentiveOffer List")]
  public class IncentiveOfferResourceList : IdResourceList<IncentiveOfferInfo,IIncentiveOfferInfo,IncentiveOfferId> {}
}
