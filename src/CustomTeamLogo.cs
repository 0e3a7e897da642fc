/*
 * Designer-made asset tying a custom team logo id to a team name and its sprite, so it can be
 * listed and looked up by id.
 */
using UnityEngine;
using System;


/// A ScriptableObject that contains information about a custom team logo.
///

[Serializable]
[CreateAssetMenu(fileName="New Custom Team Logo.asset", menuName="DORNEMEX/Custom Team Logo")]
public class CustomTeamLogo : ScriptableObject, ICustomTeamLogo, IIdResourceType< CustomTeamLogoId >
{
	[SerializeField]
	private CustomTeamLogoId _id;

	[SerializeField]
	private string	team_name;

	[SerializeField]
	private Sprite	_sprite;

	public CustomTeamLogoId id { get { return _id; } }
	public string teamName { get { return team_name; } }
	public Sprite sprite { get { return _sprite; } }
}
