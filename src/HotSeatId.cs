/*
 * String-based hot seat identifier with a shared NONE value, plus an asset type that stores one.
 */
using System;
using UnityEngine;

[Serializable]
public class HotSeatId : BaseIdType<string, HotSeatId>
{
  public static readonly HotSeatId NONE_HOT_SEAT_ID = new HotSeatId("NONE");

  public HotSeatId(){}

  HotSeatId(string val) : base(val){}
}

public class HotSeatIdAsset : BaseIdAsset<string, HotSeatId>
{
}
