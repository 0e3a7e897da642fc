/*
 * Pairs a custom team logo id with a team name and a sprite.
 */
using UnityEngine;

public interface ICustomTeamLogo : IIdResourceType<CustomTeamLogoId>
{
    string teamName { get; }
    Sprite sprite { get; }
}
