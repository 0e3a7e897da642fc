/*
 * Pairs a sponsor info list with its Unity asset: the asset holds SponsorInfo entries keyed by
 * SponsorId, and the list is built from that asset by the IdDataList base.
 */
using System.Collections.Generic;
using DORNEMEX;

namespace DORNEMEX
{
  public class SponsorInfoList : IdDataList<SponsorInfoResourceList, SponsorInfo, ISponsorInfo, SponsorId>, ISponsorInfoList
  {
    public SponsorInfoList( SponsorInfoResourceList sirl ) : base( sirl ) { }
  }


  [System.Serializable]
  [UnityEngine.CreateAssetMenu(fileName = "New Sponsor Info List.asset",	menuName = "DORNEMEX/Sponsor Info List")]
  public class SponsorInfoResourceList : IdResourceList<SponsorInfo, ISponsorInfo, SponsorId>
  {
      
  }
}
