/*
 * Describes a trophy by its id: name, size, stand visibility flag and sprite.
 */
using DORNEMEX.TrophyData;
using UnityEngine;

public interface ITrophyInfo : IIdResourceType<TrophyId>
{
    string trophyName { get; }
    TrophySize size { get; }
    bool hideStand { get; }
    Sprite trophySprite { get; }
}
