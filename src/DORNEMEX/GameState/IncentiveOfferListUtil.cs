/*
 * Looks up an incentive offer by id in the offer list of the game state's data provider, fetching
 * the provider again on every call.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;

namespace DORNEMEX.GameState {
  public static class IncentiveOfferListUtil {

    static IGameDataProvider get_data_provider() {
      return GSProxy.gameState.GetGameDataProvider();
    }

    public static IIncentiveOfferInfo GetIncentiveOfferInfo(IncentiveOfferId incentive_offer_id)
    {
      return get_data_provider().incentiveOfferList.GetById(incentive_offer_id);
    }
  }

}
