/*
 * Id-keyed runtime view over a hot seat resource asset, adding no behavior of its own.
 */
namespace DORNEMEX
{
  public class HotSeatList : IdDataList<HotSeatResourceList,HotSeatInfo,IHotSeat,HotSeatId>, IHotSeatList
  {
    public HotSeatList(HotSeatResourceList hsrl) : base(hsrl)
    {
    }
  }
}
