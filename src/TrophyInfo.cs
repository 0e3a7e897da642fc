/*
 * Defines a string-based trophy id and a trophy asset holding its name, size, sprite and whether
 * to hide the stand. Unlike TeamInfo and TrackInfo, the id is serialized directly on the asset
 * rather than read from a separate id asset.
 */
using UnityEngine;

[System.Serializable]
public class TrophyId : BaseIdType<string, TrophyId> {
    public TrophyId() : base() { }

    private TrophyId(string val) : base(val) { }
}

[System.Serializable]
public class TrophyInfo : ScriptableObject, ITrophyInfo, IIdResourceType<TrophyId> {
    [SerializeField]
    TrophyId _id;

    [SerializeField]
    string _trophyName;

    [SerializeField]
    DORNEMEX.TrophyData.TrophySize _size;

    [SerializeField]
    bool _hideStand;

    [SerializeField]
    Sprite _trophySprite;

    public TrophyId id { get { return _id; } }

    public string trophyName { get { return this._trophyName; } }

    public DORNEMEX.TrophyData.TrophySize size { get { return this._size; } }

    public bool hideStand { get { return this._hideStand; } }

    public Sprite trophySprite { get { return this._trophySprite; } }
}
