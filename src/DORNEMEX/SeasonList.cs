/*
 * Keyed collection of season assets built from a SeasonResourceList and exposed as ISeasonList.
 */
using DORNEMEX.GameState;

namespace DORNEMEX
{

  public class SeasonList
    : IdDataList<SeasonResourceList,
        SeasonInfo,
        ISeasonInfo,
        SeasonId>
    , ISeasonList
  {
    // Constructor
    public SeasonList(SeasonResourceList srl)
      : base(srl)
    {
    }
  
  }

}
