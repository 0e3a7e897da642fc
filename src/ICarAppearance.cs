using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;

/// <summary>
/// A loaded livery: the textures, model and number a car is drawn with.
/// </summary>
public interface ICarAppearance
{
	CarAppearanceId id { get; }
	LeagueType league { get; }
	Texture warWagonPrimary { get; }
	Texture warWagonLogo { get; }
	Texture uniform { get; }
	Texture paintjob { get; }
	Texture matmap { get; }
	CarModel model { get; }
	string tireColor { get; }
	Color spoilerColor { get; }
	string displayName { get; }
	int car_number { get; }
	Sprite car_number_sprite { get; }
}
