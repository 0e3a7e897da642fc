using System.Collections.Generic;
using DORNEMEX;
using NMGIEngineCore;

/// <summary>
/// Builds race fields (car lists) from the player cars and a persona list.
/// </summary>
public static class CarListUtility
{
	/// <summary>
	/// Every persona id of the list that is not excluded, in random order.
	/// </summary>
	public static List<PersonaId> GetRandomizedPersonaListExcluding(IPersonaList persona_list, List<PersonaId> excluded)
	{
		List<PersonaId> ids = new List<PersonaId>();
		for (int i = 0; i < persona_list.Count; ++i)
		{
			PersonaId id = persona_list[i].id;
			if (excluded == null || !excluded.Contains(id))
			{
				ids.Add(id);
			}
		}

		// Fisher-Yates shuffle
		for (int i = ids.Count - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			PersonaId tmp = ids[i];
			ids[i] = ids[j];
			ids[j] = tmp;
		}
		return ids;
	}

	/// <summary>
	/// The persona's livery for the event; its default livery when the event has none (or no event
	/// is given), and INVALID_ID before the appearance manager exists.
	/// </summary>
	public static CarAppearanceId GetAppearanceIdSafely(PersonaId persona_id, EventId event_id)
	{
		if (!CarAppearanceManager.isInstantiated)
		{
			return CarAppearanceId.INVALID_ID;
		}

		CarAppearanceId id = null;
		if (event_id != null && event_id != EventId.NONE_EVENT_ID)
		{
			id = CarAppearanceManager.GetEventCarAppearanceForPersona(persona_id, event_id);
		}
		if (id == null || id == CarAppearanceId.INVALID_ID)
		{
			id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona_id);
		}
		return id;
	}

	/// <summary>
	/// Fills the field up to max_cars with AI cars driven by personas not already in it, taken in
	/// list order or at random.
	/// </summary>
	public static void AddNPCs(List<CarEntry> cars, int max_cars, IPersonaList persona_list, bool randomize)
	{
		List<PersonaId> used = new List<PersonaId>();
		for (int i = 0; i < cars.Count; ++i)
		{
			used.Add(cars[i].passport.persona_id);
		}

		List<PersonaId> candidates;
		if (randomize)
		{
			candidates = GetRandomizedPersonaListExcluding(persona_list, used);
		}
		else
		{
			candidates = new List<PersonaId>();
			for (int i = 0; i < persona_list.Count; ++i)
			{
				if (!used.Contains(persona_list[i].id))
				{
					candidates.Add(persona_list[i].id);
				}
			}
		}

		for (int i = 0; i < candidates.Count && cars.Count < max_cars; ++i)
		{
			if (PersonaId.IsPlayerPersonaId(candidates[i]))
			{
				continue;
			}
			CarPassport passport = new CarPassport(candidates[i], new ParticipantId(cars.Count), GetAppearanceIdSafely(candidates[i], null));
			cars.Add(new AICarEntry(passport));
		}
	}

	/// <summary>
	/// Player cars first, then the AI field in persona list order, so every start is the same.
	/// </summary>
	public static List<CarEntry> MakeProfileCarList(int max_cars, CarPassport[] player_passports, IPersonaList persona_list)
	{
		List<CarEntry> cars = make_player_cars(player_passports);
		AddNPCs(cars, max_cars, persona_list, false);
		return cars;
	}

	/// <summary>
	/// Player cars first, then a randomly drawn AI field.
	/// </summary>
	public static List<CarEntry> MakeSimpleCarList(int max_cars, CarPassport[] player_passports, IPersonaList persona_list)
	{
		List<CarEntry> cars = make_player_cars(player_passports);
		AddNPCs(cars, max_cars, persona_list, true);
		return cars;
	}

	static List<CarEntry> make_player_cars(CarPassport[] player_passports)
	{
		List<CarEntry> cars = new List<CarEntry>();
		for (int i = 0; i < player_passports.Length; ++i)
		{
			cars.Add(new PlayerCarEntry(i, player_passports[i]));
		}
		return cars;
	}
}
