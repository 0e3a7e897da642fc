/*
 * Editor-creatable asset listing hot seat definitions, which are indexed by HotSeatId when the
 * asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
  [System.Serializable]
  [CreateAssetMenu(fileName = "New Hot Seat List.asset", menuName = "DORNEMEX/Hot Seat List")]
  public class HotSeatResourceList : IdResourceList<HotSeatInfo,IHotSeat,HotSeatId> {}
}
