/*
 * Plain data holder for how a car looks in a race: its id, league, model, textures, tire and
 * spoiler colours, display name and number. A factory builds the pace car's appearance.
 */
using UnityEngine;

using DORNEMEX;
using DORNEMEX.CarManager;


public class CarAppearance : ICarAppearance
{
	public CarAppearanceId id
	{
		get;
		set;
	}

	public LeagueType league
	{
		get;
		set;
	}

	public Texture warWagonPrimary
	{
		get;
		set;
	}

	public Texture warWagonLogo
	{
		get;
		set;
	}

	public Texture uniform
	{
		get;
		set;
	}

	public Texture paintjob
	{
		get;
		set;
	}

	public Texture matmap
	{
		get;
		set;
	}

	public CarModel model
	{
		get;
		set;
	}

	public string tireColor
	{
		get;
		set;
	}

	public Color spoilerColor
	{
		get;
		set;
	}

	public string displayName
	{
		get;
		set;
	}

	public int car_number
	{
		get;
		set;
	}

	public Sprite car_number_sprite
	{
		get;
		set;
	}

	/// <summary>
	/// Sets only the id, model and league. Textures, sprite and strings stay null, car_number stays
	/// 0 and spoilerColor stays the default Color.
	/// </summary>
	public static CarAppearance CreatePaceCarAppearance()
	{
		return new CarAppearance()
		{
			id = CarAppearanceId.PACE_CAR_ID,
			model = CarModel.MAX,
			league = LeagueType.MAX
		};
	}
}
