/*
 * Defines the incentive offer id type, with a NONE value, and an offer asset that bundles easy,
 * medium and hard incentives for one league and one offer class. Every member is a read-only
 * getter over serialized fields.
 */
using UnityEngine;
using System;
using DORNEMEX;

[Serializable]
public class IncentiveOfferId : BaseIdType<string, IncentiveOfferId>
{
  public static readonly IncentiveOfferId NONE_INCENTIVE_OFFFER_ID = new IncentiveOfferId("NONE");

  public IncentiveOfferId(){}

  IncentiveOfferId(string val) : base(val){}
}

[Serializable]
[CreateAssetMenu(fileName = "New Incentive Offer.asset", menuName = "DORNEMEX/Incentive Offer")]
public class IncentiveOfferInfo : ScriptableObject, IIncentiveOfferInfo
{
  [SerializeField] IncentiveOfferId _id;
  [SerializeField] IncentiveInfo _easy_incentive;
  [SerializeField] IncentiveInfo _medium_incentive;
  [SerializeField] IncentiveInfo _hard_incentive;
  [SerializeField] LeagueType _league;
  [SerializeField] IncentiveOfferClass _offer_class;

  public IncentiveInfo easyIncentive {
    get { return _easy_incentive; }
  }

  public IncentiveInfo mediumIncentive {
    get { return _medium_incentive; }
  }

  public IncentiveInfo hardIncentive {
    get { return _hard_incentive; }
  }

  public LeagueType league {
    get { return _league; }
  }

  public IncentiveOfferClass offerClass {
    get { return _offer_class; }
  }

  public int raceCount {
    // The race count is read from the easy incentive only; the medium and hard incentives are not
    // consulted.
    get { return _easy_incentive.races; }
  }

  public IncentiveOfferId id {
    get {
      return _id;
    }
  }
}
