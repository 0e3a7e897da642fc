/*
 * Describes one sponsor as a Unity asset: name, description, per-race payout, signing bonus,
 * requirement values, rank, logo index, car model and paint kit skin index. Values are set in the
 * editor on private serialized fields and exposed through read-only properties, so code using this
 * type cannot change an asset at run time.
 */
using System;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;

[System.Serializable]
[CreateAssetMenu(fileName = "New Sponsor Info.asset",	menuName = "DORNEMEX/Sponsor Info")]
public class SponsorInfo : ScriptableObject, ISponsorInfo
{    
    /// <summary>
    /// Read through the referenced id asset, so reading id throws a NullReferenceException while
    /// _id_asset is unassigned.
    /// </summary>
    public SponsorId id
    {
      get { return _id_asset.id; }
    }

    public string sponsorName
    {
      get { return _sponsor_name; }
    }

    public string description
    {
      get { return _description; }
    }

    public int perRacePayout
    {
      get { return _per_race_payout; }
    }

    public int signingBonus
    {
      get { return _signing_bonus; }
    }

    public int posReq
    {
      get { return _pos_req; }
    }

    public int fanReq
    {
      get { return _fan_req; }
    }

    public int alignReq
    {
      get { return _align_req; }
    }

    public int rank
    {
      get { return _rank; }
    }
    
    public int logoIdx
    {
      get { return _logo_idx; }
    }

    public CarModel model
    {
      get { return _model; }
    }

    public int paintKitSkinIdx
    {
      get { return _paint_kit_skin_idx; }
    }
    
    /// <summary>
    /// Initialized to null or 0 so unset fields have a defined value; Unity replaces them with the
    /// values saved in the asset.
    /// </summary>
    [SerializeField]
    private SponsorIdAsset  _id_asset               = null;
    [SerializeField]
    private string          _sponsor_name           = null;
    [SerializeField]
    private string          _description            = null;
    [SerializeField]
    private int             _per_race_payout        = 0;
    [SerializeField]
    private int             _signing_bonus          = 0;
    [SerializeField]
    private int             _pos_req                = 0;
    [SerializeField]
    private int             _fan_req                = 0;
    [SerializeField]
    private int             _align_req              = 0;
    [SerializeField]
    private int             _rank                   = 0;
    [SerializeField]
    private int             _logo_idx               = 0;
    [SerializeField]
    private CarModel        _model;
    [SerializeField]
    private int             _paint_kit_skin_idx     = 0;
}
