using UnityEngine;
using DORNEMEX.Types;

/// <summary>
/// Stand-in persona art for run modes other than the game project (a track scene run on its own):
/// one headshot, team logo and car number shown for every persona. The "TrackPersonaAssetWarehouse"
/// prefab carries it.
/// </summary>
public class TrackPersonaAssetWarehouse : MonoSingleton<TrackPersonaAssetWarehouse>
{
	[SerializeField] Sprite m_headshot;
	[SerializeField] Sprite m_team_logo;
	[SerializeField] Sprite m_car_number;

	/// <summary>
	/// Null before the prefab is loaded.
	/// </summary>
	public static Sprite GetPersonaHeadshot()
	{
		return isInstantiated ? s_instance.m_headshot : null;
	}

	public static Sprite GetPersonaTeamLogo()
	{
		return isInstantiated ? s_instance.m_team_logo : null;
	}

	public static Sprite GetPersonaCarNumber()
	{
		return isInstantiated ? s_instance.m_car_number : null;
	}
}
