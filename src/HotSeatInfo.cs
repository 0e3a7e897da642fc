/*
 * Editor asset defining a hot seat's required finish position, payout and ranking, with its id
 * read from a separate id asset. Team, persona, chassis and displayed state are not stored here,
 * so those getters return null or false. HotSeat copies the stored values and fills in the rest.
 */
using UnityEngine;

[System.Serializable]
public class HotSeatInfo : ScriptableObject, IHotSeat, ICSVImporter<HotSeatInfoCSVImportData>
{
  [SerializeField] HotSeatIdAsset _id_asset;
  [SerializeField] int _finish_pos_required;
  [SerializeField] int _payout;
  [SerializeField] int _ranking;

  public bool ImportFromCSVData(HotSeatInfoCSVImportData csv) {
    return true;
  }

  public HotSeatId id {
    get {return _id_asset.id;}
  }

  public int finishPosRequired {
    get {return _finish_pos_required;}
  }
  public int payout {
    get {return _payout;}
  }
  public int ranking {
    get {return _ranking;}
  }
  public IPersona personaToReplace {
    get {return null;}
  }
  public ITeamInfo team {
    get {return null;}
  }
  public DORNEMEX.TeamChassis[] allChassis {
    get {return null;}
  }
  public bool wasOfferDisplayed {
    get {return false;}
  }
}
